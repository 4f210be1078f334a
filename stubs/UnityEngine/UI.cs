// Stand-in for the engine's UI namespace (UnityEngine.UI): a script names it in a using, and
// calls none of its types.
namespace UnityEngine.UI
{
	static class Namespace { }
}
