// Stand-in for Revit itself: RevitHost <manifest.addin> <model.json> reads user actions from standard input.
namespace RevitHost
{
    public static class Program
    {
        [System.STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                System.Console.WriteLine("RevitHost <manifest.addin> <model.json>");
                return 2;
            }
            var session = new Session();
            session.Start(args[0], args[1]);
            session.RunConsole();
            return 0;
        }
    }
}
