namespace AppFramework.Collections.ObjectModel
{
    internal sealed class HashCode
    {
        /// <summary>
        /// Computes string hash code using the FNV-1a hashing algorithm.
        /// </summary>
        /// <param name="s">A string used to compute hash code.</param>
        /// <returns>The 32-bit hash code of string.</returns>
        internal static uint ComputeStringHash(string s)
        {
            // Null returns 0. An empty string returns the offset basis 2166136261, so null and ""
            // hash differently.
            uint hash = 0;

            // http://en.wikipedia.org/wiki/Fowler_Noll_Vo_hash
            if (s != null)
            {
                // 2166136261 is the 32-bit FNV offset basis and 16777619 is the 32-bit FNV prime.
                hash = 2166136261;
                for (int i = 0; i < s.Length; i++)
                {
                    // Each UTF-16 char is folded in as a whole 16-bit value, not byte by byte.
                    hash = (s[i] ^ hash) * 16777619;
                }
            }

            return hash;
        }
    }
}
