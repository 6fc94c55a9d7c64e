using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GALNOTIA.Tests")]
