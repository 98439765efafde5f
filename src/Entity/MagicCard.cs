namespace ElviMex.MagicCard
{
    /// <summary>
    /// A card. Declared in ElviMex.MagicCard because that is where the bare name MagicCard
    /// resolves inside ElviMex.MagicCard.Client.
    /// </summary>
    public class MagicCard
    {
        public int Cardid { get; set; }
        public string Name { get; set; }
    }
}
