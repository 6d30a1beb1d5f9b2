using System;
using PlayFab.Internal;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Verify an Amazon IAP receipt and provide the processing results to the player
    /// </summary>
    public class ValidateAmazonReceiptRequest
    {
        /// <summary>
        /// original Amazon receipt identifier for the purchase
        /// </summary>
        public string ReceiptId { get; set; }
        /// <summary>
        /// ID of the player who made the purchase in Amazon Game Circle
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// catalog version for the inventory item being purchased
        /// </summary>
        public string CatalogVersion { get; set; }
        /// <summary>
        /// ISO 4217 code for the currency used in the purchase
        /// </summary>
        public string CurrencyCode { get; set; }
        /// <summary>
        /// purchase price of the item, in 1/100ths of the currency (example: US$0.99 -> 99)
        /// </summary>
        public int PurchasePrice { get; set; }
    }

    /// <summary>
    /// A receipt for an Amazon receipt
    /// </summary>
    public class ValidateAmazonReceiptResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Verify a GooglePlay purchase and consume the transaction. Player's content will be provided on successful validation.
    /// </summary>
    public class ValidateGooglePlayPurchaseRequest
    {
        /// <summary>
        /// the purchase JSON from the Google Transaction.
        /// </summary>
        public string ReceiptJson { get; set; }
        /// <summary>
        /// Signature value returned with the receipt.
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// Iso4217 Code for the item being purchased, retrieved from Google Wallet. USD, for example.
        /// </summary>
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Purchase price of the item, in 1/100ths of the currency (example: US$0.99 -> 99)
        /// </summary>
        public uint? PurchasePrice { get; set; }
    }

    /// <summary>
    /// A receipt for a GooglePlay purchase
    /// </summary>
    public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// Verify an iOS receipt and provide the processing results to the player
    /// </summary>
    public class ValidateIOSReceiptRequest
    {
        /// <summary>
        /// base64-encoded transaction data from iOS
        /// </summary>
        public string ReceiptData { get; set; }
        /// <summary>
        /// ISO 4217 code for the currency the player paid with in the App Store
        /// </summary>
        public string CurrencyCode { get; set; }
        /// <summary>
        /// purchase price of the item, in 1/100ths of the currency (example: US$0.99 -> 99)
        /// </summary>
        public int PurchasePrice { get; set; }
    }

    /// <summary>
    /// A receipt for an iOS transaction
    /// </summary>
    public class ValidateIOSReceiptResult : PlayFabResultCommon
    {
    }

    /// <summary>
    /// The result for an attempt to retrieve the recharge time for a specific virtual currency.
    /// </summary>
    public class VirtualCurrencyRechargeTime
    {
        /// <summary>
        /// The time remaining in seconds until the next recharge for this virtual currency.
        /// </summary>
        public int SecondsToRecharge { get; set; }
        /// <summary>
        /// The time that the next recharge will occur.
        /// </summary>
        public DateTime RechargeTime { get; set; }
        /// <summary>
        /// The maximum that will VirtualCurrencyRechargeTime will recharge to.
        /// </summary>
        public int RechargeMax { get; set; }
    }
}
