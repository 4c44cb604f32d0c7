namespace TordaNix.Drivers
{
    /// <summary>
    /// Provides instances of DSET files drivers
    /// </summary>
    public static class DriverFactory
    {
        /// <summary>
        /// Gets an instance of the <see cref="IImportDriver"/>
        /// </summary>
        public static IImportDriver GetImportDriver()
        {
            // Each call returns a new driver instance; none is shared or cached.
            return new ImportDriver();
        }
    }
}
