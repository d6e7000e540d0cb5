/*
 * Unity component that, when Init is called, finds every active BaseActivatedObject and
 * BaseActivator in the loaded scenes and initialises each with the same GameManager.
 */
using System.Collections.Generic;
using Models;
using UnityEngine;

namespace Controllers
{
    public class ActivatedObjectsManager : MonoBehaviour
    {
        private List<BaseActivatedObject> _activatedObjectsList;
        private List<BaseActivator> _activatorsList; 
        
        public void Init(GameManager gameManager)
        {
            // The lists are snapshots taken at Init; objects created afterwards are not included.
            _activatedObjectsList = new List<BaseActivatedObject>(FindObjectsOfType<BaseActivatedObject>());
            _activatorsList = new List<BaseActivator>(FindObjectsOfType<BaseActivator>());

            foreach (var activatedObject in _activatedObjectsList)
            {
                // Activated objects are initialised before any activator.
                activatedObject.Init(gameManager);
            }
            
            foreach (var activator in _activatorsList)
            {
                activator.Init(gameManager);
            }
        }
    }
}
