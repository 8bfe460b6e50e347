using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ComLOG")]
[assembly: AssemblyDescription("Monitors and sends ICx messages of an intercom server")]
[assembly: AssemblyCompany("Lanbevel")]
[assembly: AssemblyProduct("ComLOG")]
[assembly: AssemblyCopyright("Copyright © Lanbevel")]
[assembly: AssemblyTrademark("ComLOG")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
