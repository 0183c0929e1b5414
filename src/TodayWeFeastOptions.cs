/*
 * Builds the mod's Remix options menu. The constructor binds each static Configurable to its save
 * key, default, description and, for the food values, a 0 to 10 range, so any code can read the
 * settings without holding an instance. Initialize lays out one tab of labels, checkboxes and text
 * boxes for those settings and adds the rotund row only when the plugin's rotundWorldEnabled flag
 * is set. The header's hover text is a random splash line, picked again each time the header
 * unloads. Turning on the lizard gulp checkbox opens a confirmation dialog.
 */
using Menu.Remix;
using System;
using UnityEngine;
using Menu.Remix.MixedUI;
using System.Collections.Generic;
using System.Linq;

namespace TodayWeFeast
{
    internal class TodayWeFeastOptions : OptionInterface
    {
        /// <summary>
        /// These stay null until the constructor runs, which is why Initialize reads their
        /// descriptions through null-conditional access.
        /// </summary>
        public static Configurable<bool> scav_eat_food;
        public static Configurable<bool> scav_eat_gooieduck;
        public static Configurable<bool> scav_eat_jellyfish;
        public static Configurable<bool> scav_eat_glow_weed;
        public static Configurable<bool> scav_eat_lily_puck;
        public static Configurable<bool> scav_eat_mushroom;

        /// <summary>
        /// Bound with ConfigAcceptableRange&lt;int&gt;(0, 10), so the menu limits each of these
        /// values to 0 through 10.
        /// </summary>
        public static Configurable<int> scav_nomad_food_value;
        public static Configurable<int> scav_toll_food_value;
        public static Configurable<int> scav_trader_food_value;


        public static Configurable<bool> yeek_eat_food;
        public static Configurable<bool> jetfish_eat_food;
        public static Configurable<bool> cicada_eat_food;

        public static Configurable<bool> lizards_gulp_food;

        public static Configurable<bool> eating_makes_rotund;


        /// <summary>
        /// Base pool of splash lines, always offered.
        /// </summary>
        private static string[] splashText = {
            "Now with extra forks.",
            "ChatGPT wrote this, (not.)",
            "How many Scavenger can a Scavenger scavenge if a Scavenger could scavenge.",
            "One of Scavs's movies are peak fiction.",
            "\"One cannot think well, love well, sleep well, if one has not dined well.\" (No wonder, I haven't ate in ages.)",
            "Lizards eat with one gulp.",
            "Squids included."
        };
        /// <summary>
        /// Appended to the base pool only when rotundWorldEnabled is true.
        /// </summary>
        private static string[] rotundSplashText = {
            "They see me feedin, they hatin.",
            "Rotund and round. How it ought to be.",
            "We always gain, and never lose (weight).",
            "Gourmand would be proud.",
        };
        /// <summary>
        /// Null until Initialize creates it; randomizeSplashText checks for null so it can be
        /// called earlier without effect.
        /// </summary>
        OpLabel header = null;

        public TodayWeFeastOptions()
        {
            scav_eat_food = config.Bind("scav_eat_food", true, new ConfigurableInfo("Sets whether Scavengers will eat what they pick up. (Default: On)"));
            scav_eat_gooieduck = config.Bind("scav_eat_gooieduck", false, new ConfigurableInfo("Sets whether Scavengers will eat Gooieducks they pick up. (Default: Off)"));
            scav_eat_jellyfish = config.Bind("scav_eat_jellyfish", false, new ConfigurableInfo("Sets whether Scavengers will eat Jellyfish they pick up. (Default: Off)"));
            scav_eat_glow_weed = config.Bind("scav_eat_glow_weed", false, new ConfigurableInfo("Sets whether Scavengers will eat Glow Weed they pick up. (Default: Off)"));
            scav_eat_lily_puck = config.Bind("scav_eat_lily_puck", false, new ConfigurableInfo("Sets whether Scavengers will eat LilyPucks they pick up. (Default: Off)"));
            scav_eat_mushroom = config.Bind("scav_eat_mushroom", false, new ConfigurableInfo("Sets whether Scavengers will get high on Mushrooms they pick up. (Default: Off)"));

            scav_nomad_food_value = config.Bind("scav_nomad_food_value", 3, new ConfigurableInfo("Sets how much nomad Scavengers value food. (Nomad Scavengers won't pick up food if this value is 0, Default: 3)", new ConfigAcceptableRange<int>(0, 10)));
            scav_toll_food_value = config.Bind("scav_toll_food_value", 3, new ConfigurableInfo("Sets how much toll Scavengers value food. (Toll Scavengers won't pick up food if this value is 0, Default: 3)", new ConfigAcceptableRange<int>(0, 10)));
            scav_trader_food_value = config.Bind("scav_trader_food_value", 3, new ConfigurableInfo("Sets how much trader Scavengers value food. (Trader Scavengers won't pick up food if this value is 0, Default: 3)", new ConfigAcceptableRange<int>(0, 10)));

            yeek_eat_food = config.Bind("yeek_eat_food", true, new ConfigurableInfo("Sets whether Yeek will eat (on-screen) what they pick up. (Default: On)"));
            jetfish_eat_food = config.Bind("jetfish_eat_food", true, new ConfigurableInfo("Sets whether Jetfish will eat (on-screen) what they pick up. (Default: On)"));
            cicada_eat_food = config.Bind("cicada_eat_food", true, new ConfigurableInfo("Sets whether SquidcCda will eat (on-screen) what they pick up. (Default: On)"));

            lizards_gulp_food = config.Bind("lizards_gulp_food", false, new ConfigurableInfo("Sets whether Lizards will swallow (player edible) foods with one bite. (Default: Off)"));

            eating_makes_rotund = config.Bind("eating_makes_rotund", true, new ConfigurableInfo("If RotundWorld is installed, eating (on-screen) makes creatures rotund. (Default: On)"));
        }

        /// <summary>
        /// Concat is lazy, so the rotund flag is read here but the lines are combined only when the
        /// result is enumerated. With the flag set, the pool holds 7 + 4 = 11 lines.
        /// </summary>
        public IEnumerable<string> possibleSplashTexts()
        {
            IEnumerable<string> temp = splashText.AsEnumerable();
            if (TodayWeFeastPlugin.rotundWorldEnabled)
            {
                temp = temp.Concat(rotundSplashText);
            }
            return temp;
        }

        public void randomizeSplashText()
        {
            // This local shadows the static field of the same name, so from here on splashText
            // means the combined pool.
            string[] splashText = possibleSplashTexts().ToArray();
            // The tick count is cast down to int for the seed. Next() never returns a negative
            // value, so the modulo below always gives an index from 0 to Length - 1. With 11
            // lines, Next() = 25 gives index 3.
            System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);
            if (header != null)
            {
                header.description = splashText[rnd.Next() % splashText.Length];
            }
        }

        /// <summary>
        /// A new header is created on each call, and only the header created here gets the unload
        /// handler that refreshes the splash text.
        /// </summary>
        public override void Initialize()
        {
            var opTab = new OpTab(this, "Options");
            this.Tabs = new OpTab[] { opTab };
            // The description starts empty and gets a splash line only after OnUnload fires.
            header = new OpLabel(new Vector2(200, 550), new Vector2(200, 40), "Today We Feast", bigText: true) { description = "" };
            header.OnUnload += delegate ()
            {
                randomizeSplashText();
            };
            // Kept in a variable so its OnChange handler can be attached before it is added to the
            // tab separately below.
            var lizard_gulp = new OpCheckBox(lizards_gulp_food, 500, 300)
            {
                description = lizards_gulp_food?.info?.description,
                colorEdge = Color.red
            };
            lizard_gulp.OnChange += delegate ()
            {
                // The UI value is compared as a string with the converted form of true, so only
                // switching the box on asks for confirmation. Switching it off passes silently.
                if(lizards_gulp_food?.BoundUIconfig?.value == ValueConverter.ConvertToString(true))
                {
                    // Yes writes true back and No writes false, so declining undoes the change the
                    // user just made.
                    ConfigConnector.CreateDialogBoxYesNo("This option is experimental and you may encounter bugs. Are you sure about this?\n", delegate ()
                    {
                        if (lizards_gulp_food != null) lizards_gulp_food.BoundUIconfig.value = ValueConverter.ConvertToString(true);
                    }, delegate ()
                    {
                        if (lizards_gulp_food != null) lizards_gulp_food.BoundUIconfig.value = ValueConverter.ConvertToString(false);
                    });
                }
            };
            // The left column places labels at x 0 and controls at x 200. The right column uses x
            // 300 and x 500. Rows step down by 50, from y 450 to y 50.
            opTab.AddItems(
                header,
                new OpLabel(new Vector2(200, 545), new Vector2(200, 15), "version " + TodayWeFeastPlugin.PLUGIN_VERSION, bigText: false) { },

                new OpLabel(0, 450, "Scavengers eat:") { },
                new OpCheckBox(scav_eat_food, 200, 450) { description = scav_eat_food?.info?.description,},

                new OpLabel(0, 400, "Scavengers eat Glow Weed:") { },
                new OpCheckBox(scav_eat_glow_weed, 200, 400) { description = scav_eat_glow_weed?.info?.description, },

                new OpLabel(0, 350, "Scavengers eat GooieDuck:") { },
                new OpCheckBox(scav_eat_gooieduck, 200, 350) { description = scav_eat_gooieduck?.info?.description, },

                new OpLabel(0, 300, "Scavengers eat JellyFish:") { },
                new OpCheckBox(scav_eat_jellyfish, 200, 300) { description = scav_eat_jellyfish?.info?.description, },

                new OpLabel(0, 250, "Scavengers eat LilyPuck: ") { },
                new OpCheckBox(scav_eat_lily_puck, 200, 250) { description = scav_eat_lily_puck?.info?.description, },

                new OpLabel(0, 200, "Scavengers eat Mushroom:") { },
                new OpCheckBox(scav_eat_mushroom, 200, 200) { description = scav_eat_mushroom?.info?.description, },

                new OpLabel(0, 150, "Nomad Scavengers food Value:") { },
                new OpTextBox(scav_nomad_food_value, new Vector2(200, 150), 100f) { description = scav_nomad_food_value?.info?.description, },

                new OpLabel(0, 100, "Trade Scavengers food Value:") { },
                new OpTextBox(scav_trader_food_value, new Vector2(200, 100), 100f) { description = scav_trader_food_value?.info?.description, },

                new OpLabel(0, 050, "Toll Scavengers food Value:") { },
                new OpTextBox(scav_toll_food_value, new Vector2(200, 50), 100f) { description = scav_toll_food_value?.info?.description, },

                new OpLabel(300, 450, "Jetfish eat: ") { },
                new OpCheckBox(jetfish_eat_food, 500, 450) { description = jetfish_eat_food?.info?.description, },

                new OpLabel(300, 400, "Yeek eat: ") { },
                new OpCheckBox(yeek_eat_food, 500, 400) { description = yeek_eat_food?.info?.description, },

                new OpLabel(300, 350, "Squidcada eat: ") { },
                new OpCheckBox(cicada_eat_food, 500, 350) { description = cicada_eat_food?.info?.description, },

                new OpLabel(300, 300, "Lizards gulp: ") { color = Color.red }
            );

            // Placed at (500, 300), beside the red "Lizards gulp" label added at (300, 300).
            opTab.AddItems(lizard_gulp);

            // The rotund row fills y 250 in the right column. Without RotundWorld that slot stays
            // empty and the setting keeps its stored value.
            if (TodayWeFeastPlugin.rotundWorldEnabled)
            {
                opTab.AddItems(
                    new OpLabel(300, 250, "Eating makes rotund: ") { },
                    new OpCheckBox(eating_makes_rotund, 500, 250)
                    {
                        description = eating_makes_rotund?.info?.description,
                    }
                );
            }
        }
    }
}
