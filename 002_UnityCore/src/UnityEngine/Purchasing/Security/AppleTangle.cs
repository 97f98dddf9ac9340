/*
 * Holds an embedded byte blob, an order table and a key, and passes all three to the Unity IAP
 * security helper to rebuild the stored bytes whenever Data is called.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Callers can check this before using Data, which returns null when the flag is false.
        /// </summary>
        public static readonly bool IsPopulated = true;
        
        /// <summary>
        /// The Base64 text is converted once, when the class is first initialised. A malformed
        /// string would surface as a TypeInitializationException on first use of the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("Li53OCkpNTx3OjY0djgpKTU8OjhG3NrcQsBkHm6r8MIZ13WN6MlLgQs8NTA4Nzo8eTY3eS0xMCp5Ojwrc98R365UWFhcXFlpO2hSaVBfWgw3PXk6Njc9MC0wNjcqeTY/eSwqPD7WUe15rpL1dXk2Ke9mWGnV7hqWKzg6LTA6PHkqLTgtPDQ8Ny0qd2l5ODc9eTo8Ky0wPzA6OC0wNjd5KRCBL8ZqTTz4Ls2QdFtaWFlY+ttYdXk6PCstMD8wOjgtPHkpNjUwOiBRB2nbWEhfWgxEeV3bWFFp21hdaV61JGDa0gp5imGd6ObDFlMypnKlHCdGFTIJzxjQnS07UknaGN5q09hsa2htaWpvA05Uamxpa2lga2htaV9pVl9aDERKWFimXVxpWlhYpmlEI2nbWC9pV19aDERWWFimXV1aW1hkfz5502ozrlTbloey+nagCjMCPZBAK6wEV4wmBsKrfFrjDNYUBFSoOzU8eSotODc9OCs9eS08KzQqeTjbWFlfUHPfEd+uOj1cWGnYq2lzX+hpAbUDXWvVMerWRIc8KqY+BzzlJhjxwaCIkz/FfTJIifrivUJzmkZRcl9YXFxeW1hPRzEtLSkqY3Z2Li0xNiswLSBoT2lNX1oMXVpKVBgp7kLkyht9S3OeVkTvFMUHOpES2U7SQNCHoBI1rF7ye2lbsUFnoQlQioBvJpjeDID+wOBrG6KBjCjHJ/gLVF9Qc98R365UWFhcXFla21hYWQVqbwNpO2hSaVBfWgxdX0pbDApoSmnbXeJp21r6+VpbWFtbWFtpVF9QMD8wOjgtMDY3eRgsLTE2KzAtIGjxhSd7bJN8jIBWjzKN+316SK749Zk6ai6uY151D7KDVnhXg+MqQBbsf2l9X1oMXVJKRBgpKTU8eRo8Ky15Ghhp21h7aVRfUHPfEd+uVFhYWPL6KMseCgyY9nYY6qGiuimUv/oVfbuyiO4phlYcuH6TqDQhtL7sTk5WxGSqchBxQ5Gnl+zgV4AHRY+SZCk1PHkaPCstMD8wOjgtMDY3eRgsb8AVdCHutNXChaouwqsviy5pFphdX0pbDApoSmlIX1oMXVNKUxgpKdYq2DmfQgJQdsvroR0RqTlhx0ys560qwreLPVaSIBZtgftnoCGmMpFGyIJHHgmyXLQHIN10sm/7DhUMtXZp2JpfUXJfWFxcXltbadjvQ9jqKTU8eQs2Ni15GhhpR05UaW9pbWtPaU1fWgxdWkpUGCkpNTx5CzY2LV9aDERXXU9dTXKJMB7NL1CnrTLUaUhfWgxdU0pTGCkpNTx5EDc6d2g1PHkQNzp3aH9pfV9aDF1SSkQYKVxZWttYVllp21hTW9tYWFm9yPBQIHk4KiosNDwqeTg6OjwpLTg3OjzZTXKJMB7NL1CnrTLUdxn/rh4UJj1sekwSTABE6s2ur8XHlgnjmAEJAP5cUCVOGQ9IRy2K7tJ6Yh76jDbMxyNV/R7SAo1PbmqSnVYUl00wiC0wPzA6OC08eTsgeTg3IHkpOCsteTY/eS0xPHktMTw3eTgpKTUwOjh3Gf+uHhQmUQdpRl9aDER6XUFpT+xj9K1WV1nLUuh4T3ctjGVUgjtPCfPTjIO9pYlQXm7pLCx4");
        private static int[] order = new int[] { 36,49,38,49,43,21,46,45,27,44,33,51,25,45,29,28,56,19,42,34,26,34,35,34,59,56,58,47,47,36,51,54,57,33,45,59,53,59,43,48,43,55,50,47,59,46,56,51,59,49,53,51,57,58,57,58,59,58,58,59,60 };
        private static int key = 89;
                
        public static byte[] Data() {
            if (IsPopulated == false)
                return null;
            // The helper runs on every call, because this class caches nothing.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
