namespace Example
{
    /// <summary>
    /// The host's part: the engine's player. The start issue fills it in.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
