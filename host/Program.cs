// The start: takes the settings, loads the scene, then runs frames and the typed commands read
// from standard input until quit or the end of the input.
using System;
using StandIn;

public static class Program
{
    public static int Main()
    {
        MainScene.Build(Settings.FromEnvironment());
        Commands.Run(Console.In, Console.Out);
        MainScene.Stop();
        return 0;
    }
}
