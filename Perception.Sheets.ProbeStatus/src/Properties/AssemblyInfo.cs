using System.Runtime.CompilerServices;

// The tests reach the probe grid, which only this sheet uses.
[assembly: InternalsVisibleTo("Perception.Tests")]
