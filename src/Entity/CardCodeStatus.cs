namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// Status of a looked-up card code: wrong, valid, or already activated.
    /// </summary>
    public enum CardCodeStatus
    {
        WRONG,//输入错误的验证码
        RIGHT,//输入正确的验证码
        USED//验证码已被激活,不再使用
    }
}
