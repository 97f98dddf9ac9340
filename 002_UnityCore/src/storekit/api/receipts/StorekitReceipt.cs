using UnityEngine;
namespace storekit.api.receipts
{
	/// <summary>
	/// Represents a purchase receipt. Not to be confused with StorekitRawReceipt.
	/// </summary>
	[System.Serializable]
	public class StorekitReceipt 
	{
	    /// <summary>
	    /// The productId associatd with the StorekitReceipt.
	    /// </summary>
	    public string productId;

	    /// <summary>
	    /// The quantity of the productId associatd with the StorekitReceipt.
	    /// </summary>
	    public int quantity;

	    /// <summary>
	    /// The Json receipt for the StorekitReceipt.
	    /// </summary>
	    public string receipt;

	    /// <summary>
	    /// Base 64 encoded version of our Json receipt.
	    /// </summary>
	    public string base64Receipt;

	    /// <summary>
	    /// Should we track this StorekitReceipt? (Send this StorekitReceipt to analytics.)
	    /// </summary>
	    public bool shouldTrack;

	    /// <summary>
	    /// The raw receipt this StorekitReceipt was built from.
	    /// </summary>
	    public StorekitRawReceipt ReceiptObject;
	}

    /// <summary>
    /// JsonUtility maps Store, TransactionID and Payload by exact field name, so renames break
    /// parsing. Payload holds JSON as a string and is parsed separately into PayloadObject.
    /// </summary>
    [System.Serializable]
    public class StorekitRawReceipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;
		public StorekitRawReceiptJson PayloadObject;
	}

    [System.Serializable]
    public class StorekitRawReceiptJson
	{
		public string json;
		public string signature;
		/// <summary>
		/// JsonUtility keeps only the declared type in fields. When a whole receipt is read from
		/// JSON, only orderId lands here, even for Google data.
		/// </summary>
		public StorekitReceiptData ReceiptData;
	}

    [System.Serializable]
	public class StorekitReceiptData
    {
        /// <summary>
        /// Order ID of the receipt. This is unique to a purchase and is used by analytics.
        /// </summary>
        public string orderId;

    }
}
