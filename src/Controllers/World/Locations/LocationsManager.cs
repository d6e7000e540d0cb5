/*
 * Collects every LocationMainComponent in the scene at Initialize and drives them as a group. It
 * sets them up as new with the empty template, restores them from save models matched by
 * LocationId, gathers their save models, and updates only activated ones each frame. Initialize
 * must run before any other call, because the list is created there.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

// ReSharper disable ForCanBeConvertedToForeach

namespace Controllers.World.Locations
{
    public class LocationsManager: MonoBehaviour
    {
        private List<LocationMainComponent> _allLocations;

        public void Initialize()
        {
            // FindObjectsOfType returns only active objects, so locations that are inactive at
            // this moment are never managed.
            _allLocations = new List<LocationMainComponent>(FindObjectsOfType<LocationMainComponent>());
        }

        public void SetNewGameSettings()
        {
            foreach (var location in _allLocations)
            {
                location.Initialize(ModelsManager.ModelsData.EmptyTemplate);
            }
        }

        public void RestoreState(List<BaseComponentsSaveModel> locationSaveModels)
        {
            var locationsLookUp = new Dictionary<string,BaseComponentsSaveModel>();

            foreach (var locationSaveModel in locationSaveModels)
            {
                // Keyed by TemplateName, which holds LocationId; when names repeat, the last model
                // wins.
                locationsLookUp[locationSaveModel.TemplateName] = locationSaveModel;
            }

            foreach (var locationMainComponent in _allLocations)
            {
                if (locationsLookUp.ContainsKey(locationMainComponent.LocationId))
                {
                    locationMainComponent.SetModel(locationsLookUp[locationMainComponent.LocationId]);
                }
                else
                {
                    // A location with no saved model is set up as a new one.
                    locationMainComponent.Initialize(ModelsManager.ModelsData.EmptyTemplate);
                }
            }
        }

        public List<BaseComponentsSaveModel> GetLocationSaveModels()
        {
            var saveModels = new List<BaseComponentsSaveModel>();
            
            foreach (var location in _allLocations)
            {
                saveModels.Add(location.GetModel());
            }

            return saveModels;
        }
        
        public void ManualUpdate(float deltaTime)
        {
            for (int i = 0, count = _allLocations.Count; i < count; i++)
            {
                if(_allLocations[i].IsActivated)
                {
                    _allLocations[i].ManualUpdate(deltaTime);
                }
            }
        }

        public void ManualDestroy()
        {
            
        }
    }
}
