// Stand-in for Unity IAP's receipt security (UnityEngine.Purchasing.Security): no receipt is ever valid,
// and the obfuscated store keys are never decoded.
using System;

namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState
	{
		Purchased
	}

	public interface IPurchaseReceipt
	{
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		/// <summary>Always throws: the stand-in holds no keys, so no receipt validates.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("Receipt validation is unavailable in this stand-in.");
		}
	}

	public static class Obfuscator
	{
		/// <summary>Decodes nothing: the data is left unread and an empty array comes back.</summary>
		public static byte[] DeObfuscate(byte[] data, int[] order, int key)
		{
			return new byte[0];
		}
	}
}
