/*
 * Entry point that parses the arguments into a command and its options, then runs the matching
 * command under a cancellation token. Outcomes become exit codes: 0 for success, 10 for
 * cancellation, 1 for argument errors and 2 for any other failure. Cancellation fires when the
 * given parent process exits or when a named event is signaled. Each message in the exception
 * chain is written to stderr.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace TableauHyper {

	class Program {
		static int Main(string[] args) {

			try {

				// Get the application base directory.
				string dir = AppDomain.CurrentDomain.BaseDirectory;

				// Parse command line arguments
				var (command, namedArgs) = ParametersParser.Parse(args);

				// Parse and validate options and configure the operation for the specified command
				var commandOptions = CommandOptionsBase.ResolveCommandOptions(command, namedArgs, dir);

				// Run the resolved command
				RunWithCancellation(commandOptions.CancellationEventName, commandOptions.ParentProcessId, cancellationToken => {
					switch(commandOptions) {
						case DsetToHyperCommandOptions options:
							DsetToHyperCommand.Execute(options, cancellationToken);
							break;
						default:
							// Each new options type needs its own case here.
							throw new InvalidOperationException("Can't find handler for " + commandOptions.GetType().FullName);
					}
				});
				return 0;
			} catch(OperationCanceledException ex) {
				return ExitWithError(ex, 10);
			} catch(WrongArgumentsException ex) {
				return ExitWithError(ex);
			} catch(Exception ex) {
				return ExitWithError(ex, 2);
			}

		}

		public static void RunWithCancellation(string cancellationEventName, int parentProcessId, Action<CancellationToken> action) {
			using(var cts = new CancellationTokenSource()) {
				// A zero or negative id turns off parent watching.
				if(parentProcessId > 0) {
					var parentProcess = Process.GetProcessById(parentProcessId);
					// Exited is raised only when EnableRaisingEvents is set.
					parentProcess.EnableRaisingEvents = true;
					parentProcess.Exited += (s, a) => cts.Cancel();
				}

				if(cancellationEventName != null) {
					if(!EventWaitHandle.TryOpenExisting(cancellationEventName, out EventWaitHandle cancellationHandle)) {
						throw new WrongArgumentsException("Can't open EventWaitHandle with name: " + cancellationEventName);
					}
					// This waiting task is not awaited, and the action starts at once whether or
					// not the event is ever signaled.
					Task.Run(() => {
						cancellationHandle.WaitOne();
						cts.Cancel();
					}, cts.Token);
				}

				// The action runs synchronously, and the token source is disposed only after it
				// returns.
				action(cts.Token);
			}
		}

		public static int ExitWithError(string errorMessage, int exitCode = 1) {
			Console.Error.WriteLine(errorMessage);
			return exitCode;
		}

		public static int ExitWithError(Exception ex, int exitCode = 1) {
			for(; ex != null; ex = ex.InnerException) {
				Console.Error.WriteLine(ex.Message);
			}
			return exitCode;
		}

	}
}
