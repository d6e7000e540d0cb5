using Controllers;
using UnityEngine;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// The base of every view: initialised once, then enabled and disabled through its root, and
    /// updated each frame while it is initialised and shown.
    /// </summary>
    public class UiBaseWidget : MonoBehaviour
    {
        [SerializeField]
        protected GameObject Root;

        protected GameManager GameManager { get; private set; }

        public bool Initialized { get; private set; }

        public void Initialize()
        {
            GameManager = GameManager.Instance;
            if (Root == null)
            {
                Root = gameObject;
            }

            OnInitialize();
            Initialized = true;
        }

        public void Enable()
        {
            GetRoot().SetActive(true);
        }

        /// <summary>
        /// Hides the view; with destroy the view's object is destroyed as well, for a view that is
        /// not shown again. A screen may hide its widgets before they are initialised.
        /// </summary>
        public void Disable(bool destroy = false)
        {
            GetRoot().SetActive(false);
            if (destroy)
            {
                Destroy(gameObject);
            }
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnUpdate(float timeDelta)
        {
        }

        private void Update()
        {
            if (Initialized && Root.activeInHierarchy)
            {
                OnUpdate(Time.deltaTime);
            }
        }

        private GameObject GetRoot()
        {
            return Root != null ? Root : gameObject;
        }
    }
}
