using System.Runtime.CompilerServices;

// The tests reach the program's own (internal) classes.
[assembly: InternalsVisibleTo("Perception.Tests")]
[assembly: InternalsVisibleTo("Perception.Tests.ProgramHost")]
