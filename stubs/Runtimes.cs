// Stand-in for the Boo runtime (Boo.Lang.Runtime.RuntimeServices), which NuGet does not serve:
// the one call the scripts make, joining two strings.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string left, string right) => left + right;
	}
}

// Stand-in for the UnityScript runtime (UnityScript.Lang.Extensions), not served by NuGet either:
// the one call the scripts make, an array's length.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array array) => array.Length;
	}
}

// Stand-in for the engine's UI namespace (UnityEngine.UI): a script names it in a using, and
// calls none of its types.
namespace UnityEngine.UI
{
	static class Namespace { }
}
