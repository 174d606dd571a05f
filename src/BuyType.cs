/// <summary>Store products, by their index in Purchaser's payIDs.</summary>
public static class BuyType
{
    public const int NoADS = 0;
}
