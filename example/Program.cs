// Part of the console host that stands in for the Unity player (not the game's code).
using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// The console host: runs the game from its project folder (src/), reads one command a line from standard input,
    /// and after each prints what happened and the text screen (the game's Debug lines print as they happen).
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            string project = ProjectFolder.Find();
            if (project == null)
            {
                Console.Error.WriteLine("cannot find src/Assets above " + AppContext.BaseDirectory + " or " + Directory.GetCurrentDirectory());
                return 1;
            }
            Directory.SetCurrentDirectory(project);
            GameScenes.Register();
            GameScenes.Start();
            Console.WriteLine(Commands.Help);
            Console.Write(TextScreen.Render());
            string line;
            while ((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
            {
            }
            return 0;
        }
    }
}
