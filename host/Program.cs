// The host program: Unity's part. It builds each scene in code, steps the frame loop and reads the player's input as
// typed commands (see README.md).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = "data";
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--data") data = args[i + 1];
            GameHost host = new GameHost(data);
            Console.WriteLine(host.Execute("show"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                Console.WriteLine(host.Execute(line));
            }
        }
    }
}
