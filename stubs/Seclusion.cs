// Stand-in for the obfuscator's string decoder that the form's hidden strings go through. The
// project's rules forbid decoding them, so each call hands its argument back unchanged.
namespace seclusion
{
    internal static class disjunctions
    {
        internal static string appendixes(string str)
        {
            return str;
        }
    }
}
