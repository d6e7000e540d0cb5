using Controllers;
using UnityEngine;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// The base of every view: initialised once, then enabled and disabled through its root.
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
            Root.SetActive(true);
        }

        public void Disable()
        {
            Root.SetActive(false);
        }

        protected virtual void OnInitialize()
        {
        }
    }
}
