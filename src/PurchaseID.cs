/// <summary>
/// Purchasable products; PaymentManager passes each value's name, from ToString, to the store as
/// the product id.
/// </summary>
public enum PurchaseID
{
    Diamond100,
    Diamond220,
    Diamond1200,
    Diamond3000,
    Diamond20000
}
