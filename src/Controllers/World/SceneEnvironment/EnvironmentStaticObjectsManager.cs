/*
 * Keeps a registry of every EnvironmentObject in the scene, keyed by its world id, and moves their
 * models into and out of saves. Initialize must fill the registry first, because the other methods
 * work only over registered objects. Objects that are missing from a save, or that belong to a new
 * game, get their default state from their item template.
 */
using System.Collections.Generic;
using Models;
using Models.Environment;
using Models.SaveModels;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.SceneEnvironment
{
    public class EnvironmentStaticObjectsManager : MonoBehaviour
    {
        public readonly Dictionary<string, EnvironmentObject> EnviromentObjects = new Dictionary<string, EnvironmentObject>();

        public void Initialize()
        {
            var envObjects = FindObjectsOfType<EnvironmentObject>();

            foreach (var environmentObject in envObjects)
            {
                // When a world id repeats, the first object found keeps the slot and the others
                // are only logged, so they are never saved or restored.
                if (!EnviromentObjects.ContainsKey(environmentObject.GetWorldId()))
                {
                    EnviromentObjects.Add(environmentObject.GetWorldId(), environmentObject);
                }
                else
                {
                    Debug.LogWarning("Environment Object already contains : " + environmentObject.name);
                }
            }
        }

        //Models manipulations
        public Dictionary<string, EnviromentSaveModel> GetSaveModels()
        {
            var result = new Dictionary<string, EnviromentSaveModel>();
            foreach (var envModel in EnviromentObjects)
            {
                // The as cast stores null for a model that is not an EnviromentSaveModel.
                result.Add(envModel.Key, envModel.Value.GetModel() as EnviromentSaveModel);
            }

            return result;
        }

        public void SetModels(Dictionary<string, EnviromentSaveModel> saveModels)
        {
            foreach (var envModel in EnviromentObjects)
            {
                // Save entries that have no matching scene object are ignored.
                if (saveModels.ContainsKey(envModel.Key))
                {
                    envModel.Value.SetModel(saveModels[envModel.Key]);
                }
                else //if not contain in save - set default
                {
                    envModel.Value.Initialize(FactoryManager.ItemBasePool.GetItem(envModel.Value.EnviromentItemTemplateName));
                }
            }
        }

        public void SetNewGameSettings()
        {
            foreach (var envModel in EnviromentObjects)
            {
                envModel.Value.Initialize(FactoryManager.ItemBasePool.GetItem(envModel.Value.EnviromentItemTemplateName));
            }
        }
    }
}
