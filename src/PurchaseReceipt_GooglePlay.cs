/// <summary>
/// The Google Play purchase record carried in a receipt.
/// </summary>
public class PurchaseReceipt_GooglePlay
{
	public string orderId;
	public string packageName;
	public string productId;
	public long purchaseTime;
	public string purchaseToken;
}
