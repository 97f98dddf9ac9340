using System;
using System.Text;
using UnityEngine;
namespace storekit.api.receipts
{
	/// <summary>
	/// Built from Google Play purchase data. Both constructors fix quantity at 1.
	/// </summary>
	[System.Serializable]
	public class GooglePlayStorekitReceipt : StorekitReceipt {		

        /// <summary>
        /// Representative class for a Google Play purchase data.
        /// </summary>
		[System.Serializable]
		public class GooglePlayStorekitData : StorekitReceiptData {
		    /// <summary>
		    /// Product ID of the purchased item.
		    /// </summary>
		    public string productId;

		    /// <summary>
		    /// Name of the package that generated the purchase.
		    /// </summary>
		    public string packageName;

		    /// <summary>
		    /// UTC time of the purchase, in milliseconds.
		    /// </summary>
		    public long purchaseTime;

		    /// <summary>
		    /// A token that uniquely identifies a purchase for a given item and user pair.
		    /// </summary>
		    public string purchaseToken;

		    /// <summary>
		    /// A developer-specified string that contains supplemental information about an order.
		    /// </summary>
		    public string developerPayload;

		    /// <summary>
		    /// Purchase state of the order.
		    /// </summary>
		    public int purchaseState;

		    /// <summary>
		    /// Should this purchase be considered automatically renewing? Only to be used with Subscriptions.
		    /// </summary>
		    public bool autoRenewing;
		}

        /// <summary>
        /// Creates a GooglePlay receipt from the json data AND signature from the PURCHASE SUCCESSFUL function.
        /// </summary>
        /// <param name="productId">The productID of the incoming seceipt.</param>
        /// <param name="json">The seceipts json.</param>
        /// <param name="signature">The seceipts signature.</param>
        public GooglePlayStorekitReceipt(string productId, string json, string signature)
	    {
		    // With empty json or signature every field stays null, so hasReceipt() is false and
		    // the product counts as unpurchased.
		    if(String.IsNullOrEmpty(json) || String.IsNullOrEmpty(signature))
		    {
			    return;
		    }

		    this.productId = productId;
		    quantity = 1;

		    ReceiptObject = new StorekitRawReceipt
		    {
				PayloadObject = new StorekitRawReceiptJson
				{
					json = json,
                    signature = signature
				}
		    };

		    // JsonUtility fills fields whose names match and leaves missing ones at null, 0 or
		    // false.
		    ReceiptObject.PayloadObject.ReceiptData = JsonUtility.FromJson<GooglePlayStorekitData>(ReceiptObject.PayloadObject.json);

		    // Rebuilt from the parsed fields, so keys not declared in GooglePlayStorekitData are
		    // dropped and the order may change. The signature covers the original json kept in
		    // PayloadObject.json, not this text.
		    receipt = JsonUtility.ToJson(ReceiptObject.PayloadObject.ReceiptData);
            // UTF-8 then Base64: for example "{}" becomes "e30=".
            base64Receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt));
	    }

        /// <summary>
        /// Creates a GooglePlay receipt from the RAW data AND signature from the PURCHASE RESTORE function.
        /// </summary>
        /// <param name="productId">The productID of the incoming seceipt.</param>
        /// <param name="raw">The seceipts raw json.</param>
	    public GooglePlayStorekitReceipt(string productId, string raw)
	    {
		    // Empty input leaves everything null, as in the other constructor.
		    if(String.IsNullOrEmpty(raw))
		    {
			    return;
		    }

		    this.productId = productId;
		    quantity = 1;

		    // Three parse stages. The raw receipt holds Payload as a JSON string, and that payload
		    // holds json as another JSON string.
		    ReceiptObject = JsonUtility.FromJson<StorekitRawReceipt>(raw);
		    ReceiptObject.PayloadObject = JsonUtility.FromJson<StorekitRawReceiptJson>(ReceiptObject.Payload);

		    ReceiptObject.PayloadObject.ReceiptData = JsonUtility.FromJson<GooglePlayStorekitData>(ReceiptObject.PayloadObject.json);

			receipt = JsonUtility.ToJson(ReceiptObject.PayloadObject.ReceiptData);
            base64Receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt));
        }
	}
}
