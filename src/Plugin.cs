/*
 * Makes non-player creatures eat edible items they carry, using hooks on creature behaviour
 * through BepInEx and MonoMod. OnEnable registers every hook group, and each group keeps the
 * plugin for logging. Cicadas, jetfish and yeeks nibble what they hold through TrytakeBite.
 * Lizards swallow it whole after a bite. Scavengers rate food as loot and play a custom eating
 * animation instead of rummaging. Bites, swallows and mushroom effects share per-creature state in
 * a weak table inside TWFExtensions, and a swallow can also feed the creature through RotundWorld
 * when that mod is active and the option allows.
 */
using BepInEx;
using BepInEx.Logging;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using static TodayWeFeast.TWFExtensions;
using Random = UnityEngine.Random;

namespace TodayWeFeast
{
    [BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
    public class TodayWeFeastPlugin : BaseUnityPlugin
    {
        public const string PLUGIN_GUID = "brarilio.todaywefeast";
        public const string PLUGIN_NAME = "Today We Feast";
        public const string PLUGIN_VERSION = "0.1.4";
        TodayWeFeastOptions config;
        protected static bool _rotundworldenabled;
        public static bool rotundWorldEnabled => _rotundworldenabled;

        public void OnEnable()
        {
            // The shared extension hook runs first, so its logger and plugin fields are set before
            // any creature hook can call TrytakeBite or TrySwallow.
            TWFExtensions.hook(this, Logger);
            JetFishHooks.hook(this);
            LizardHooks.hook(this);
            CicadaHooks.hook(this);
            ScavengerHooks.hook(this);
            On.RainWorld.OnModsInit += (orig, self) =>
            {
                orig(self);
                try
                {
                    // Yeek exists only with MoreSlugcats, so its hook is added, once, only when MSC
                    // is active. MSC is set only once the game has loaded its mods, not yet in OnEnable.
                    if (ModManager.MSC && YeekHooks.plugin == null) YeekHooks.hook(this);
                    // True when any active mod has this id; TrySwallow then calls into RotundWorld
                    // on each swallow.
                    _rotundworldenabled = ModManager.ActiveMods.FindAll(x => x.id == "sampleauthor.bellyplus").Any();
                    if (_rotundworldenabled) Logger.LogInfo("Rotund world enabled!!!!");
                    // The options object is created on the first call and reused afterwards, so
                    // repeated mod initialisation registers the same instance.
                    MachineConnector.SetRegisteredOI(PLUGIN_GUID, config ?? (config = new TodayWeFeastOptions()));
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            };

        }

        static class CicadaHooks
        {
            public static TodayWeFeastPlugin plugin;
            public static void hook(TodayWeFeastPlugin plugin)
            {
                CicadaHooks.plugin = plugin;
                On.Cicada.Act += On_Cicada_Act;
                IL.CicadaAI.Update += IL_CicadaAI_Update;
            }

            /// <summary>
            /// Runs after the cicada's own Act, and only while its AI is Idle, which the IL hook
            /// below keeps it in while it holds food. Each Act call advances the bite timer in
            /// TrytakeBite.
            /// </summary>
            private static void On_Cicada_Act(On.Cicada.orig_Act orig, Cicada self)
            {
                orig(self);
                if (self.AI?.behavior == CicadaAI.Behavior.Idle)
                {
                    if (TodayWeFeastOptions.cicada_eat_food?.Value ?? true)
                        if (self.grasps[0]?.grabbed is IPlayerEdible)
                            self.grasps[0].TrytakeBite();
                }
            }

            private static void IL_CicadaAI_Update(ILContext il)
            {
                try
                {
                    ILCursor c = new ILCursor(il);
                    // Finds the assignment "behavior = ReturnPrey" so a check can be placed in
                    // front of it.
                    if (c.TryGotoNext(MoveType.Before, x => x.MatchLdarg(0),
                        x => x.MatchLdsfld<CicadaAI.Behavior>("ReturnPrey"),
                        x => x.MatchStfld<CicadaAI>("behavior")
                        ))
                    {
                        // Emitted code goes before the matched ldarg.0, and the cursor stays ahead
                        // of the original instructions, so the GotoNext below still finds the same
                        // stfld.
                        c.Emit(OpCodes.Ldarg_0);
                        // Returns true when the cicada holds something edible and eating is
                        // enabled, after forcing Idle. It returns false for a null AI or a
                        // disabled option, which lets the original assignment run.
                        c.EmitDelegate<Func<CicadaAI, bool>>((ai) =>
                        {
                            if (ai is null) return false;
                            if (TodayWeFeastOptions.cicada_eat_food?.Value ?? true)
                                if (ai.cicada.grasps[0].grabbed is IPlayerEdible)
                                {
                                    ai.behavior = CicadaAI.Behavior.Idle;
                                    return true;
                                }
                            return false;
                        });
                        ILLabel l = c.DefineLabel();
                        // A true result jumps past the ReturnPrey assignment to the label placed
                        // right after its stfld, so the Idle set in the delegate stands.
                        c.Emit(OpCodes.Brtrue, l);
                        c.GotoNext(MoveType.After, x => x.MatchStfld<CicadaAI>("behavior"));
                        c.MarkLabel(l);

                    }
                    else
                    {
                        plugin?.Logger?.LogError("We failed hook Cicadas.");
                    }
                }
                catch(Exception e)
                {
                    plugin?.Logger.LogError(e);
                }
            }
        }
        static class JetFishHooks
        {
            public static TodayWeFeastPlugin plugin;
            public static void hook(TodayWeFeastPlugin plugin)
            {
                JetFishHooks.plugin = plugin;
                IL.JetFishAI.Update += IL_JetFishAI_Update;
                On.JetFish.CarryObject += On_JetFish_CarryObject;
            }

            private static void IL_JetFishAI_Update(ILContext il)
            {
                
            }

            /// <summary>
            /// Runs after the jetfish carries its object each call. A held edible is bitten once
            /// the shared bite timer runs out, and when the option is unset the default is to eat.
            /// </summary>
            private static void On_JetFish_CarryObject(On.JetFish.orig_CarryObject orig, JetFish self, bool eu)
            {
                orig(self, eu);
                if (TodayWeFeastOptions.jetfish_eat_food?.Value ?? true)
                    if (self.grasps[0]?.grabbed is IPlayerEdible)
                        self.grasps[0].TrytakeBite();
            }
        }
        static class LizardHooks
        {
            public static TodayWeFeastPlugin plugin;
            public static void hook(TodayWeFeastPlugin plugin)
            {
                LizardHooks.plugin = plugin;
                On.Lizard.Bite += On_Lizard_Bite;
            }

            /// <summary>
            /// Runs after the lizard's original Bite. If the first grasp now holds an edible, the
            /// lizard swallows it at once instead of taking timed bites.
            /// </summary>
            private static void On_Lizard_Bite(On.Lizard.orig_Bite orig, Lizard self, BodyChunk chunk)
            {
                orig(self, chunk);
                if (self.grasps.Length > 0)
                    if (TodayWeFeastOptions.lizards_gulp_food?.Value ?? true)
                        if (self.grasps[0]?.grabbed is IPlayerEdible)
                        {
                            PhysicalObject item = self.grasps[0].grabbed;
                            SocialEventRecognizer.OwnedItemOnGround owneditem =
                                self.room.socialEventRecognizer.ownedItemsOnGround.FirstOrDefault(owneditem => owneditem.item == chunk.owner && owneditem.offeredTo == self);
                            if (owneditem != null)
                            {
                                self.AI.GiftRecieved(owneditem);
                            }
                            if (item is Creature creature)
                            {
                                // A swallowed creature is removed from both trackers, so the AI
                                // stops following or hunting an object that TrySwallow destroys.
                                self.AI.tracker.ForgetCreature(creature.abstractCreature);
                                self.AI.preyTracker.ForgetPrey(creature.abstractCreature);
                            }
                            // Animation and threat display are reset before the swallow so the
                            // lizard is not left mid-attack.
                            self.EnterAnimation(Lizard.Animation.Standard, true);
                            self.bubble = 0;
                            self.bubbleIntensity = 0f;
                            self.grasps[0].TrySwallow();
                        }
            }
        }

        static class ScavengerHooks
        {
            /// <summary>
            /// Created once when ScavengerHooks is first used. Scavenger_Act compares the current
            /// animation's id with it to tell an eating animation apart.
            /// </summary>
            public static readonly Scavenger.ScavengerAnimation.ID EatFoodAnimID = new Scavenger.ScavengerAnimation.ID("EatFood", register: true);
            public static TodayWeFeastPlugin plugin = null;
            public static void hook(TodayWeFeastPlugin plugin)
            { 
                ScavengerHooks.plugin = plugin;
                // After the original AI update, a scavenger whose mushroom effect is still running
                // has scared and agitation set every tick, which replaces whatever the original
                // update chose.
                On.ScavengerAI.Update += (orig, self) =>
                {
                    orig(self);
                    if (self.scavenger != null)
                    {
                        if (self.scavenger.getEatingVariables().IsHigh)
                        {
                            self.scared = 1;
                            self.agitation = 2;
                        }
                    }
                };
                On.Scavenger.Update += (orig, self, eu) =>
                {
                    orig(self, eu);
                    // While the effect lasts and the scavenger is alive, every body chunk gets
                    // RNV() added to its velocity on each update.
                    if (self.getEatingVariables().IsHigh)
                        if (!self.dead)
                        {
                            for (int i = 0; i < self.bodyChunks.Length; i++)
                            {
                                self.bodyChunks[i].vel += RWCustom.Custom.RNV() * 1f;
                            }
                        }
                    
                };
                On.ScavengerAI.CollectScore_PhysicalObject_bool += ScavengerAI_CollectScore_PhysicalObject_bool;
                On.Scavenger.Act += Scavenger_Act;
                IL.ScavengerAI.IdleBehavior += IL_ScavengerAI_IdleBehavior;
            }
            #region Scav as food eater
            /// <summary>
            /// While the eating animation runs, each Act advances the bite timer. TrytakeBite
            /// returns false for a null grasp, so an empty first slot does nothing.
            /// </summary>
            private static void Scavenger_Act(On.Scavenger.orig_Act orig, Scavenger self)
            {
                orig(self);
                if (self.animation?.id == EatFoodAnimID) 
                {
                    PhysicalObject food = (self.animation as EatFoodAnimation)?.food;
                    if (food is not null)
                    {
                        Creature.Grasp grasp = self.grasps[0];
                        if (TodayWeFeastOptions.scav_eat_food?.Value ?? true)
                            if (grasp.TrytakeBite())
                            {
                                if (self.graphicsModule is ScavengerGraphics graphics)
                                {
                                    // When a bite is taken, the first hand is placed at body chunk
                                    // 2 and set to Dangle.
                                    graphics.hands[0].pos = self.bodyChunks[2].pos;
                                    graphics.hands[0].mode = Limb.Mode.Dangle;
                                }
                            }
                    }
                }
            }

            private static void IL_ScavengerAI_IdleBehavior(ILContext il)
            {
                try
                {
                    ILCursor c = new ILCursor(il);
                    // Matches "scavenger.animation = new RummageAnimation(...)", six instructions
                    // long. MoveType.After leaves the cursor just past the stfld.
                    if (c.TryGotoNext(MoveType.After,
                                        x => x.MatchLdarg(0),
                                        x => x.MatchLdfld<ScavengerAI>("scavenger"),
                                        x => x.MatchLdarg(0),
                                        x => x.MatchLdfld<ScavengerAI>("scavenger"),
                                        x => x.MatchNewobj<Scavenger.RummageAnimation>(),
                                        x => x.MatchStfld<Scavenger>("animation")))
                    {
                        // The label marks the instruction after the assignment. Stepping back six
                        // instructions puts the cursor before the first ldarg.0, so the check is
                        // emitted ahead of the whole assignment.
                        ILLabel lbl = c.MarkLabel();
                        c.Index -= 6;

                        c.Emit(OpCodes.Ldarg_0);
                        // Scans the grasps in order, and the first one whose item the scavenger
                        // wants is switched into slot 0 to start EatFoodAnimation. It returns
                        // false then, or true when nothing qualifies or a NullReferenceException
                        // is caught.
                        c.EmitDelegate<Func<ScavengerAI, bool>>((ai) =>
                        {
                            bool ret = true;
                            try
                            {
                                if (ai != null)
                                    if (ai?.scavenger != null)
                                    {
                                        foreach (Creature.Grasp grasp in ai.scavenger.grasps)
                                        {
                                            if (grasp != null)
                                                if (grasp.grabbed != null)
                                                    if (TodayWeFeastOptions.scav_eat_food?.Value ?? true)
                                                        if (ScavengerWanttoEat(grasp.grabbed as IPlayerEdible, ai))
                                                        {
                                                            ai.scavenger.SwitchGrasps(0, ai.scavenger.grasps.IndexOf(grasp));
                                                            ai.scavenger.animation = new EatFoodAnimation(ai.scavenger, grasp.grabbed);
                                                            ret = false;
                                                            break;
                                                        }
                                        }

                                    }
                            }
                            catch (NullReferenceException e)
                            {
                                plugin?.Logger.LogError(e);
                            }
                            return ret;

                        });
                        // A false result jumps over the rummage assignment, so the eating
                        // animation set in the delegate is not overwritten.
                        c.Emit(OpCodes.Brfalse, lbl);
                    }
                    else
                    {
                        plugin?.Logger.LogError("Failed to make IL hook IL_ScavengerAI_IdleBehavior");
                    }
                }
                catch (Exception e)
                {
                    plugin?.Logger.LogError(e);
                }
            }

            /// <summary>
            /// Gives wanted food a loot score of food points times a value chosen by the squad
            /// mission. It keeps the original score when that is higher, and also when the object
            /// is not edible, a needed weapon is being filtered for, or ScavengerWanttoEat refuses.
            /// </summary>
            private static int ScavengerAI_CollectScore_PhysicalObject_bool(On.ScavengerAI.orig_CollectScore_PhysicalObject_bool orig, ScavengerAI self, PhysicalObject obj, bool weaponFiltered)
            {
                IPlayerEdible playerEdible = obj as IPlayerEdible;
                int score = 0;
                int origscore = orig(self, obj, weaponFiltered);
                if (playerEdible == null)
                    return origscore;
                if (weaponFiltered && self.NeedAWeapon)
                    return origscore;
                if (!ScavengerWanttoEat(playerEdible, self))
                    return origscore;

                score += playerEdible.FoodPoints;

                // Guard-outpost (toll) squads use the toll value and trade squads the trader value.
                // Any other mission, including None when there is no squad, falls back to the nomad value.
                Dictionary<ScavengerAbstractAI.ScavengerSquad.MissionID, int> routinetable
                 = new Dictionary<ScavengerAbstractAI.ScavengerSquad.MissionID, int>
                    {
                        { ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost, TodayWeFeastOptions.scav_toll_food_value?.Value ?? 3 },
                        { ScavengerAbstractAI.ScavengerSquad.MissionID.Trade, TodayWeFeastOptions.scav_trader_food_value?.Value ?? 3 },
                    };
                // A scavenger with no abstract AI or no squad is treated as mission None, which
                // the table does not contain.
                var routine = (self.scavenger?.abstractCreature?.abstractAI as ScavengerAbstractAI)?.squad?.missionType ?? ScavengerAbstractAI.ScavengerSquad.MissionID.None;
                int nummy = 3;
                // Example: a 2-point item held by a trade squad with trader value 5 scores 10, and
                // a nomad with the default 3 scores 6. Either way the result is Math.Max of this
                // and the original score.
                if (!routinetable.TryGetValue(routine, out nummy))
                {
                    nummy = TodayWeFeastOptions.scav_nomad_food_value?.Value ?? 3;
                }
                score *= nummy;

                return Math.Max(origscore, score);
            }

            /// <summary>
            /// Decides whether a scavenger will eat an item. GooieDuck, GlowWeed, LillyPuck,
            /// JellyFish and Mushroom are refused unless their options are on, since each defaults
            /// to false.
            /// </summary>
            private static bool ScavengerWanttoEat(IPlayerEdible playerEdible, ScavengerAI scav)
            {
                if (!(playerEdible != null && scav != null) || scav?.scavenger == null) return false;
                if (!(TodayWeFeastOptions.scav_eat_gooieduck?.Value ?? false))
                    if (playerEdible is MoreSlugcats.GooieDuck) return false;
                if (!(TodayWeFeastOptions.scav_eat_glow_weed?.Value ?? false))
                    if (playerEdible is MoreSlugcats.GlowWeed) return false;
                if (!(TodayWeFeastOptions.scav_eat_lily_puck?.Value ?? false))
                    if (playerEdible is MoreSlugcats.LillyPuck) return false;
                if (!(TodayWeFeastOptions.scav_eat_jellyfish?.Value ?? false))
                    if (playerEdible is JellyFish) return false;
                if (!(TodayWeFeastOptions.scav_eat_mushroom?.Value ?? false))
                    if (playerEdible is Mushroom) return false;
                // Scavengers with sympathy above 0.9 refuse any creature as food, and centipedes
                // are accepted only when Small.
                if (playerEdible is Creature && scav.creature.personality.sympathy > 0.9) return false;
                if (playerEdible is Centipede c)
                {
                    if (!c.Small)
                        return false;
                }
                if (playerEdible is SmallNeedleWorm needle)
                {
                    // A small needle worm is refused while any living creature in the room is a
                    // BigNeedleWorm or descends from one. Unrealized creatures count as dead and
                    // are skipped.
                    foreach (var creature in scav.creature.Room.creatures)
                    {
                        if (!(creature.realizedCreature?.dead ?? true))
                            if (creature.creatureTemplate.type != CreatureTemplate.Type.SmallNeedleWorm)
                                if (creature.creatureTemplate.type == CreatureTemplate.Type.BigNeedleWorm || creature.creatureTemplate.TopAncestor().type == CreatureTemplate.Type.BigNeedleWorm)
                                {
                                    return false;
                                }
                    }
                }
                {
                    // When no rule refuses, the item's own Edible flag decides.
                    return playerEdible.Edible;
                }
            }
            #region Scavenger Eats Food
            /// <summary>
            /// Attentive animation that keeps a scavenger eating the item in its first grasp.
            /// ScavengerAI_IdleBehavior starts it, and Scavenger_Act takes the bites while it runs.
            /// </summary>
            public class EatFoodAnimation : Scavenger.AttentiveAnimation
            {
                public PhysicalObject food;
                /// <summary>
                /// Ends the animation once the food leaves the first grasp, rummaging becomes
                /// impossible, or the scavenger stops wanting the item. Any exception also ends it,
                /// after logging.
                /// </summary>
                public override bool Continue
                {
                    get
                    {
                        try
                        {
                            if (!base.Continue) return false;
                            if (scavenger.grasps[0] != null && scavenger.grasps[0].grabbed == food)
                            {
                                return EatFoodPossible(scavenger)
                                    && ScavengerWanttoEat(food as IPlayerEdible, scavenger.AI)
                                    && scavenger.grasps[0].grabbed == food;
                            }
                            return false;
                        }
                        catch(Exception e)
                        {
                            plugin?.Logger.LogError(e);
                            return false;
                        }
                    }
                }
                public override bool Active
                {
                    get
                    {
                        return base.Active;
                    }
                }
                public override void Update()
                {
                    base.Update();
                    if (scavenger.grasps[0] != null)
                    {
                        // Attention follows the first hand's position, and the previous point is
                        // kept when the graphics module or hand is missing.
                        this.point = ((scavenger.graphicsModule as ScavengerGraphics)?.hands[0]?.pos) ?? this.point;
                    }
                }
                /// <summary>
                /// Starts with no target creature and a zero point, and Update sets the point from
                /// the hand afterwards.
                /// </summary>
                public EatFoodAnimation(Scavenger scavenger, PhysicalObject foodtoeat) : base(scavenger, null, Vector2.zero, true, EatFoodAnimID)
                {
                    food = foodtoeat;
                }

                /// <summary>
                /// Eating is allowed under the same conditions as rummaging.
                /// </summary>
                public static bool EatFoodPossible(Scavenger scav)
                {
                    return Scavenger.RummageAnimation.RummagePossible(scav);
                }
            }
            #endregion
            #endregion
        }
        static class YeekHooks
        {
            public static TodayWeFeastPlugin plugin;
            public static void hook(TodayWeFeastPlugin plugin)
            {
                YeekHooks.plugin = plugin;
                On.MoreSlugcats.Yeek.CarryObject += On_Yeek_CarryObject;
            }

            /// <summary>
            /// Hooked only when MoreSlugcats is active. Like the jetfish hook, it bites the carried
            /// edible each call once the timer allows.
            /// </summary>
            private static void On_Yeek_CarryObject(On.MoreSlugcats.Yeek.orig_CarryObject orig, MoreSlugcats.Yeek self, bool eu)
            {
                orig(self, eu);
                if (TodayWeFeastOptions.yeek_eat_food?.Value ?? true)
                    if (self.grasps[0]?.grabbed is IPlayerEdible)
                        self.grasps[0].TrytakeBite();
            }
        }
    }

    public static class TWFExtensions
    {
        /// <summary>
        /// Stores the logger and plugin for the static helpers. It counts down every creature's
        /// mushroom timer once per creature update.
        /// </summary>
        public static void hook(TodayWeFeastPlugin plugin, ManualLogSource logger) 
        {
            Logger = logger;
            TWFExtensions.plugin = plugin;
            On.Creature.Update += (orig, self, eu) =>
            {
                orig(self, eu);
                // The timer keeps falling below zero after the effect ends, and IsHigh only checks
                // for a value above zero.
                self.getEatingVariables().high_time--;
            };
        }

        /// <summary>
        /// State is created on first lookup. The weak table does not keep a creature alive, so its
        /// entry goes away with the creature.
        /// </summary>
        public static EatVariables getEatingVariables(this Creature creature) => creature_varying.GetValue(creature, _ => new EatVariables());

        /// <summary>
        /// Returns true only on the call that takes a bite. The timer starts at 0, so the first
        /// call bites at once and resets it to 40; from then on the 40th following call bites
        /// again.
        /// </summary>
        public static bool TrytakeBite(this Creature.Grasp grasp)
        {
            if (grasp is null) return false;
            PhysicalObject item = grasp.grabbed;
            if (item is null) return false;
            if (!(item is IPlayerEdible food)) return false;
            if (!food.Edible) return false;
            Creature creature = grasp.grabber;
            if (creature?.getEatingVariables() is not EatVariables varying) return false;
            varying.eat_timer--;
            if (!(varying.eat_timer <= 0)) return false;
            varying.eat_timer = EatVariables.eat_time;
            try
            {
                // Items with more than one bite left lose one through BitByPlayer, and the last
                // bite swallows the item instead.
                if (food.BitesLeft > 1)
                {
                    food.BitByPlayer(grasp, false);
                }
                else
                {
                    grasp.TrySwallow();
                }
            }
            catch (NullReferenceException e)
            {
                // If the bite call throws NullReferenceException, the item is swallowed whole and
                // the error is logged, so eating still finishes.
                grasp.TrySwallow();
                Logger?.LogError(e);
            }
            return true;
        }


        /// <summary>
        /// Ends eating an edible item: it can start the mushroom effect, drops and destroys the
        /// item, and can pass its food points to RotundWorld.
        /// </summary>
        public static void TrySwallow(this Creature.Grasp grasp)
        {
            PhysicalObject item = grasp.grabbed;
            if (item is IPlayerEdible food)
                if (food.Edible)
                {
                    // Food points and the grabber are read before Release and Destroy, so the
                    // values used below do not depend on what those calls change.
                    int foodpoints = food.FoodPoints;
                    Creature creature = grasp.grabber;
                    if (item is Mushroom)
                    {
                        // Eating a mushroom sets the timer to 400 and overwrites any time left,
                        // and the Creature.Update hook counts it down one per update.
                        creature.getEatingVariables().high_time = EatVariables.MushroomHighTime;
                    }
                    grasp.Release();
                    item.Destroy();

                    if (TodayWeFeastOptions.eating_makes_rotund?.Value ?? true)
                        if (TodayWeFeastPlugin.rotundWorldEnabled)
                        {
                            // A failing RotundWorld call is logged and does not stop the swallow,
                            // since the item is already destroyed.
                            try
                            {
                                SwallowRotund(creature, foodpoints);
                            }
                            catch (Exception e)
                            {
                                Logger?.LogError("Calling Rotund world function failed");
                                Logger?.LogError(e);
                            }
                        }

                }
        }
        static void SwallowRotund(Creature creature, int food)
        {
            RotundWorld.patch_MiscCreatures.AddFood(creature, food);
        }

        public static TodayWeFeastPlugin plugin = null;
        public static ManualLogSource Logger = null;
        /// <summary>
        /// Per-creature eating state shared by the bite timer, the swallow and the mushroom effect.
        /// </summary>
        private static readonly ConditionalWeakTable<Creature, EatVariables> creature_varying = new ConditionalWeakTable<Creature, EatVariables>();
        /// <summary>
        /// Mutable state per creature. Both counters start at 0, so a creature is not high at first
        /// and takes its first bite without waiting.
        /// </summary>
        public class EatVariables
        {
            public bool IsHigh => high_time > 0;

            public const int MushroomHighTime = 400;

            public int high_time = 0;
            public int eat_timer = 0;
            public const int eat_time = 40;
        }
    }
}
