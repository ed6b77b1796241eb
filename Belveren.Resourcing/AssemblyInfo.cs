using System.Reflection;

// The version of Resourcing: the installer writes it into system_information.build_number, which the
// application checks at start. The informational version is the day of the build, which the licence reads.
[assembly: AssemblyVersion("1.0.9.0")]
[assembly: AssemblyInformationalVersion("12/10/2026")]
