// The start: plays the Unity player's part, and no more. It creates the host bridge object "ApplicationQuit"
// (the phone app's stand-in, with the launch settings named on the command line) and the game's launcher, then
// runs frames with the player's commands from standard input until the game quits or the input ends.
//   dotnet run --project example -- example/settings/PetCultivate.json
using System;
using System.IO;
using UnityEngine;

static class Example
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: example <launch settings .json>");
            return 2;
        }
        PhoneApp.PhoneApp.Load(File.ReadAllText(args[0]));
        new GameObject("ApplicationQuit").AddComponent<PhoneApp.PhoneApp>();
        new GameObject("GameLauncher").AddComponent<GameLauncher>();
        Player.Run(Console.In);
        return 0;
    }
}
