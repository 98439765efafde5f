namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// Every reply: Code 10000 means done, and Result then holds the typed payload.
    /// </summary>
    public class SResult<T>
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public T Result { get; set; }
    }
}
