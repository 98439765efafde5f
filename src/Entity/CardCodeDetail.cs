namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// A card code and its status; Cardid is 0 for a wrong code.
    /// </summary>
    public class CardCodeDetail
    {
        public string Mkcode { get; set; }
        public int Cardid { get; set; }
        public CardCodeStatus Status { get; set; }
    }
}
