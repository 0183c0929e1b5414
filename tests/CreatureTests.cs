/*
 * Tests of how the plug-in makes cicadas, jetfish, yeeks and lizards deal with food they hold or
 * bite. Each test builds a creature in a new Room, hands it a fruit or prey, advances it with
 * Host.Tick and asserts on bites left, deletion, grasps and AI state. The settings on
 * TodayWeFeastOptions are static, so a test may flip one freely: the HostTest constructor binds
 * them all again at their defaults before the next test. Tests that turn bellyplus off restore it
 * in a finally block, because the active mod list is shared by every test.
 */
using Xunit;

namespace TodayWeFeast.Tests
{
    public class CreatureTests : HostTest
    {
        /// <summary>
        /// The fruit is made in the creature's own room and put in grasp 0, which EatsUntilGone
        /// later checks is emptied.
        /// </summary>
        static DangleFruit GiveFruit(Creature creature)
        {
            var fruit = new DangleFruit(creature.room);
            creature.Grab(fruit, 0);
            return fruit;
        }

        /// <summary>A new creature given a fruit bites it at once, again 40 ticks on, then swallows it.</summary>
        static void EatsUntilGone(Creature creature, System.Action whileEating = null)
        {
            // A DangleFruit starts at 3 bites, as the disabled case below shows, so the trace is 2
            // after tick 1, 1 by tick 80 and deleted on tick 81.
            DangleFruit fruit = GiveFruit(creature);
            Host.Tick(creature, 1);
            Assert.Equal(2, fruit.bites);
            // Runs while the creature is mid-meal, so callers can check its state between bites.
            whileEating?.Invoke();
            Host.Tick(creature, 79);
            Assert.Equal(1, fruit.bites);
            Host.Tick(creature, 1);
            Assert.True(fruit.slatedForDeletion);
            Assert.Null(creature.grasps[0]);
        }

        [Fact]
        public void CicadaStaysIdleAndEats()
        {
            var cicada = new Cicada(new Room());
            // The cicada must stay Idle for the whole meal rather than switching to another
            // behaviour.
            EatsUntilGone(cicada, () => Assert.Same(CicadaAI.Behavior.Idle, cicada.AI.behavior));

            // With eating off, the cicada carries the fruit as prey for 100 ticks and never bites
            // it, so it keeps all 3 bites.
            TodayWeFeastOptions.cicada_eat_food.Value = false;
            cicada = new Cicada(new Room());
            DangleFruit fruit = GiveFruit(cicada);
            Host.Tick(cicada, 100);
            Assert.Same(CicadaAI.Behavior.ReturnPrey, cicada.AI.behavior);
            Assert.Equal(3, fruit.bites);
        }

        [Fact]
        public void JetfishEatsWhatItCarries() => EatsUntilGone(new JetFish(new Room()));

        [Fact]
        public void YeekEatsWhatItCarries() => EatsUntilGone(new MoreSlugcats.Yeek(new Room()));

        [Fact]
        public void LizardGulpsFoodWhole()
        {
            TodayWeFeastOptions.lizards_gulp_food.Value = true;
            var lizard = new Lizard(new Room());
            var giver = new Scavenger(lizard.room);
            var fruit = new DangleFruit(lizard.room);
            // Records the fruit as an item the scavenger owns and left on the ground for this
            // lizard, so gulping it should make the giver the lizard's friend.
            lizard.room.socialEventRecognizer.ownedItemsOnGround.Add(new SocialEventRecognizer.OwnedItemOnGround(fruit, giver, lizard));
            // The jump animation and bubble values are set only so the test can check that the
            // gulp resets them to Standard, 0 and 0.
            lizard.EnterAnimation(new Lizard.Animation("Jump"), true);
            lizard.bubble = 3;
            lizard.bubbleIntensity = 0.5f;
            lizard.Bite(fruit.bodyChunks[0]);
            Assert.True(fruit.slatedForDeletion);
            Assert.Null(lizard.grasps[0]);
            Assert.Same(giver, lizard.AI.friend);
            Assert.Equal((Lizard.Animation.Standard, 0, 0f), (lizard.animation, lizard.bubble, lizard.bubbleIntensity));

            // A small centipede registered in both the tracker and the prey tracker must be
            // swallowed whole and removed from both lists.
            var prey = new Centipede(lizard.room, small: true);
            lizard.AI.tracker.creatures.Add(prey.abstractCreature);
            lizard.AI.preyTracker.prey.Add(prey.abstractCreature);
            lizard.Bite(prey.bodyChunks[0]);
            Assert.True(prey.slatedForDeletion);
            Assert.Empty(lizard.AI.tracker.creatures);
            Assert.Empty(lizard.AI.preyTracker.prey);

            TodayWeFeastOptions.lizards_gulp_food.Value = false;
            fruit = new DangleFruit(lizard.room);
            // With gulping off the bite is an ordinary grab: the fruit ends up in grasp 0 and is
            // not deleted.
            lizard.Bite(fruit.bodyChunks[0]);
            Assert.Same(fruit, lizard.grasps[0].grabbed);
            Assert.False(fruit.slatedForDeletion);
        }

        [Fact]
        public void EatingMakesRotundWithBellyplus()
        {
            var fish = new JetFish(new Room());
            EatsUntilGone(fish);
            // Eating one whole fruit with the default settings adds exactly 1 food point to the
            // belly.
            Assert.Equal(1, RotundWorld.patch_MiscCreatures.Belly(fish));

            TodayWeFeastOptions.eating_makes_rotund.Value = false;
            fish = new JetFish(new Room());
            EatsUntilGone(fish);
            Assert.Equal(0, RotundWorld.patch_MiscCreatures.Belly(fish));

            TodayWeFeastOptions.eating_makes_rotund.Value = true;
            try
            {
                // Without bellyplus in the mod list the belly must stay at 0 even though
                // eating_makes_rotund is on.
                Host.ModsInit(bellyplus: false);
                fish = new JetFish(new Room());
                EatsUntilGone(fish);
                Assert.Equal(0, RotundWorld.patch_MiscCreatures.Belly(fish));
            }
            finally
            {
                // Puts bellyplus back even when an assertion fails, so later tests still see it
                // active.
                Host.ModsInit(bellyplus: true);
            }
        }
    }
}
