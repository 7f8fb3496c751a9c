using System.Runtime.CompilerServices;

// The tests reach the program's own (internal) classes.
[assembly: InternalsVisibleTo("Perception.Tests")]
