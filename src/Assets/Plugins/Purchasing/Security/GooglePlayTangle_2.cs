#if UNITY_5_3_OR_NEWER
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle2 {
        /// <summary>
        /// Returns the stored data after deobfuscating it.
        /// </summary>
        /// <returns>The deobfuscated data</returns>
        public static byte[] Data() {
            if (!IsPopulated) { return null; }
            return Obfuscator.DeObfuscate(data, order, key);
        }
        // Order to deobfuscate in
        static private int[] order = { 11,4,4,3,5,9,13,9,9,11,11,13,12,13,14 };
        static int key = 121;

        public static readonly bool IsPopulated = true;
        static byte[] data = System.Convert.FromBase64String("GOOGLE_PLAY_TANGLE_DATA_PLACEHOLDER");
    }
}
#endif
