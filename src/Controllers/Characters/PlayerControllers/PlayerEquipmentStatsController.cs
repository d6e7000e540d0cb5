using Controllers.Map;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// What the player's equipment does to the stats: its armour takes its share of the damage.
    /// </summary>
    public class PlayerEquipmentStatsController
    {
        private float _armor;

        public void Initialize(GlobalPlayerController globalPlayer)
        {
            _armor = new JSONObject(Resources.Load<TextAsset>("Data/player").text).GetFloatField("armor");
        }

        public float ResistDamage(float damage)
        {
            return damage * (1f - _armor);
        }
    }
}
