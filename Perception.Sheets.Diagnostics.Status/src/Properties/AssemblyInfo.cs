using System.Runtime.CompilerServices;

// The tests reach the hardware items and their statuses, which only this sheet uses.
[assembly: InternalsVisibleTo("Perception.Tests")]
