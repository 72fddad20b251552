namespace IdleMarket.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("usage: dotnet run --project host -- <game seconds>");
            return 0;
        }
    }
}
