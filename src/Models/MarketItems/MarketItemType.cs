namespace Models.MarketItems
{
    /// <summary>
    /// Which way a market's good goes: ToPlayer is bought by the player for tickets, FromPlayer is
    /// sold by the player for tickets.
    /// </summary>
    public enum MarketItemType
    {
        ToPlayer,
        FromPlayer
    }
}
