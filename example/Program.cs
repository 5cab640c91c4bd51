using System;

namespace Example
{
    /// <summary>
    /// dotnet run --project example -- [game|tweens] [seed], then one command a line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string kind = args.Length > 0 ? args[0] : "game";
            int seed = args.Length > 1 && int.TryParse(args[1], out int n) ? n : 1;
            Session session = new Session(kind, seed, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                session.Run(line);
            }
        }
    }
}
