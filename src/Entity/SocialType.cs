/*
 * Social platform kinds, one member each: WECHAT, QQ, WEIBO.
 */
namespace ElviMex.MagicCard.Entity
{
    public enum SocialType
    {
        WECHAT,
        QQ,
        WEIBO
    }
}
