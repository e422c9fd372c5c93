// The start: does the host's (Unity's) part and runs the game on the stand-ins.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>Args: [save folder] (or MOTO_SAVE_DIR; default ./save). Then reads taps from stdin until quit or EOF.</summary>
    public static int Main(string[] args)
    {
        string save = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("MOTO_SAVE_DIR") ?? "save";
        System.IO.Directory.CreateDirectory(save);
        GameHost.ServerDir = System.IO.Path.GetFullPath(GameHost.ServerDir ?? "server");   // the server stand-in's state, shared by the starts run here
        try
        {
            bool menu = GameHost.Boot(System.IO.Path.GetFullPath(save));
            Console.WriteLine(menu ? "host: menu reached; screens: " + GameHost.OpenScreens() : "host: the boot did not reach the menu");
            Console.WriteLine("host: type `<GameObject> <method> [argument]`, `wait <seconds>`, or `quit`");
            string line;
            while ((line = Console.ReadLine()) != null && GameHost.Send(line))
                Console.WriteLine("host: screens: " + GameHost.OpenScreens());
            return 0;
        }
        finally { GameHost.Quit(); }
    }
}
