// The start (example/) and the tests build the first scene's objects from outside this assembly,
// PlatformManager (declared without an access modifier) among them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Game.Tests")]
