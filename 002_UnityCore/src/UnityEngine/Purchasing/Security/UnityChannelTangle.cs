/*
 * Counterpart of the other tangle classes whose IsPopulated is false, so Data always returns null
 * without ever calling the helper.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class UnityChannelTangle
    {
        public static readonly bool IsPopulated = false;
        
        private static byte[] data = System.Convert.FromBase64String(string.Empty);
        private static int[] order = new int[] {  };
        private static int key = 0;
                
        public static byte[] Data() {
            if (IsPopulated == false)
                return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
