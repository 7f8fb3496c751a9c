using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Perception.Tests")]
