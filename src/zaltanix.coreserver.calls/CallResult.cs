namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// The values of CallBase.result, as the game server answers them.
    /// </summary>
    public static class CallResult
    {
        public const int SUCCESS = 1;
        public const int SERVER_ERROR = 2;
    }
}
