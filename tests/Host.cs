using System;
using System.IO;
using Xunit;

// The hooks are static: the plug-in is enabled once per run and the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TodayWeFeast.Tests
{
    /// <summary>Plays the loader and the game: MSC and bellyplus on, the plug-in enabled once.</summary>
    public static class Host
    {
        public static readonly string EnableLog;

        static Host()
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            new TodayWeFeastPlugin().OnEnable();
            // As in the game, MSC is set when the mods are loaded, after the loader enabled the plug-in.
            ModManager.MSC = true;
            ModsInit(bellyplus: true);
            Console.SetOut(console);
            EnableLog = log.ToString();
        }

        public static void ModsInit(bool bellyplus)
        {
            ModManager.ActiveMods.Clear();
            if (bellyplus) ModManager.ActiveMods.Add(new ModManager.Mod { id = "sampleauthor.bellyplus" });
            new RainWorld().OnModsInit();
        }

        public static void Tick(Creature creature, int ticks)
        {
            for (int i = 0; i < ticks; i++) creature.Update(false);
        }
    }

    public abstract class HostTest
    {
        protected HostTest()
        {
            _ = Host.EnableLog;
            // A new options page binds every setting again at its default.
            new TodayWeFeastOptions();
        }
    }
}
