using System.Collections.Generic;
using UnityEngine;

namespace Models.MapConstructions
{
    /// <summary>
    /// A spot on a placed construction piece where another piece of one of its types goes. Its
    /// collider is what the player aims at; it is switched off while the spot is taken.
    /// </summary>
    public class ConstructionPartPlacer : MonoBehaviour
    {
        public List<string> PlacerTypes = new List<string>();

        public ConstructionObject MainObject { get; set; }

        public ConstructionObject PlacedObject { get; private set; }

        public Collider Collider { get; private set; }

        private void Awake()
        {
            Collider = GetComponent<Collider>();
        }

        public bool CanPlaceHere(string typeName)
        {
            return PlacerTypes.Contains(typeName);
        }

        public void SetPlacedObject(ConstructionObject placedObject)
        {
            PlacedObject = placedObject;
            Collider.enabled = placedObject == null;
        }
    }
}
