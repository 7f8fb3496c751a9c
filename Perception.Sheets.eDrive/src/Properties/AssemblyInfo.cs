using Perception.Core.Attributes;

// The program runs the static constructor of the eDrive commands when it loads this sheet assembly, which
// registers "ePower://GettingStarted" with the command provider.
[assembly: InitializeOnLoad(typeof(Perception.Sheets.ePower.Commands.ePowerCommands))]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Perception.Tests")]
