/*
 * Marks a spawn zone as explored the first time the player walks into this trigger. Initialize
 * must receive the BasicLifeFormsSpawnZone, since the cast fails on any other type.
 */
using Controllers;
using Controllers.World;
using UnityEngine;

namespace Controllers.ZoneSystem
{
    public class ExploreAnimalsZone : TriggeredZone
    {
        public GameObject MapPrefab;

        //Ссылка на спавн-зону.
        private BasicLifeFormsSpawnZone _zone;

        protected override void OnInitialize(object param)
        {
            TargetTag = "Player";
            _zone = (BasicLifeFormsSpawnZone) param;
        }

        protected override void OnEnterTarget(Collider other)
        {
            if (!_zone.ExploredByPlayer)
            {
                _zone.ExploredByPlayer = true;
            }
        }
    }
}
