/*
 * Passes water entry and exit, reported through ISwimming, to the owning pet's navmesh agent; Pet
 * must be assigned before the pet enters water.
 */
using Controllers.World.Water;
using UnityEngine;

namespace Controllers.Characters.LifeForm.Pet
{
    public class PetLegsObject : MonoBehaviour, ISwimming
    {
        public BasicPet Pet;

        public void OnInWaterState(WaterVolumeController currentVolumeController)
        {
            Pet.CharacterNavMeshAgent.OnInWaterState(currentVolumeController);
        }

        public void OnLeftWaterState()
        {
            Pet.CharacterNavMeshAgent.OnLeftWaterState();
        }
    }
}
