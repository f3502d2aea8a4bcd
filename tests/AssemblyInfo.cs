// Tests share the host's one active document and its input and output: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
