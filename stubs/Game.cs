// Stand-in for the game: the classes and members the plug-in uses, with plain bodies. A hooked
// method runs its hook chain (On.*) or its IL-hooked body (IL.*); orig_X holds the game's own body.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps only the state the plug-in reads and writes, as plain data. Creatures register their
/// abstract creature with the room when they are built, and grasps sit in fixed slots. Game methods
/// that have hooks forward each call to the hook classes, and many of the original bodies are empty
/// or one line, so what happens comes from the hooks.
/// </summary>
public class ExtEnum<T>
{
    public readonly string value;
    /// <summary>
    /// The register flag is ignored here; in the game, registering adds the value to its enum's
    /// list of entries.
    /// </summary>
    public ExtEnum(string value, bool register = false) => this.value = value;
    public override string ToString() => value;
}

public static class ArrayExtensions
{
    public static int IndexOf<T>(this T[] array, T item) => Array.IndexOf(array, item);
}

public static class ModManager
{
    public static bool MSC;
    public static List<Mod> ActiveMods = new List<Mod>();

    public class Mod
    {
        public string id;
    }
}

public class RainWorld
{
    public void OnModsInit() => On.RainWorld.onModsInit(this);
    internal void orig_OnModsInit() { }
}

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();
    public static bool SetRegisteredOI(string modID, OptionInterface oi)
    {
        registered[modID] = oi;
        return true;
    }
    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;
}

public class Room
{
    public AbstractRoom abstractRoom = new AbstractRoom();
    public SocialEventRecognizer socialEventRecognizer = new SocialEventRecognizer();
}

public class AbstractRoom
{
    public List<AbstractCreature> creatures = new List<AbstractCreature>();
}

public class SocialEventRecognizer
{
    public List<OwnedItemOnGround> ownedItemsOnGround = new List<OwnedItemOnGround>();

    public class OwnedItemOnGround
    {
        public PhysicalObject item;
        public Creature owner;
        public Creature offeredTo;
        public OwnedItemOnGround(PhysicalObject item, Creature owner, Creature offeredTo)
        {
            this.item = item;
            this.owner = owner;
            this.offeredTo = offeredTo;
        }
    }
}

public class CreatureTemplate
{
    public Type type;
    public CreatureTemplate ancestor;
    public CreatureTemplate(Type type, CreatureTemplate ancestor)
    {
        this.type = type;
        this.ancestor = ancestor;
    }
    public CreatureTemplate TopAncestor() => ancestor == null ? this : ancestor.TopAncestor();

    public class Type : ExtEnum<Type>
    {
        public Type(string value, bool register = false) : base(value, register) { }
        public static readonly Type Scavenger = new Type("Scavenger", true);
        public static readonly Type CicadaA = new Type("CicadaA", true);
        public static readonly Type JetFish = new Type("JetFish", true);
        public static readonly Type Yeek = new Type("Yeek", true);
        public static readonly Type GreenLizard = new Type("GreenLizard", true);
        public static readonly Type Centipede = new Type("Centipede", true);
        public static readonly Type SmallNeedleWorm = new Type("SmallNeedleWorm", true);
        public static readonly Type BigNeedleWorm = new Type("BigNeedleWorm", true);
    }
}

public class AbstractCreatureAI { }

public class AbstractCreature
{
    public CreatureTemplate creatureTemplate;
    public Creature realizedCreature;
    public AbstractCreatureAI abstractAI;
    public AbstractRoom Room;
    public Personality personality;

    public struct Personality
    {
        public float sympathy;
    }
}

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos, vel;
    public BodyChunk(PhysicalObject owner) => this.owner = owner;
}

public class GraphicsModule { }

public class PhysicalObject
{
    public Room room;
    public BodyChunk[] bodyChunks;
    public GraphicsModule graphicsModule;
    public bool slatedForDeletion;

    public PhysicalObject(Room room, int chunks)
    {
        this.room = room;
        bodyChunks = new BodyChunk[chunks];
        for (int i = 0; i < chunks; i++) bodyChunks[i] = new BodyChunk(this);
    }

    public virtual void Destroy() => slatedForDeletion = true;
}

public interface IPlayerEdible
{
    int BitesLeft { get; }
    int FoodPoints { get; }
    bool Edible { get; }
    void BitByPlayer(Creature.Grasp grasp, bool eu);
}

public class Creature : PhysicalObject
{
    public AbstractCreature abstractCreature;
    public Grasp[] grasps;
    public bool dead;

    /// <summary>
    /// In the game a creature is built from an existing AbstractCreature and world. Here it makes
    /// its own abstract creature and adds it to the room's list, which the example's tick loop
    /// walks.
    /// </summary>
    public Creature(Room room, CreatureTemplate.Type type, int grasps = 1, int chunks = 1) : base(room, chunks)
    {
        abstractCreature = new AbstractCreature { creatureTemplate = new CreatureTemplate(type, null), realizedCreature = this, Room = room.abstractRoom };
        room.abstractRoom.creatures.Add(abstractCreature);
        this.grasps = new Grasp[grasps];
    }

    public virtual void Update(bool eu) => On.Creature.update(this, eu);
    /// <summary>
    /// Empty here, so a creature does nothing per tick unless a hook acts; the game's
    /// Creature.Update runs the creature's own per-tick logic.
    /// </summary>
    internal void orig_Update(bool eu) { }

    /// <summary>
    /// Always overwrites the slot and returns nothing; the game's Grab also takes chunk,
    /// shareability and dominance arguments and returns whether the grab held.
    /// </summary>
    public void Grab(PhysicalObject obj, int graspUsed) => grasps[graspUsed] = new Grasp(this, obj, graspUsed);

    public void SwitchGrasps(int fromGrasp, int toGrasp)
    {
        (grasps[fromGrasp], grasps[toGrasp]) = (grasps[toGrasp], grasps[fromGrasp]);
        if (grasps[fromGrasp] != null) grasps[fromGrasp].graspUsed = fromGrasp;
        if (grasps[toGrasp] != null) grasps[toGrasp].graspUsed = toGrasp;
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;
        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
        }
        /// <summary>
        /// Only empties the grabber's slot; the game's release also removes the grasp from the
        /// grabbed object's list of holders.
        /// </summary>
        public void Release()
        {
            if (grabber.grasps[graspUsed] == this) grabber.grasps[graspUsed] = null;
        }
    }
}

public class Tracker
{
    public List<AbstractCreature> creatures = new List<AbstractCreature>();
    public void ForgetCreature(AbstractCreature creature) => creatures.Remove(creature);
}

public class PreyTracker
{
    public List<AbstractCreature> prey = new List<AbstractCreature>();
    public void ForgetPrey(AbstractCreature creature) => prey.Remove(creature);
}

public class ArtificialIntelligence
{
    public AbstractCreature creature;
    public Tracker tracker = new Tracker();
    public PreyTracker preyTracker = new PreyTracker();
    public ArtificialIntelligence(AbstractCreature creature) => this.creature = creature;
}

// Foods. Each bite takes one of BitesLeft.
public abstract class EdibleItem : PhysicalObject, IPlayerEdible
{
    public int bites;
    protected EdibleItem(Room room, int bites, int foodPoints) : base(room, 1)
    {
        this.bites = bites;
        FoodPoints = foodPoints;
    }
    public int BitesLeft => bites;
    public int FoodPoints { get; }
    public bool Edible => true;
    /// <summary>
    /// Only decrements bites, even below zero. The game's fruit, on its last bite, feeds the eating
    /// player, releases the grasp and destroys itself.
    /// </summary>
    public void BitByPlayer(Creature.Grasp grasp, bool eu) => bites--;
}

public class DangleFruit : EdibleItem
{
    public DangleFruit(Room room) : base(room, 3, 1) { }
}

public class Mushroom : EdibleItem
{
    public Mushroom(Room room) : base(room, 1, 0) { }
}

public class JellyFish : EdibleItem
{
    public JellyFish(Room room) : base(room, 3, 1) { }
}

namespace MoreSlugcats
{
    public class GooieDuck : EdibleItem
    {
        public GooieDuck(Room room) : base(room, 6, 2) { }
    }

    public class GlowWeed : EdibleItem
    {
        public GlowWeed(Room room) : base(room, 3, 1) { }
    }

    public class LillyPuck : EdibleItem
    {
        public LillyPuck(Room room) : base(room, 3, 1) { }
    }

    public class Yeek : Creature
    {
        public Yeek(Room room) : base(room, CreatureTemplate.Type.Yeek) { }
        public override void Update(bool eu)
        {
            base.Update(eu);
            if (grasps[0] != null) CarryObject(eu);
        }
        public void CarryObject(bool eu) => On.MoreSlugcats.Yeek.carryObject(this, eu);
        internal void orig_CarryObject(bool eu) { }
    }
}

// Edible creatures are eaten in one bite.
public class Centipede : Creature, IPlayerEdible
{
    public bool Small { get; }
    public Centipede(Room room, bool small) : base(room, CreatureTemplate.Type.Centipede) => Small = small;
    public int BitesLeft { get; private set; } = 1;
    public int FoodPoints => 1;
    public bool Edible => true;
    public void BitByPlayer(Creature.Grasp grasp, bool eu) => BitesLeft--;
}

public class SmallNeedleWorm : Creature, IPlayerEdible
{
    public SmallNeedleWorm(Room room) : base(room, CreatureTemplate.Type.SmallNeedleWorm) { }
    public int BitesLeft { get; private set; } = 1;
    public int FoodPoints => 1;
    public bool Edible => true;
    public void BitByPlayer(Creature.Grasp grasp, bool eu) => BitesLeft--;
}

public class Cicada : Creature
{
    public CicadaAI AI;
    public Cicada(Room room) : base(room, CreatureTemplate.Type.CicadaA) => AI = new CicadaAI(this);
    public override void Update(bool eu)
    {
        base.Update(eu);
        AI.Update();
        Act();
    }
    public void Act() => On.Cicada.act(this);
    internal void orig_Act() { }
}

public class CicadaAI : ArtificialIntelligence
{
    public Cicada cicada;
    public Behavior behavior = Behavior.Idle;
    public CicadaAI(Cicada cicada) : base(cicada.abstractCreature) => this.cicada = cicada;

    public void Update() => IL.CicadaAI.update(this);
    internal void orig_Update()
    {
        if (cicada.grasps[0] != null)
        {
            behavior = Behavior.ReturnPrey;
        }
        else
        {
            behavior = Behavior.Idle;
        }
    }

    public class Behavior : ExtEnum<Behavior>
    {
        public Behavior(string value, bool register = false) : base(value, register) { }
        public static readonly Behavior Idle = new Behavior("Idle", true);
        public static readonly Behavior ReturnPrey = new Behavior("ReturnPrey", true);
    }
}

public class JetFish : Creature
{
    public JetFishAI AI;
    public JetFish(Room room) : base(room, CreatureTemplate.Type.JetFish) => AI = new JetFishAI(this);
    public override void Update(bool eu)
    {
        base.Update(eu);
        AI.Update();
        if (grasps[0] != null) CarryObject(eu);
    }
    public void CarryObject(bool eu) => On.JetFish.carryObject(this, eu);
    internal void orig_CarryObject(bool eu) { }
}

public class JetFishAI : ArtificialIntelligence
{
    public JetFishAI(JetFish fish) : base(fish.abstractCreature) { }
    public void Update() => IL.JetFishAI.update(this);
    internal void orig_Update() { }
}

public class Lizard : Creature
{
    public LizardAI AI;
    public Animation animation = Animation.Standard;
    public int bubble;
    public float bubbleIntensity;
    public Lizard(Room room) : base(room, CreatureTemplate.Type.GreenLizard) => AI = new LizardAI(this);

    public void Bite(BodyChunk chunk) => On.Lizard.bite(this, chunk);
    /// <summary>
    /// Always puts the owner of the bitten chunk into grasp 0; the game's bite can also hurt what
    /// it hits and may fail to hold it.
    /// </summary>
    internal void orig_Bite(BodyChunk chunk) => Grab(chunk.owner, 0);

    public void EnterAnimation(Animation newAnimation, bool forceAnimationChange) => animation = newAnimation;

    public class Animation : ExtEnum<Animation>
    {
        public Animation(string value, bool register = false) : base(value, register) { }
        public static readonly Animation Standard = new Animation("Standard", true);
    }
}

public class LizardAI : ArtificialIntelligence
{
    public Creature friend;
    public LizardAI(Lizard lizard) : base(lizard.abstractCreature) { }
    public void GiftRecieved(SocialEventRecognizer.OwnedItemOnGround gift) => friend = gift.owner;
}

public class ScavengerAbstractAI : AbstractCreatureAI
{
    public ScavengerSquad squad;

    public class ScavengerSquad
    {
        public MissionID missionType = MissionID.None;

        public class MissionID : ExtEnum<MissionID>
        {
            public MissionID(string value, bool register = false) : base(value, register) { }
            public static readonly MissionID None = new MissionID("None", true);
            public static readonly MissionID GuardOutpost = new MissionID("GuardOutpost", true);
            public static readonly MissionID Trade = new MissionID("Trade", true);
        }
    }
}

public class Limb
{
    public Vector2 pos;
    public Mode mode;

    public enum Mode { HuntRelativePosition, Dangle }
}

public class ScavengerGraphics : GraphicsModule
{
    public Limb[] hands = { new Limb(), new Limb() };
}

public class Scavenger : Creature
{
    public ScavengerAI AI;
    public ScavengerAnimation animation;

    public Scavenger(Room room) : base(room, CreatureTemplate.Type.Scavenger, grasps: 2, chunks: 3)
    {
        abstractCreature.abstractAI = new ScavengerAbstractAI();
        AI = new ScavengerAI(this);
        graphicsModule = new ScavengerGraphics();
    }

    public override void Update(bool eu) => On.Scavenger.update(this, eu);
    internal new void orig_Update(bool eu)
    {
        base.Update(eu);
        if (dead) return;
        AI.Update();
        Act();
    }

    public void Act() => On.Scavenger.act(this);
    internal void orig_Act()
    {
        if (animation == null) return;
        animation.Update();
        if (!animation.Continue) animation = null;
    }

    public class ScavengerAnimation
    {
        public Scavenger scavenger;
        public ID id;
        public ScavengerAnimation(Scavenger scavenger, ID id)
        {
            this.scavenger = scavenger;
            this.id = id;
        }
        public virtual bool Continue => true;
        public virtual bool Active => true;
        public virtual void Update() { }

        public class ID : ExtEnum<ID>
        {
            public ID(string value, bool register = false) : base(value, register) { }
            public static readonly ID Rummage = new ID("Rummage", true);
        }
    }

    public class AttentiveAnimation : ScavengerAnimation
    {
        public Creature creature;
        public Vector2 point;
        public AttentiveAnimation(Scavenger scavenger, Creature creature, Vector2 point, bool stop, ID id) : base(scavenger, id)
        {
            this.creature = creature;
            this.point = point;
        }
    }

    public class RummageAnimation : ScavengerAnimation
    {
        public RummageAnimation(Scavenger scavenger) : base(scavenger, ID.Rummage) { }
        public static bool RummagePossible(Scavenger scavenger) => !scavenger.dead;
    }
}

public class ScavengerAI : ArtificialIntelligence
{
    public Scavenger scavenger;
    public float scared, agitation;
    public bool NeedAWeapon { get; set; }
    public ScavengerAI(Scavenger scavenger) : base(scavenger.abstractCreature) => this.scavenger = scavenger;

    public void Update() => On.ScavengerAI.update(this);
    internal void orig_Update() => IdleBehavior();

    public void IdleBehavior() => IL.ScavengerAI.idleBehavior(this);
    internal void orig_IdleBehavior()
    {
        if (scavenger.animation == null && Scavenger.RummageAnimation.RummagePossible(scavenger))
        {
            scavenger.animation = new Scavenger.RummageAnimation(scavenger);
        }
    }

    public int CollectScore(PhysicalObject obj, bool weaponFiltered) => On.ScavengerAI.collectScore(this, obj, weaponFiltered);
    /// <summary>
    /// Scores only 0 or 1; the game's collect score ranks objects by kind, such as weapons and
    /// pearls.
    /// </summary>
    internal int orig_CollectScore(PhysicalObject obj, bool weaponFiltered) => weaponFiltered && NeedAWeapon ? 0 : 1;
}

namespace RWCustom
{
    public static class Custom
    {
        /// <summary>A random vector of length 1.</summary>
        public static Vector2 RNV()
        {
            float angle = UnityEngine.Random.value * 2f * (float)Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
