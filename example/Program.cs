// The start: plays the mod loader and the game for one room, then prints what each creature ate.
using System;
using System.Collections.Generic;
using TodayWeFeast;

new TodayWeFeastPlugin().OnEnable();
// The game sets MSC and the active mods when it loads them, after the loader enabled the plug-ins.
ModManager.MSC = true;
ModManager.ActiveMods.Add(new ModManager.Mod { id = "sampleauthor.bellyplus" });
new RainWorld().OnModsInit();

OptionInterface page = MachineConnector.GetRegisteredOI(TodayWeFeastPlugin.PLUGIN_GUID);
page.Initialize();
Console.WriteLine($"Options page: {page.Tabs[0].items.Count} items on its tab");
TodayWeFeastOptions.lizards_gulp_food.Value = true;

var room = new Room();
var lizard = new Lizard(room);
var meals = new Dictionary<Creature, PhysicalObject>();
foreach (Creature creature in new Creature[] { new Scavenger(room), new Cicada(room), new JetFish(room), new MoreSlugcats.Yeek(room) })
{
    meals[creature] = new DangleFruit(room);
    creature.Grab(meals[creature], 0);
}
meals[lizard] = new DangleFruit(room);
lizard.Bite(meals[lizard].bodyChunks[0]);

for (int tick = 0; tick < 100; tick++)
    foreach (AbstractCreature creature in room.abstractRoom.creatures)
        creature.realizedCreature.Update(false);

foreach (KeyValuePair<Creature, PhysicalObject> meal in meals)
    Console.WriteLine($"{meal.Key.GetType().Name} {(meal.Value.slatedForDeletion ? "ate" : "did not eat")} a {meal.Value.GetType().Name}; belly {RotundWorld.patch_MiscCreatures.Belly(meal.Key)}");
