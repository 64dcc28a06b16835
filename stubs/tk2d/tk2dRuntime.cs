// Stand-in for the tk2d 2D sprite package (runtime namespaces); not the package's code.

// The game's files import these namespaces but use none of their types. A namespace only reaches
// another assembly through a type in it, hence the internal markers.
namespace tk2dRuntime
{
	internal static class NamespaceMarker
	{
	}
}

namespace tk2dRuntime.TileMap
{
	internal static class NamespaceMarker
	{
	}
}
