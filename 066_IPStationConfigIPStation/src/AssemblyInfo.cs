using System.Reflection;

// The splash screen shows the copyright and trademark; the settings keep the program version.
[assembly: AssemblyTitle("IPStationConfig")]
[assembly: AssemblyProduct("IPStationConfig")]
[assembly: AssemblyCompany("Lanbevel")]
[assembly: AssemblyCopyright("Copyright © Lanbevel")]
[assembly: AssemblyTrademark("Lanbevel")]
[assembly: AssemblyVersion("1.0.0.0")]
