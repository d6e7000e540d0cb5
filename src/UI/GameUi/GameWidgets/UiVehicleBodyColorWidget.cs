/*
 * Lets the player paint a vehicle body. It shows the paint item slot and the body's current
 * colour, and its paint button calls PaintBody on the bound VehicleBodyController. RefreshCarData
 * binds the body and redraws, and Refresh runs again whenever the paint slot's item changes.
 */
using UnityEngine;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
    public class UiVehicleBodyColorWidget : UiBaseWidget
    {
        public UISprite CarTopViewSprite;
        public UISprite PaintColorSprite;
        
        public UILabel CarPartNameLabel;
        
        public GameObject PaintButton;

        public ItemHolderSlotViewController PaintItemSlotView;
        
        private VehicleBodyController _partController;
        
        protected override void OnInitialize()
        {
            PaintItemSlotView.Initialize();
            
            // Registered once at initialization, unlike the slot subscription, which is renewed on
            // each RefreshCarData call.
            UIEventListener.Get(PaintButton).onClick += TryToPaint;
        }
        
        /// <summary>
        /// The paint slot of an earlier body is let go first, so only one OnItemChange handler is
        /// attached and OnDestroy removes it.
        /// </summary>
        public void RefreshCarData(VehicleBodyController partController)
        {
            if (_partController != null)
            {
                _partController.PaintSlot.OnItemChange -= OnSlotItemChange;
            }

            _partController = partController;
            
            PaintItemSlotView.SetItemHolderSlot(_partController.PaintSlot);
            _partController.PaintSlot.OnItemChange += OnSlotItemChange;
            
            Refresh();
        }
        
        public void Refresh()
        {
            // The title comes from the fixed localization key car_paint, whichever body is bound.
            CarPartNameLabel.text = Localization.Get("car_paint");
            
            PaintColorSprite.color = _partController.BodyColor;
            if (CarTopViewSprite != null)
            {
                // The top view is tinted darker than the swatch. Multiplying a Color also scales
                // its alpha, so alpha is reset: BodyColor (1, 0.5, 0, 1) becomes (0.7, 0.35, 0,
                // 0.7) and then (0.7, 0.35, 0, 1).
                var color = _partController.BodyColor * 0.7f;
                color.a = 1f;
                CarTopViewSprite.color = color;
            }
            
            PaintItemSlotView.UpdateView();
        }


        private void OnSlotItemChange()
        {
            Refresh();
        }

        /// <summary>
        /// TryToPaint does not call Refresh itself, unlike TryToRepair in the condition widget.
        /// </summary>
        private void TryToPaint(GameObject go)
        {
            _partController.PaintBody();
        }


        void OnDestroy()
        {
            _partController.PaintSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
