using Xunit;

// Several parts keep process-wide state (IoC instances, plug-in AppDomains), so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
