// Stand-in for the obfuscator's protection runtime. The original start-up call sets up the
// packer's runtime checks; this build has no packer, so the call does nothing.
namespace eghH0PDkxMy44o0Ag8
{
    internal static class eDGH3yY9xKBRXVYTBk
    {
        internal static void EBnUTbJzdU2nV()
        {
        }
    }
}
