using System;
using System.IO;
using System.Linq;
using Example;
using pt.Event;
using Xunit;

namespace Game.Tests
{
    /// <summary>The batch balancing simulator, run by the host's commands batch and batch-timing.</summary>
    [Collection("Game")]
    public class BatchTests
    {
        [Fact]
        public void BatchWritesACsvLogWhoseRowsFollowTheRunsEventsDungeonByDungeon()
        {
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            StringWriter output = new StringWriter();
            UnityEngine.Random.seed = 7;
            try
            {
                Play.Logged(() => Commands.Execute("batch", output));
                string path = output.ToString().Split('\n')[0].Replace("> batch log written to ", string.Empty).Trim();
                Assert.True(File.GetLastWriteTimeUtc(path) >= start, output.ToString());
                string[][] rows = File.ReadAllLines(path).Skip(2).Select(l => l.Split(',')).ToArray();

                Assert.Equal(Enumerable.Range(1, rows.Length).Select(i => i.ToString()), rows.Select(r => r[0]));
                Assert.All(rows, r => Assert.True(Enum.TryParse(r[1], out EventCategory _), r[1]));
                // The first room: FOREST floor 1, 8 actors (3 items, 3 enemies, a recovery, the key), 7 left after the first.
                Assert.Equal(new[] { "FOREST", "1", "0" }, rows[0].Skip(4).Take(3));
                Assert.Equal(7, rows[0].Skip(38).Take(6).Sum(int.Parse));
                int up = Array.FindIndex(rows, r => r[1] == "UP_FLOOR");
                Assert.All(rows.Take(up), r => Assert.Equal("1", r[5]));
                Assert.Equal("2", rows[up][5]);
                // One CHANGE_DUNGEON per cleared dungeon, in the order of DungeonData, each back at floor 1.
                DungeonData dungeons = UnityEngine.Resources.Load<DungeonData>("Scriptables/DungeonData");
                string[][] changes = rows.Where(r => r[1] == "CHANGE_DUNGEON").ToArray();
                Assert.Equal(dungeons.mapData.Select(m => m.GetMapName()), changes.Select(r => r[4]));
                Assert.All(changes, r => Assert.Equal("1", r[5]));
            }
            finally
            {
                foreach (FileInfo f in new DirectoryInfo(pt.Define.Define.LOG_TEXT_DIRECTRY).GetFiles("*.csv").Where(f => f.LastWriteTimeUtc >= start)) f.Delete();
            }
        }

        [Fact]
        public void BatchTimingLogsTheElapsedTimeOfAWeaponChangeAmongAHundredEnemies()
        {
            StringWriter output = new StringWriter();
            string log = Play.Logged(() => Commands.Execute("batch-timing", output));
            Assert.Matches(@"Fired event of CHANGE_WEAPON\s+Elapsed time is \d\d:\d\d:\d\d\.\d+\s+all completed", log);
            Assert.StartsWith("> batch timing done", output.ToString());
            Assert.Equal(100, pt.Event.BatchEvent.Instance.TestMain.OnStageActors.Count(a => a is pt.Actor.Enemy));
            pt.Event.BatchEvent.Instance.EditorLog = false;
        }
    }
}
