/*
 * Tests of how the plug-in makes scavengers eat, choose and value food. HoldingInHand builds a
 * scavenger already gripping food, StartsEating advances it one tick and reads its animation id,
 * and the tests assert on grasps, bites, animation, hand graphics and AI scores. Options are
 * static and are set back to their defaults by the HostTest constructor before each test, so a
 * test can leave them changed. Rooms are created fresh for each scavenger unless one is passed in
 * to share with other creatures.
 */
using System;
using UnityEngine;
using Xunit;

namespace TodayWeFeast.Tests
{
    public class ScavengerTests : HostTest
    {
        /// <summary>
        /// Passing a room lets the scavenger share it with another creature, as the needle worm
        /// case needs; the food factory receives the scavenger's room.
        /// </summary>
        static Scavenger HoldingInHand(int hand, Func<Room, PhysicalObject> food, Room room = null)
        {
            var scav = new Scavenger(room ?? new Room());
            scav.Grab(food(scav.room), hand);
            return scav;
        }

        static bool StartsEating(Scavenger scav)
        {
            Host.Tick(scav, 1);
            // The null-conditional makes this false when the scavenger has no animation at all.
            return scav.animation?.id.value == "EatFood";
        }

        [Fact]
        public void IdleScavengerEatsWhatItHolds()
        {
            Scavenger scav = HoldingInHand(1, room => new DangleFruit(room));
            var fruit = (DangleFruit)scav.grasps[1].grabbed;
            var hands = ((ScavengerGraphics)scav.graphicsModule).hands;
            scav.bodyChunks[2].pos = new Vector2(5f, 7f);

            // After one tick the fruit must move from hand 1 to grasp 0, the first bite is taken,
            // and hand 0 is placed at bodyChunks[2]'s position (5, 7) in Dangle mode.
            Host.Tick(scav, 1);
            Assert.Same(fruit, scav.grasps[0].grabbed);
            Assert.Null(scav.grasps[1]);
            Assert.Equal("EatFood", scav.animation.id.value);
            Assert.Equal(2, fruit.bites);
            Assert.Equal((5f, 7f, Limb.Mode.Dangle), (hands[0].pos.x, hands[0].pos.y, hands[0].mode));

            // Bites come 40 ticks apart: still 2 at tick 40, 1 at tick 41, and the fruit is
            // deleted and grasp 0 emptied by tick 81.
            Host.Tick(scav, 39);
            Assert.Equal(2, fruit.bites);
            Host.Tick(scav, 1);
            Assert.Equal(1, fruit.bites);
            Host.Tick(scav, 40);
            Assert.True(fruit.slatedForDeletion);
            Assert.Null(scav.grasps[0]);

            TodayWeFeastOptions.scav_eat_food.Value = false;
            scav = HoldingInHand(0, room => new DangleFruit(room));
            // With eating off the scavenger rummages instead and the fruit keeps all 3 bites after
            // 100 ticks.
            Host.Tick(scav, 100);
            Assert.IsType<Scavenger.RummageAnimation>(scav.animation);
            Assert.Equal(3, ((DangleFruit)scav.grasps[0].grabbed).bites);
        }

        [Fact]
        public void FoodRulesDecideWhatScavengersEat()
        {
            // Each food is refused while its option is at its default and eaten once the option is
            // set to true; the option's key is the assertion message, so a failure names the
            // option.
            var gated = new (Configurable<bool> option, Func<Room, PhysicalObject> food)[]
            {
                (TodayWeFeastOptions.scav_eat_gooieduck, room => new MoreSlugcats.GooieDuck(room)),
                (TodayWeFeastOptions.scav_eat_jellyfish, room => new JellyFish(room)),
                (TodayWeFeastOptions.scav_eat_glow_weed, room => new MoreSlugcats.GlowWeed(room)),
                (TodayWeFeastOptions.scav_eat_lily_puck, room => new MoreSlugcats.LillyPuck(room)),
                (TodayWeFeastOptions.scav_eat_mushroom, room => new Mushroom(room)),
            };
            foreach (var (option, food) in gated)
            {
                Assert.False(StartsEating(HoldingInHand(0, food)), option.key);
                option.Value = true;
                Assert.True(StartsEating(HoldingInHand(0, food)), option.key);
            }

            Scavenger kind = HoldingInHand(0, room => new Centipede(room, small: true));
            // A sympathy of 0.95 makes this scavenger refuse a small centipede, while one with the
            // default personality eats it and a large centipede is refused by both.
            kind.abstractCreature.personality.sympathy = 0.95f;
            Assert.False(StartsEating(kind));
            Assert.True(StartsEating(HoldingInHand(0, room => new Centipede(room, small: true))));
            Assert.False(StartsEating(HoldingInHand(0, room => new Centipede(room, small: false))));

            var nest = new Room();
            var mother = new Creature(nest, CreatureTemplate.Type.BigNeedleWorm);
            // A small needle worm is refused while a living BigNeedleWorm shares the room and
            // eaten once that creature is dead; both scavengers are put in the nest room for this.
            Assert.False(StartsEating(HoldingInHand(0, room => new SmallNeedleWorm(room), nest)));
            mother.dead = true;
            Assert.True(StartsEating(HoldingInHand(0, room => new SmallNeedleWorm(room), nest)));
        }

        [Fact]
        public void FoodIsValuedBySquad()
        {
            TodayWeFeastOptions.scav_trader_food_value.Value = 4;
            TodayWeFeastOptions.scav_toll_food_value.Value = 0;
            TodayWeFeastOptions.scav_nomad_food_value.Value = 5;
            var scav = new Scavenger(new Room());
            var fruit = new DangleFruit(scav.room);
            // A null mission clears the squad, which scores food at the nomad value; any other
            // mission gets a new squad of that type.
            int Score(ScavengerAbstractAI.ScavengerSquad.MissionID mission, bool weaponFiltered = false)
            {
                ((ScavengerAbstractAI)scav.abstractCreature.abstractAI).squad = mission == null ? null : new ScavengerAbstractAI.ScavengerSquad { missionType = mission };
                return scav.AI.CollectScore(fruit, weaponFiltered);
            }

            Assert.Equal(4, Score(ScavengerAbstractAI.ScavengerSquad.MissionID.Trade));
            // With the toll value set to 0 a guard squad still scores the fruit as 1; setting it
            // to 2 then gives 2.
            Assert.Equal(1, Score(ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost));
            TodayWeFeastOptions.scav_toll_food_value.Value = 2;
            Assert.Equal(2, Score(ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost));
            Assert.Equal(5, Score(null));

            scav.AI.NeedAWeapon = true;
            // Once the scavenger needs a weapon, a weapon-filtered score of the fruit drops to 0,
            // the unfiltered one stays at the nomad value 5, and a mushroom scores 1.
            Assert.Equal(0, Score(null, weaponFiltered: true));
            Assert.Equal(5, Score(null));
            Assert.Equal(1, scav.AI.CollectScore(new Mushroom(scav.room), false));
        }

        [Fact]
        public void MushroomMakesScavengerHigh()
        {
            TodayWeFeastOptions.scav_eat_mushroom.Value = true;
            Scavenger scav = HoldingInHand(0, room => new Mushroom(room));
            Host.Tick(scav, 1);
            Assert.Null(scav.grasps[0]);
            // Eating the mushroom takes one tick, empties grasp 0 and starts high_time at 400.
            Assert.Equal(400, scav.getEatingVariables().high_time);

            scav.bodyChunks[0].vel = Vector2.zero;
            Host.Tick(scav, 1);
            Assert.Equal(399, scav.getEatingVariables().high_time);
            // While high and alive, each tick lowers high_time by 1, sets scared to 1 and
            // agitation to 2, and pushes the body so its velocity is no longer zero.
            Assert.Equal((1f, 2f), (scav.AI.scared, scav.AI.agitation));
            Assert.NotEqual(Vector2.zero, scav.bodyChunks[0].vel);

            scav.dead = true;
            scav.bodyChunks[0].vel = Vector2.zero;
            // A dead scavenger's timer still counts down (399 to 398) but its body is no longer
            // pushed.
            Host.Tick(scav, 1);
            Assert.Equal(398, scav.getEatingVariables().high_time);
            Assert.Equal(Vector2.zero, scav.bodyChunks[0].vel);
        }
    }
}
