// The Player: loads the level named on the command line (default Splash) and runs frames from commands
// read on standard input, one a line (see README.md).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        var runner = new Runner(Console.Out);
        runner.Start(args.Length > 0 ? args[0] : "Splash");
        string line;
        while (!runner.Done && (line = Console.ReadLine()) != null) runner.Execute(line);
        return 0;
    }
}
