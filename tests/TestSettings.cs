using Xunit;

// The libraries keep static managers and the stand-ins listen on fixed ports: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
