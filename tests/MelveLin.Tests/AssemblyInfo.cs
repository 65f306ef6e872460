using Xunit;

// The classes share the program's static state (conexao.dat's settings, the connection singleton,
// the printers' port file), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
