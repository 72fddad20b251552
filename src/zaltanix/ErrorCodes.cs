namespace zaltanix
{
    /// <summary>
    /// Error codes of the framework; the game server sends the same numbers in an answer's "error".
    /// </summary>
    public static class ErrorCodes
    {
        public const int ItemsNone = 0;
        public const int ErrorDownloadingGameData = 1;
        public const int ItemsInvalidInventory = 2;
        public const int ItemsInvalidSlot = 3;
        public const int ItemsNotEnoughQuantity = 4;
    }
}
