/*
 * Tests of the plug-in's start-up and its Remix options page. One test reads the console output
 * the Host static constructor captured while enabling the plug-in and checks the options page is
 * registered once. The others build a page with Initialize, find controls by the setting they are
 * bound to, and drive them through the stub dialog or Unload. Tests that remove bellyplus restore
 * it in finally, since page contents and splash lines depend on the active mod list.
 */
using System.Linq;
using Menu.Remix;
using Menu.Remix.MixedUI;
using Xunit;

namespace TodayWeFeast.Tests
{
    public class StartAndOptionsTests : HostTest
    {
        [Fact]
        public void StartHooksAndRegistersOptionsOnce()
        {
            Assert.Contains("Rotund world enabled!!!!", Host.EnableLog);
            Assert.DoesNotContain("[Error", Host.EnableLog);
            Assert.True(TodayWeFeastPlugin.rotundWorldEnabled);
            OptionInterface page = MachineConnector.GetRegisteredOI(TodayWeFeastPlugin.PLUGIN_GUID);
            Assert.IsType<TodayWeFeastOptions>(page);
            // A second OnModsInit must leave the very same registered page in place rather than
            // registering a new one.
            new RainWorld().OnModsInit();
            Assert.Same(page, MachineConnector.GetRegisteredOI(TodayWeFeastPlugin.PLUGIN_GUID));
        }

        static OpTab OpenPage()
        {
            var page = new TodayWeFeastOptions();
            page.Initialize();
            // Assert.Single makes the test fail unless Initialize builds exactly one tab.
            return Assert.Single(page.Tabs);
        }

        /// <summary>
        /// Gives null when no control on the tab is bound to the setting, and throws when more than
        /// one is.
        /// </summary>
        static UIconfig BoundTo(OpTab tab, ConfigurableBase setting) => tab.items.OfType<UIconfig>().SingleOrDefault(item => item.cfgEntry == setting);

        [Fact]
        public void InitializeBuildsTheTab()
        {
            OpTab tab = OpenPage();
            // The whole tab must hold 16 labels and 11 checkboxes, with the three food values
            // edited in text boxes.
            Assert.Equal(16, tab.items.OfType<OpLabel>().Count());
            Assert.Equal(11, tab.items.OfType<OpCheckBox>().Count());
            Assert.All(new[] { TodayWeFeastOptions.scav_nomad_food_value, TodayWeFeastOptions.scav_trader_food_value, TodayWeFeastOptions.scav_toll_food_value },
                value => Assert.IsType<OpTextBox>(BoundTo(tab, value)));
            Assert.IsType<OpCheckBox>(BoundTo(tab, TodayWeFeastOptions.eating_makes_rotund));

            try
            {
                Host.ModsInit(bellyplus: false);
                // Without bellyplus the page must offer no control for eating_makes_rotund.
                Assert.Null(BoundTo(OpenPage(), TodayWeFeastOptions.eating_makes_rotund));
            }
            finally
            {
                Host.ModsInit(bellyplus: true);
            }
        }

        [Fact]
        public void LizardGulpAsksForConfirmation()
        {
            UIconfig gulp = BoundTo(OpenPage(), TodayWeFeastOptions.lizards_gulp_food);
            // Turning gulping on opens a yes/no dialog; answering yes keeps the value true.
            gulp.value = ValueConverter.ConvertToString(true);
            Assert.NotNull(ConfigConnector.dialogText);
            ConfigConnector.AnswerDialog(true);
            Assert.Equal(ValueConverter.ConvertToString(true), gulp.value);

            // Turning it off must open no dialog, while a no answer to a later switch on sets the
            // value back to false.
            gulp.value = ValueConverter.ConvertToString(false);
            Assert.Null(ConfigConnector.dialogText);

            gulp.value = ValueConverter.ConvertToString(true);
            ConfigConnector.AnswerDialog(false);
            Assert.Equal(ValueConverter.ConvertToString(false), gulp.value);
        }

        [Fact]
        public void UnloadingHeaderPicksSplashLine()
        {
            var page = new TodayWeFeastOptions();
            page.Initialize();
            // The header is taken to be the first item of the first tab.
            var header = (OpLabel)page.Tabs[0].items[0];
            // Unloading the header must set its description to one of the page's splash lines.
            header.Unload();
            Assert.Contains(header.description, page.possibleSplashTexts());
            Assert.Contains("Gourmand would be proud.", page.possibleSplashTexts());
            try
            {
                Host.ModsInit(bellyplus: false);
                // The splash list is worked out again on each call, so the line that depends on
                // bellyplus disappears as soon as that mod is inactive.
                Assert.DoesNotContain("Gourmand would be proud.", page.possibleSplashTexts());
            }
            finally
            {
                Host.ModsInit(bellyplus: true);
            }
        }
    }
}
