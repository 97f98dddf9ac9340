/*
 * Same shape as AppleTangle, with its own embedded bytes, order table and key. IsPopulated is
 * true, so Data returns the helper's result rather than null.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public static readonly bool IsPopulated = true;
        
        private static byte[] data = System.Convert.FromBase64String("gzGykYO+tbqZNfs1RL6ysrK2s7DJi3AzRAbJNJIV9s1t8YLTNh3nQIubxx6eHdSrbmBr1Ddh6a3LS5bXHiGjqxMiZY26Z6l/KtByiUVkYCim952immvrf7F/79A3vUzM1WpwIZLNKL60m5xqImLfYTTow8HIGMrVDXL4ks8oF9oaQg7XZsyr86zZtaXftOEO6Q/ygVuSyWeGYzmAVgIg+TGyvLODMbK5sTGysrMYaBPG/gBbVTF9/E4a/cQDBvpcX2WCtsVNlTOOWkNyoyZAfX/g9CvlNq/E7uZ8AkJfi05QyiIkfOE5uth0bl19U4lc93GTUT3p2GNb+tALPCTjfVlzL0oamvATEIGReMe9D+YrvHReIXI4xY8Hp91uMxejCLGwsrOy");
        private static int[] order = new int[] { 0,4,12,5,10,13,11,7,10,10,11,12,13,13,14 };
        private static int key = 179;
                
        public static byte[] Data() {
            if (IsPopulated == false)
                return null;
            // The result is computed by the helper again on every call.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
