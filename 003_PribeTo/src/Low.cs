namespace PribeTo
{
    /// <summary>
    /// Коды оконных сообщений Windows
    /// </summary>
    public static class Low
    {
        public const int WM_SIZE = 0x0005;
        public const int SIZE_RESTORED = 0;
        public const int SIZE_MAXIMIZED = 2;
        public const int WM_SYSCOMMAND = 0x0112;
    }
}
