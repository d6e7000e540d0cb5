using System.Collections.Generic;
using UnityEngine;

namespace Models.MapConstructions
{
    /// <summary>
    /// A spot on a placed construction piece for furniture or a device of one of its types; its
    /// collider is switched off while the spot is taken.
    /// </summary>
    public class ConstructionCustomPartPlacer : MonoBehaviour
    {
        public List<string> PlacerTypes = new List<string>();

        public ConstructionObject MainObject { get; set; }

        public ConstructionCustomObject PlacedObject { get; private set; }

        public Collider Collider { get; private set; }

        private void Awake()
        {
            Collider = GetComponent<Collider>();
        }

        public bool CanPlaceHere(string typeName)
        {
            return PlacerTypes.Contains(typeName);
        }

        public void SetPlacedObject(ConstructionCustomObject placedObject)
        {
            PlacedObject = placedObject;
            Collider.enabled = placedObject == null;
        }
    }
}
