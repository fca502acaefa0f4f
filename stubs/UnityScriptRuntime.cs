// Stand-in for the UnityScript runtime (Boo.Lang.Runtime and UnityScript.Lang) that the scripts
// converted from UnityScript still call.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string a, string b) => a + b;
    }
}

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(System.Array array) => array.Length;
    }
}
