/*
 * Configuration linking a product Key to its Google and Apple SKUs, its KRW price and its buy
 * type.
 */
using UnityEngine;

public class InAppProductTemplate
{
    public string Name;
    public string Key;
    public string GoogleSku;
    public string AppleSku;
    public int PriceKrw;
    public ProductBuyType Type;
}
