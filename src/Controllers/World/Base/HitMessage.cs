using Controllers.Target;
using Models.Items;

namespace Controllers.World.Base
{
    /// <summary>
    /// A hit: who hit, with what item, and the factor on the item's damage.
    /// </summary>
    public class HitMessage
    {
        public ImTarget Source { get; private set; }
        public ItemBase Item { get; private set; }
        public float DamageCoeff { get; private set; }

        public static HitMessage Create(ImTarget source, ItemBase item, float damageCoeff = 1f)
        {
            return new HitMessage { Source = source, Item = item, DamageCoeff = damageCoeff };
        }
    }
}
