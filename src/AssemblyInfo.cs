using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Pridavex.GarneMex.Tests")]
