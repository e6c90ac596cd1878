/// <summary>
/// Purchase outcome given to the callback: Success when the store reports paid, otherwise Failed.
/// </summary>
public enum PurchaseResult
{
    Success,
    Failed
}
