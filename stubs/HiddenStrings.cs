// Stand-ins for the obfuscator's hidden-string tables. The originals decode an encrypted string
// table by id; the project's rules forbid decoding it, so each lookup hands back the id as text.
namespace eXcBPfGsdVXNOGbqXy
{
    internal static class eoUtdDNeNtotxJud5E
    {
        internal static string ekkti3r40(int id)
        {
            return id.ToString();
        }
    }
}

namespace StringProtection
{
    internal static class StringDecoder
    {
        internal static string Get(int id)
        {
            return id.ToString();
        }
    }
}

namespace Rennetix.Gameinfo
{
    internal static class GameHandler
    {
        internal static string GetStr(int id)
        {
            return id.ToString();
        }
    }
}
