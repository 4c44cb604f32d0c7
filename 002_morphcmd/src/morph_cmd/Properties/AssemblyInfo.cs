using System;
using System.Reflection;

[assembly: AssemblyVersion(AssemblyVersionInformation.AssemblyVersion)]
[assembly: AssemblyFileVersion(AssemblyVersionInformation.AssemblyFileVersion)]
[assembly: AssemblyCopyright(AssemblyVersionInformation.AssemblyCopyright)]
[assembly: AssemblyCompany(AssemblyVersionInformation.AssemblyCompany)]
[assembly: AssemblyTrademark(AssemblyVersionInformation.AssemblyTrademark)]
[assembly: AssemblyMetadata("githash", AssemblyVersionInformation.AssemblyMetadata_githash)]
[assembly: AssemblyMetadata("buildConfiguration", AssemblyVersionInformation.AssemblyMetadata_buildConfiguration)]
