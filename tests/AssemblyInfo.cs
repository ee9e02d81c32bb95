using Xunit;

// The host plug-ins' forms and the terminal's fixed port are shared by the whole process, so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
