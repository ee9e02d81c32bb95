using System.Runtime.CompilerServices;

// The shared test project drives the adapter's internal classes (the operator console, dialog
// actions and forms) as the adapter itself does.
[assembly: InternalsVisibleTo("Tests")]
