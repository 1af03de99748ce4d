using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GARVOLIX.Tests")]
