namespace Controllers.World.Technics.TransportCustomization
{
    using System.Collections.Generic;
    using Controllers.InventoryData;
    using Controllers.MainManagers.ModelViewEvent;
    using Models.SaveModels;
    using Models.Transport;
    using UnityEngine;

    /// <summary>
    /// A vehicle's body: its colour and its condition (0..100). A paint item in the paint slot
    /// repaints it in the colour the vehicle's template gives that paint; repair parts in the
    /// repair slot give condition back.
    /// </summary>
    public class VehicleBodyController
    {
        private const float MAX_CONDITION = 100f;

        private readonly Dictionary<string, Color> _paints;
        private readonly string _repairPartName;
        private readonly float _conditionPerRepairPart;
        private readonly ModelViewEventLink _modelViewEventLink;

        public Color BodyColor { get; private set; }

        public float Condition { get; private set; }

        public ItemHolderSlot PaintSlot { get; private set; }

        public ItemHolderSlot RepairPartsSlot { get; private set; }

        /// <summary>
        /// The link is the vehicle model's; a repaint is told to its views as "on_body_repainted".
        /// </summary>
        public VehicleBodyController(VehicleTemplate template, ModelViewEventLink modelViewEventLink)
        {
            _paints = template.Paints;
            _repairPartName = template.RepairPartName;
            _conditionPerRepairPart = template.ConditionPerRepairPart;
            _modelViewEventLink = modelViewEventLink;
            BodyColor = template.BodyColor;
            Condition = template.BodyCondition;
            PaintSlot = new ItemHolderSlot();
            PaintSlot.AllowedItemNames = _paints.Keys;
            RepairPartsSlot = new ItemHolderSlot();
            RepairPartsSlot.AllowedItemNames = new[] { _repairPartName };
        }

        /// <summary>
        /// The saved condition and colour; the car's views read them when they are built.
        /// </summary>
        public void RestoreFromSaveModel(VehicleSaveModel saveModel)
        {
            Condition = saveModel.BodyCondition;
            BodyColor = saveModel.BodyColor;
        }

        /// <summary>
        /// Uses one paint item from the paint slot. The colour is set before the item is taken, so
        /// views refreshed by the slot change already show it. An item that is no paint is left.
        /// </summary>
        public void PaintBody()
        {
            foreach (string itemName in PaintSlot.PlacedItem.Item.Names)
            {
                Color paintColor;
                if (PaintSlot.HasItemAmount(itemName) > 0 && _paints.TryGetValue(itemName, out paintColor))
                {
                    BodyColor = paintColor;
                    PaintSlot.RemoveItems(1, true);
                    _modelViewEventLink.Publish("on_body_repainted", null);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses as many repair parts as the missing condition needs, or as are in the slot.
        /// </summary>
        public void Repair()
        {
            if (_conditionPerRepairPart <= 0f)
            {
                return;
            }

            int partsNeeded = Mathf.CeilToInt((MAX_CONDITION - Condition) / _conditionPerRepairPart);
            int partsUsed = Mathf.Min(partsNeeded, RepairPartsSlot.HasItemAmount(_repairPartName));
            if (partsUsed <= 0)
            {
                return;
            }

            Condition = Mathf.Min(MAX_CONDITION, Condition + partsUsed * _conditionPerRepairPart);
            RepairPartsSlot.RemoveItems(partsUsed, true);
        }
    }
}
