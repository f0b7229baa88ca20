/// <summary>
/// Sends the purchase events to TalkingData.
/// </summary>
public class TalkingDataManager
{
    /// <summary>
    /// Passes every argument unchanged to TDGAVirtualCurrency.OnChargeRequest. OnChargeSuccess
    /// takes only the orderID, so the caller must keep that ID to report the same charge as done.
    /// </summary>
    public void OnChargeRequest(string orderID, string iapID, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TDGAVirtualCurrency.OnChargeRequest(orderID, iapID, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    }

    public void OnChargeSuccess(string orderID)
    {
        TDGAVirtualCurrency.OnChargeSuccess(orderID);
    }
}
