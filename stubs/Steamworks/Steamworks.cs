// Stand-in for the Steam client API (Facepunch.Steamworks): the Steam client can't run here. It keeps what
// the game tells it in memory and prints each unlock, progress, score and file written, as the overlay would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }

        public static void Init(uint appid) => IsValid = true;
    }

    public static class SteamUserStats
    {
        internal static readonly Dictionary<string, bool> Unlocked = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        internal static readonly Dictionary<string, int> Scores = new Dictionary<string, int>();

        public static IEnumerable<Achievement> Achievements => Unlocked.Keys.Select(name => new Achievement(name)).ToList();

        public static bool SetStat(string name, int value)
        {
            Stats[name] = value;
            return true;
        }

        public static bool IndicateAchievementProgress(string achName, int curProg, int maxProg)
        {
            Unlocked.TryAdd(achName, false);
            Console.WriteLine($"Steam: achievement progress {achName} {curProg}/{maxProg}");
            return true;
        }

        public static bool StoreStats() => true;

        public static Task<Leaderboard?> FindLeaderboardAsync(string name) => Task.FromResult<Leaderboard?>(new Leaderboard(name));
    }

    public static class SteamApps
    {
        public static string GameLanguage => "english";
    }

    public static class SteamRemoteStorage
    {
        public static bool IsCloudEnabled => true;

        public static bool FileWrite(string filename, byte[] data)
        {
            Console.WriteLine($"Steam Cloud: wrote {filename} ({data.Length} bytes)");
            return true;
        }
    }
}

namespace Steamworks.Data
{
    public struct Achievement
    {
        public Achievement(string name) => Identifier = name;

        public string Identifier { get; }
        public bool State => SteamUserStats.Unlocked.GetValueOrDefault(Identifier);

        public bool Trigger(bool apply = true)
        {
            Console.WriteLine("Steam: achievement unlocked " + Identifier);
            SteamUserStats.Unlocked[Identifier] = true;
            return true;
        }
    }

    public enum LeaderboardDisplay { Numeric }

    public struct Leaderboard
    {
        internal Leaderboard(string name) => Name = name;

        public string Name { get; }
        public LeaderboardDisplay Display => LeaderboardDisplay.Numeric;

        // Steam keeps the best score a player sent.
        public Task<int> SubmitScoreAsync(int score)
        {
            var best = SteamUserStats.Scores[Name] = Math.Max(score, SteamUserStats.Scores.GetValueOrDefault(Name, score));
            Console.WriteLine($"Steam: leaderboard {Name} score {score}, best {best}");
            return Task.FromResult(best);
        }
    }
}
