using Xunit;

// WinForms dialogs, the settings file of EDMCore and Fault's thread defaults are shared by the
// whole process: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
