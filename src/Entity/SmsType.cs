/*
 * SMS purposes; SendVerifySms posts the member name as type.
 */
namespace ElviMex.MagicCard.Entity
{
    public enum SmsType
    {
        FORGETPASSWORD,
        REGISTER
    }
}
