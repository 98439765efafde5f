namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// Uid and token that McClient sends on later calls.
    /// </summary>
    public class UserToken
    {
        public int Uid { get; set; }
        public string User_Token { get; set; }
    }
}
