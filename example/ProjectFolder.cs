// Part of the console host that stands in for the Unity player (not the game's code).
using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// Finds the Unity project folder (src/, the folder holding Assets/) above the program or the working directory.
    /// </summary>
    public static class ProjectFolder
    {
        public static string Find()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string src = Path.Combine(dir.FullName, "src");
                    if (Directory.Exists(Path.Combine(src, "Assets"))) return src;
                }
            }
            return null;
        }
    }
}
