/*
 * Runs morph_cmd through ProgramRunner with XDG_CONFIG_HOME set to a fresh temporary folder, so
 * the program reads settings.ini and writes its log under TordaNix/morph_cmd inside that folder.
 * Each test writes the settings it needs, runs one command line and checks the exit code, the
 * console output and, in one case, the log file. Dispose deletes the whole folder after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs morph_cmd with its settings in a folder of the test's own. Exit codes reach the test as
    /// the system keeps them, modulo 256: 400 is seen as 144, and 501 as 245.
    /// </summary>
    public class MorphCmdTests : IDisposable
    {
        /// <summary>
        /// Resolved once from the test output folder, so the six parent steps must match how deep
        /// the build places the test binaries.
        /// </summary>
        private static readonly string ENGINE = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../../stubs/tordanix-engine"));

        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        private readonly string _project;

        public MorphCmdTests()
        {
            // The "my projects" folder puts a space in the project path, so the output check in
            // RunsTheProjectThroughTheEngine passes only if the path reaches the engine as one
            // argument.
            _project = Path.Combine(_dir, "my projects", "a.tnx");
            Directory.CreateDirectory(Path.GetDirectoryName(_project));
            File.WriteAllText(_project, "");
        }

        public void Dispose() => Directory.Delete(_dir, true);

        private string _ProgramFolder => Path.Combine(_dir, "TordaNix", "morph_cmd");

        private (int ExitCode, string Output) _Run(string settings, params string[] args)
        {
            // Passing null writes no settings file at all, which is how the "settings file is
            // missing" case is produced.
            if (settings != null)
            {
                Directory.CreateDirectory(_ProgramFolder);
                File.WriteAllText(Path.Combine(_ProgramFolder, "settings.ini"), settings);
            }
            return ProgramRunner.Run("morph_cmd.dll", args, new Dictionary<string, string> { { "XDG_CONFIG_HOME", _dir } });
        }

        [Fact]
        public void RunsTheProjectThroughTheEngine()
        {
            var (exitCode, output) = _Run("EnginePath=" + ENGINE, "run", _project);

            Assert.True(exitCode == 0, output);
            Assert.Contains("tordanix-engine stand-in: ran " + _project, output);
            Assert.Contains(_project + " ended with exit code 0", File.ReadAllText(Path.Combine(_ProgramFolder, "Logs", "morph_cmd.log")));
        }

        [Theory]
        [InlineData("No command given.")]
        [InlineData("Unknown command \"build\".", "build", "a.tnx")]
        [InlineData("No project file given.", "Run", "/EnginePath:x")]
        [InlineData("More than one project file given", "run", "a.tnx", "b.tnx")]
        public void RejectsAWrongCommandLineWithTheUsage(string reason, params string[] args)
        {
            var (exitCode, output) = _Run("EnginePath=" + ENGINE, args);

            Assert.Equal(400 % 256, exitCode);
            Assert.Contains(reason, output);
            Assert.Contains("Usage: morph_cmd run <project file>", output);
        }

        /// <summary>
        /// A null value writes no file, a lone newline writes a file that lacks EnginePath, and
        /// /none names a path where no file exists.
        /// </summary>
        [Theory]
        [InlineData(null, "The settings file is missing.")]
        [InlineData("\n", "EnginePath is not set.")]
        [InlineData("EnginePath=/none", "EnginePath names no file: /none")]
        public void StopsOnMissingOrInvalidSettings(string settings, string message)
        {
            var (exitCode, output) = _Run(settings, "run", _project);

            Assert.Equal(501 % 256, exitCode);
            Assert.Contains(message, output);
        }

        [Fact]
        public void CommandLineSettingOverridesTheSettingsFile()
        {
            // The file names /none, which on its own fails, so a zero exit shows that the
            // /EnginePath: option was used instead.
            var (exitCode, output) = _Run("enginepath=/none", "run", "/EnginePath:" + ENGINE, _project);

            Assert.True(exitCode == 0, output);
        }

        [Fact]
        public void PassesOnTheEnginesExitCode()
        {
            // The ".missing" suffix makes the engine fail, and both the exit code 2 and the
            // message come from the engine, so morph_cmd must pass them on unchanged.
            var (exitCode, output) = _Run("EnginePath=" + ENGINE, "run", _project + ".missing");

            Assert.Equal(2, exitCode);
            Assert.Contains("project file not found", output);
        }
    }
}
