/// <summary>
/// Purchase kind: Consumable is 0 and NonConsumable is 1, in declaration order.
/// </summary>
public enum ProductBuyType
{
    Consumable,
    NonConsumable
}
