/*
 * Contract for a driver that asynchronously imports datasets described by an ImportConfig.
 */
using System.Threading.Tasks;
using TordaNix.Data;

namespace TordaNix.Drivers {
	public interface IImportDriver {
		Task<IDataset[]> ImportAsync(ImportConfig config);
	}
}
