// Stand-in for the updater app that the agent starts with the downloaded installer's path: it
// prints the arguments it was started with and exits.
using System;

namespace UpdaterApp
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("updater started with: " + string.Join(" ", args));
        }
    }
}
