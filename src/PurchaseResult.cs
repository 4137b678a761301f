/// <summary>
/// One stored billing-check answer: its IAP key and the server's code.
/// </summary>
public class PurchaseResult
{
    public string iapKey;
    public int code;
}
