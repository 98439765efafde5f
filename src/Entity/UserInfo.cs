namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// Reply of a phone login.
    /// </summary>
    public class UserInfo
    {
        public User User { get; set; }
        public UserToken Token { get; set; }
    }
}
