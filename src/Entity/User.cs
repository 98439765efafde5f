namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// A registered user.
    /// </summary>
    public class User
    {
        public int Uid { get; set; }
        public string Phone { get; set; }
        public string Nickname { get; set; }
    }
}
