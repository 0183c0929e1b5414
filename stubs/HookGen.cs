// Stand-in for the hook classes that MonoMod's HookGen makes from the game, for the methods the
// plug-in hooks. On.*: adding a hook wraps the chain, so the newest runs first and its orig reaches
// the next, then the game's own body. IL.*: adding a manipulator edits and recompiles the body.
using System;
using MonoMod.Cil;

namespace On
{
    /// <summary>
    /// Each game class with hooked methods gets a static delegate holding its current call chain.
    /// Adding to an On event wraps that delegate, and adding to an IL event replaces it with a body
    /// recompiled by ILContext.Apply.
    /// </summary>
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        internal static orig_OnModsInit onModsInit = self => self.orig_OnModsInit();
        /// <summary>
        /// Hooks can't be removed here, unlike HookGen events, whose remove takes the hook back out
        /// of the chain.
        /// </summary>
        public static event hook_OnModsInit OnModsInit { add { var next = onModsInit; onModsInit = self => value(next, self); } remove => throw new NotSupportedException(); }
    }

    public static class Creature
    {
        public delegate void orig_Update(global::Creature self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Creature self, bool eu);
        internal static orig_Update update = (self, eu) => self.orig_Update(eu);
        public static event hook_Update Update { add { var next = update; update = (self, eu) => value(next, self, eu); } remove => throw new NotSupportedException(); }
    }

    public static class Cicada
    {
        public delegate void orig_Act(global::Cicada self);
        public delegate void hook_Act(orig_Act orig, global::Cicada self);
        internal static orig_Act act = self => self.orig_Act();
        public static event hook_Act Act { add { var next = act; act = self => value(next, self); } remove => throw new NotSupportedException(); }
    }

    public static class JetFish
    {
        public delegate void orig_CarryObject(global::JetFish self, bool eu);
        public delegate void hook_CarryObject(orig_CarryObject orig, global::JetFish self, bool eu);
        internal static orig_CarryObject carryObject = (self, eu) => self.orig_CarryObject(eu);
        public static event hook_CarryObject CarryObject { add { var next = carryObject; carryObject = (self, eu) => value(next, self, eu); } remove => throw new NotSupportedException(); }
    }

    public static class Lizard
    {
        public delegate void orig_Bite(global::Lizard self, global::BodyChunk chunk);
        public delegate void hook_Bite(orig_Bite orig, global::Lizard self, global::BodyChunk chunk);
        internal static orig_Bite bite = (self, chunk) => self.orig_Bite(chunk);
        public static event hook_Bite Bite { add { var next = bite; bite = (self, chunk) => value(next, self, chunk); } remove => throw new NotSupportedException(); }
    }

    public static class Scavenger
    {
        public delegate void orig_Update(global::Scavenger self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Scavenger self, bool eu);
        internal static orig_Update update = (self, eu) => self.orig_Update(eu);
        public static event hook_Update Update { add { var next = update; update = (self, eu) => value(next, self, eu); } remove => throw new NotSupportedException(); }

        public delegate void orig_Act(global::Scavenger self);
        public delegate void hook_Act(orig_Act orig, global::Scavenger self);
        internal static orig_Act act = self => self.orig_Act();
        public static event hook_Act Act { add { var next = act; act = self => value(next, self); } remove => throw new NotSupportedException(); }
    }

    public static class ScavengerAI
    {
        public delegate void orig_Update(global::ScavengerAI self);
        public delegate void hook_Update(orig_Update orig, global::ScavengerAI self);
        internal static orig_Update update = self => self.orig_Update();
        public static event hook_Update Update { add { var next = update; update = self => value(next, self); } remove => throw new NotSupportedException(); }

        public delegate int orig_CollectScore_PhysicalObject_bool(global::ScavengerAI self, global::PhysicalObject obj, bool weaponFiltered);
        public delegate int hook_CollectScore_PhysicalObject_bool(orig_CollectScore_PhysicalObject_bool orig, global::ScavengerAI self, global::PhysicalObject obj, bool weaponFiltered);
        internal static orig_CollectScore_PhysicalObject_bool collectScore = (self, obj, weaponFiltered) => self.orig_CollectScore(obj, weaponFiltered);
        public static event hook_CollectScore_PhysicalObject_bool CollectScore_PhysicalObject_bool { add { var next = collectScore; collectScore = (self, obj, weaponFiltered) => value(next, self, obj, weaponFiltered); } remove => throw new NotSupportedException(); }
    }
}

namespace On.MoreSlugcats
{
    public static class Yeek
    {
        public delegate void orig_CarryObject(global::MoreSlugcats.Yeek self, bool eu);
        public delegate void hook_CarryObject(orig_CarryObject orig, global::MoreSlugcats.Yeek self, bool eu);
        internal static orig_CarryObject carryObject = (self, eu) => self.orig_CarryObject(eu);
        public static event hook_CarryObject CarryObject { add { var next = carryObject; carryObject = (self, eu) => value(next, self, eu); } remove => throw new NotSupportedException(); }
    }
}

namespace IL
{
    public static class CicadaAI
    {
        internal static Action<global::CicadaAI> update = self => self.orig_Update();
        /// <summary>
        /// Removing an IL hook throws here, while MonoMod's remove undoes the edit.
        /// </summary>
        public static event ILContext.Manipulator Update { add => update = ILContext.Apply<Action<global::CicadaAI>>(typeof(global::CicadaAI), "orig_Update", value); remove => throw new NotSupportedException(); }
    }

    public static class JetFishAI
    {
        internal static Action<global::JetFishAI> update = self => self.orig_Update();
        public static event ILContext.Manipulator Update { add => update = ILContext.Apply<Action<global::JetFishAI>>(typeof(global::JetFishAI), "orig_Update", value); remove => throw new NotSupportedException(); }
    }

    public static class ScavengerAI
    {
        internal static Action<global::ScavengerAI> idleBehavior = self => self.orig_IdleBehavior();
        public static event ILContext.Manipulator IdleBehavior { add => idleBehavior = ILContext.Apply<Action<global::ScavengerAI>>(typeof(global::ScavengerAI), "orig_IdleBehavior", value); remove => throw new NotSupportedException(); }
    }
}
