// Plays the host's part with the stand-in in stubs/: opens a design file, loads the add-in as
// "mdl load GaldaTo" does, runs each key-in given on the command line, and prints what the host
// would show.
using System;
using System.IO;
using System.Linq;
using Bentley.MstnPlatformNET;

namespace GaldaToHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: GaldaToHost.exe <design.xml> \"<key-in>\" ...");
                return 2;
            }
            Session.Instance.OpenDesignFile(args[0]);
            Session.Instance.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GaldaTo.dll"));
            Console.WriteLine("Loaded GaldaTo; active design file " + Session.Instance.GetActiveDgnFile().GetFileName());
            foreach (string keyin in args.Skip(1))
            {
                Console.WriteLine("> " + keyin);
                try
                {
                    Session.Instance.Keyin(keyin);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.GetType().FullName + ": " + e.Message);
                }
            }
            return 0;
        }
    }
}
