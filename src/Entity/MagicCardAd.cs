namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// An ad shown on a card.
    /// </summary>
    public class MagicCardAd
    {
        public int Ad_Id { get; set; }
        public int Cardid { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public int Clicks { get; set; }
    }
}
