namespace System
{
    /// <summary>
    /// Build metadata constants kept as compile-time strings for assembly attributes.
    /// </summary>
    internal static class AssemblyVersionInformation
    {
        internal const string AssemblyVersion = "5.4.2.0";
        internal const string AssemblyFileVersion = "5.4.2.0";
        internal const string AssemblyMetadata_githash = "d5868b";
        internal const string AssemblyMetadata_buildConfiguration = "Release";
        internal const string AssemblyCopyright = "Copyright © 2015-2023 TordaNix Inc.";
        internal const string AssemblyCompany = "TordaNix Inc.";
        internal const string AssemblyTrademark = "TordaNix";
    }
}
