/*
 * Request languages; McClient sends the lowercased name as req_lang.
 */
namespace ElviMex.MagicCard.Entity
{
    public enum Language
    {
        CHINESE, ENGLISH
    }
}
