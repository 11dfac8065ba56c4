using Xunit;

// WinForms under Mono is kept on one thread: every test class that creates controls joins this
// collection, so they never run in parallel.
[CollectionDefinition("WinForms", DisableParallelization = true)]
public class WinFormsCollection {}
