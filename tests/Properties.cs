using Xunit;

// The device stand-in streams from the one file that GDUSB1000_MESSWERTE names for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
