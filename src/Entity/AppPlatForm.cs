/*
 * Client platforms; GetAppVersion and GetAppVersionInfo send the member name.
 */
namespace ElviMex.MagicCard.Entity
{
    public enum AppPlatForm
    {
        IOS,ANDROID
    }
}
