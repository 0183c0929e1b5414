// Stand-in for the mod RotundWorld (id sampleauthor.bellyplus): food added to a creature fills its belly.
using System.Collections.Generic;

namespace RotundWorld
{
    public static class patch_MiscCreatures
    {
        static readonly Dictionary<Creature, int> bellies = new Dictionary<Creature, int>();

        public static void AddFood(Creature self, int food) => bellies[self] = Belly(self) + food;

        /// <summary>The food points in the creature's belly.</summary>
        public static int Belly(Creature self) => bellies.TryGetValue(self, out int food) ? food : 0;
    }
}
