using System.Runtime.CompilerServices;

// The tests reach the system channels, which only the sheet of this assembly uses.
[assembly: InternalsVisibleTo("Perception.Tests")]
