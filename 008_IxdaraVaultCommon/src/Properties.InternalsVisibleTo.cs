// The tests send the adapter requests that the POS library has no class for.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
