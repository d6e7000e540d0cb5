using System.Collections.Generic;
using UI.UiBaseControllers;
using UnityEngine;

namespace Controllers.UiManagerScripts
{
    /// <summary>
    /// Shows the game's views under the UI root from their prefabs in Resources/Prefabs/UI, keeps
    /// the views that are open, and knows the camera the player looks through.
    /// </summary>
    public class DisplayManager : MonoBehaviour
    {
        private const string ViewsFolder = "UI/";

        private readonly List<UiBasePanelView> _activeViews = new List<UiBasePanelView>();

        public UIRoot UIRoot { get; private set; }

        public Camera CurrentMainCamera { get; set; }

        public void Initialize()
        {
            UIRoot = AssetResourcesManager.CreateEmptyGameObject("UIRoot", transform).AddComponent<UIRoot>();
        }

        /// <summary>
        /// Creates the named screen view (a whole screen, such as the game's HUD) and initialises it.
        /// </summary>
        public UiBaseScreenView ShowScreenView(string viewName)
        {
            var viewObject = AssetResourcesManager.InstantiateFromReference(ViewsFolder + viewName, UIRoot.gameObject, false);
            if (viewObject == null)
            {
                return null;
            }

            var view = viewObject.GetComponent<UiBaseScreenView>();
            view.Initialize();
            return view;
        }

        /// <summary>
        /// Creates the named panel; with hideActiveViews the open views are hidden first.
        /// </summary>
        public UiBasePanelView ShowPanelView(string viewName, Dictionary<string, object> showParams = null, bool hideActiveViews = true)
        {
            if (hideActiveViews)
            {
                foreach (var view in _activeViews.ToArray())
                {
                    view.Hide();
                }
            }

            return CreateView(viewName, showParams);
        }

        public UiBasePanelView ShowDialogView(string viewName, Dictionary<string, object> showParams = null)
        {
            return CreateView(viewName, showParams);
        }

        public void AddActiveView(UiBasePanelView view)
        {
            if (_activeViews.Contains(view) == false)
            {
                _activeViews.Add(view);
            }
        }

        public void RemoveActiveView(UiBasePanelView view)
        {
            _activeViews.Remove(view);
        }

        /// <summary>
        /// A view without a prefab is not shown: the loader logs the missing prefab and null comes
        /// back.
        /// </summary>
        private UiBasePanelView CreateView(string viewName, Dictionary<string, object> showParams)
        {
            var viewObject = AssetResourcesManager.InstantiateFromReference(ViewsFolder + viewName, UIRoot.gameObject, false);
            if (viewObject == null)
            {
                return null;
            }

            var view = viewObject.GetComponent<UiBasePanelView>();
            view.Initialize(showParams);
            return view;
        }
    }
}
