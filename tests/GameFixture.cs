using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs every test from src/ (as the host does) and keeps the developer's saved game:
    /// Library/PlayerPrefs.json is backed up before the tests and put back (or removed) after them.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly string _prefs;
        readonly byte[] _backup;

        public GameFixture()
        {
            // Tests run with src/ as the current folder, so the game's relative paths resolve as
            // they do on the host.
            string project = ProjectFolder.Find() ?? throw new InvalidOperationException("src/Assets not found");
            Directory.SetCurrentDirectory(project);
            _prefs = Path.Combine(project, "Library", "PlayerPrefs.json");
            // A null backup means no prefs file existed before the tests. Dispose then deletes any
            // file the tests created.
            _backup = File.Exists(_prefs) ? File.ReadAllBytes(_prefs) : null;
        }

        public void Dispose()
        {
            if (_backup != null) File.WriteAllBytes(_prefs, _backup);
            else if (File.Exists(_prefs)) File.Delete(_prefs);
        }
    }

    /// <summary>
    /// Every class in the "Game" collection shares one GameFixture. It is created before the first
    /// test and disposed after the last.
    /// </summary>
    [CollectionDefinition("Game")]
    public sealed class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
