using System.Runtime.CompilerServices;

// The tests in tests/FileVerification.Tests/005_ClientDLL reach the internal helpers.
[assembly: InternalsVisibleTo("FileVerification.Tests")]
