namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// A card that a user activated with a card code.
    /// </summary>
    public class UserCardRelation
    {
        public int Uid { get; set; }
        public int Cardid { get; set; }
        public string Mkcode { get; set; }
    }
}
