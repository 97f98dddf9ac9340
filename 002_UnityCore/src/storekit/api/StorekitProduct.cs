using System;
using UnityEngine;

namespace storekit.api
{
	using receipts;
	
	/// <summary>
	/// Public fields so JsonUtility can fill products from native JSON messages. Renaming a field
	/// breaks that mapping.
	/// </summary>
	[Serializable]
	public class StorekitProduct
	{
	    /// <summary>
	    /// The title of the StorekitProduct.
	    /// </summary>
	    public string Title;

	    /// <summary>
	    /// The description of the StorekitProduct.
	    /// </summary>
		public string Description;

	    /// <summary>
	    /// The currency of the StorekitProduct.
	    /// </summary>
		public string Currency;

	    /// <summary>
	    /// The price in cents of the StorekitProduct.
	    /// </summary>
		public string Price;

	    /// <summary>
	    /// The productId of the StorekitProduct.
	    /// </summary>
	    public string ProductId;

	    /// <summary>
	    /// The StorekitProduct's associated receipt.
	    /// </summary>
		public StorekitReceipt Receipt;

	    /// <summary>
	    /// The type of product.
	    /// </summary>
		public StorekitProductType Type;

	    /// <summary>
	    /// Leaves every field at its default: null strings and no receipt.
	    /// </summary>
	    public StorekitProduct()
	    {
	    }

	    /// <summary>
        /// StorekitProduct constructor (Mainly for a test case).
        /// </summary>
        /// <param name="productId">The productId of this StorekitProduct.</param>
		public StorekitProduct(string productId)
		{
			ProductId = productId;
		}

	    /// <summary>
        /// StorekitProduct object constructor that calls the StorekitProduct constructor with the same param. After its called it
        /// constructs the rest of the object.
        /// </summary>
        /// <param name="title">The title of this product.</param>
	    /// <param name="description">The description of this product.</param>
	    /// <param name="currency">The currency of this product.</param>
	    /// <param name="price">The price of this product in cents.</param>
	    /// <param name="productId">The productId of this product.</param>
	    /// <param name="receipt">The StorekitReceipt associated with this product.</param>
	    /// <param name="type">The type of this product.</param>
	    public StorekitProduct(string title, string description, string currency, string price, string productId, StorekitReceipt receipt, StorekitProductType type) : this(productId, receipt, type)
		{
			// The chained constructors run first, so ProductId, Receipt and Type are already set
			// here.
			Title = title;
			Description = description;
			Currency = currency;
			Price = price;
        }

        /// <summary>
        /// StorekitProduct object constructor that calls the StorekitProduct constructor with the same param. After its called it
        /// constructs the rest of the object.
        /// </summary>
        /// <param name="productId">The productId of this product.</param>
        /// <param name="receipt">The StorekitReceipt associated with this product.</param>
        /// <param name="type">The type of this product.</param>
        public StorekitProduct(string productId, StorekitReceipt receipt, StorekitProductType type) : this(productId)
	    {
	        Receipt = receipt;
	        Type = type;
	    }

	    /// <summary>
	    /// Checks if this StorekitProduct has an associated Receipt.
	    /// </summary>
	    /// <returns>If the StorekitProduct has a receipt.</returns>
	    public bool hasReceipt()
	    {
	        // A receipt object with null or empty text counts as no receipt. Subscription checks
	        // and the processed-products list both depend on this.
	        if (Receipt == null)
	            return false;

	        return !String.IsNullOrEmpty(Receipt.receipt);
	    }
	}
}
