// The start: takes the settings, loads the scene, then runs frames and the typed commands read
// from standard input until quit or the end of the input.
using System;
using com.spacepuppygames.PDFSimplePrinter;
using StandIn;

public static class Program
{
    public static int Main()
    {
        Scene.DataPath = Environment.GetEnvironmentVariable("APP_DATA") ?? ".data";
        PDFPrinter.SpoolFolder = Environment.GetEnvironmentVariable("APP_SPOOL") ?? ".data/spool";
        MainScene.Build();
        Commands.Run(Console.In, Console.Out);
        return 0;
    }
}
