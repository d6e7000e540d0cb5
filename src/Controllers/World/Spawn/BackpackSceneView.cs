using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Map;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Spawn
{
    /// <summary>
    /// A backpack the player left in this scene. Using it returns its items to the player and
    /// removes the bag; the view goes when its model tells it "on_manual_destroy".
    /// </summary>
    public class BackpackSceneView : MonoBehaviour, IModelViewSubscriber, IBaseInteractive
    {
        private GlobalBackpackController _backpack;

        public void SetModel(GlobalBackpackController backpack)
        {
            _backpack = backpack;
            _backpack.ModelViewEventLink.Subscribe(this);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // PickUp removes the bag from the world, which destroys this view.
            _backpack.PickUp();
            return true;
        }

        public void OnNewMessage(string type, object body = null)
        {
            switch (type)
            {
                case "on_manual_destroy":
                    ManualDestroy();
                    break;
            }
        }

        public void ManualDestroy()
        {
            Unsubscribe();
            Destroy(gameObject);
        }

        /// <summary>
        /// The bags' root may be destroyed with the level, taking this view along; the model then
        /// keeps no link to it.
        /// </summary>
        private void OnDestroy()
        {
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            if (_backpack != null)
            {
                _backpack.ModelViewEventLink.Unsubscribe(this);
                _backpack = null;
            }
        }
    }
}
