/*
 * Computes a 32-bit FNV-1a hash over each UTF-16 character.
 */
namespace Hashing {
    using System;
    
    internal sealed class Fnv1aHasher {
        internal static UInt32 ComputeHash(String f) {
            UInt32 g = 0u;
            // Null hashes to 0; an empty string returns the offset basis.
            if (f != null) {
                g = 2166136261u;
                for (Int32 h = 0; h < f.Length; h++) {
                    g = (f[h] ^ g) * 16777619u;
                }
            }
            return g;
        }
    }
}
