/*
 * Keeps one life form's spawn slot for as long as that slot exists. A save model holds the slot's
 * position, name, health and empty flag, and the placer registers in the spatial cluster that
 * contains its Position. When that cluster is active, the placer pulls a pooled or new life form
 * into the scene; when it is inactive, the placer copies the form's health and alive state into
 * the save model and pushes the form back to the pool. SetDefaultModel or SetSaveModel must run
 * before ActivateObject, GetSaveModel or IsKilled, because these read _saveModel and _template.
 * While a form is out, ManualUpdate drives it and, every five seconds, takes back its position and
 * rechecks the cluster, so a form that wanders can move to another cluster or be despawned.
 */
using System;
using Controllers.Characters.LifeForm;
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using UI.UiHelpScripts;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Spawn
{
    public class BasicLifeFormSpawnPlacer : IClusterObject
    {
        /// <summary>
        /// Raised at the end of every DeactivateObject call, including calls where no form was
        /// spawned.
        /// </summary>
        public Action<BasicLifeFormSpawnPlacer> OnPlacerDisable;
        
        private LifeFormPlacerSaveModel _saveModel;

        private BasicLifeFormTemplate _template;

        private readonly GameObject _root;
        private readonly ObjectPoolController _poolController;
        private readonly GameSpaceManager _spaceManager ;

        private BasicLifeForm _spawnedForm;
        /// <summary>
        /// Seconds left until the next position sync and cluster check; it is set back to 5 after
        /// each check.
        /// </summary>
        private float _timer = 5;

        
        // get set
        public Vector3 Position { get; set; }

        public BasicLifeFormsSpawnZone LinkedZone { get; set; }
        public BasicLifeFormType FormType { get; private set; }
        public GameSpaceCluster OwnerCluster { get; private set; }
        /// <summary>
        /// Reads the save model, so the value changes only when UpdateSaveModel runs, which is on
        /// GetSaveModel or DeactivateObject while a form is spawned.
        /// </summary>
        public bool IsKilled { get {return _saveModel.PlacerEmpty; } }


        public BasicLifeFormSpawnPlacer(GameObject root)
        {
            _root = root;
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _spaceManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager;
        }
        
        
//////// Init and Save-Restore
        public void SetDefaultModel(BasicLifeFormType type)
        {
            FormType = type;
            _template = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(FormType);
            _saveModel = new LifeFormPlacerSaveModel();
            // Position must already be set at this point, because it is copied into the new save
            // model here.
            _saveModel.Position = Position;
            _saveModel.ObjectName = _template.LifeFormName;
            _saveModel.Health = _template.HealthPoints;
        }

        public void SetSaveModel(LifeFormPlacerSaveModel saveModel)
        {
            _saveModel = saveModel;
            // Gets the type back from the stored name, which SetDefaultModel filled with the
            // template's LifeFormName.
            FormType = FactoryManager.BasicLifeFormTemplatesPool.GetAnimalTypeByString(_saveModel.ObjectName);
            Position = _saveModel.Position;
            _template = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(FormType);
        }
        
        public LifeFormPlacerSaveModel GetSaveModel()
        {
            // With no form spawned, the save model still holds what was stored at the last
            // deactivation or load.
            if (_spawnedForm != null)
            {
                UpdateSaveModel();
            }
            
            return _saveModel;
        }
        
        private void UpdateSaveModel()
        {
            // Needs a spawned form; both callers check _spawnedForm before calling.
            _saveModel.PlacerEmpty = !_spawnedForm.IsAlive();
            _saveModel.Health = _spawnedForm.GetCurrentHp();
        }
        
        
        
////////////
        public void ManualUpdate(float delta)
        {
            if (_spawnedForm != null)
            {
                _spawnedForm.ManualUpdate(delta);
                
                _timer -= delta;
                if(_timer < 0) 
                {
                    // Copies the form's live position into Position so the cluster check below
                    // uses where the form now is.
                    Position = _spawnedForm.NavigationAgent.CachedTransform.position;
                    UpdateOwnerCluster();
                    _timer = 5;
                }
                
            }                
        }
        
            
        // Spawn/Pull
        public void ActivateObject()
        {
            if (!IsKilled)
            {
                _spawnedForm = GetBasicLifeFormInstance();
                _spawnedForm.SelfZone = LinkedZone;
                _spawnedForm.PlaceIn(Position);
                // Health is set after placing, so a form taken from the pool starts at the saved
                // HP and not at its template's HP.
                _spawnedForm.SetCurrentHp(_saveModel.Health);
            }
        }

        public void DeactivateObject()
        {
            if (_spawnedForm != null)
            {
                // The form's state is read before PushToPull, because PushToPull clears
                // _spawnedForm.
                UpdateSaveModel();
                PushToPull();
            }
            
            OnPlacerDisable?.Invoke(this);
        }

        public Vector3 GetPosition()
        {
            return Position;
        }
        
        
        
        
        
////////////
        public void UpdateOwnerCluster()
        {
            // Runs only when there is no cluster yet or the position has left the current one;
            // inside the same cluster, a change in the cluster's active state does nothing here.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                    OwnerCluster.RemoveClusterObject(this);

                OwnerCluster = _spaceManager.FastClusterSearch(Position);
                OwnerCluster.AddClusterObject(this);
                
                
                // The new cluster decides the outcome: an inactive one despawns the form, and an
                // active one spawns a form if none is out.
                if (!OwnerCluster.IsActive)
                {
                    DeactivateObject();
                }
                else
                {
                    if (_spawnedForm == null)
                        ActivateObject();
                }            
            }                
        }
        
        public void RemoveFromOwnerCluster()
        {
            if(OwnerCluster != null)
                OwnerCluster.RemoveClusterObject(this);
        }




//////// additional functions
        
        private BasicLifeForm GetBasicLifeFormInstance()
        {
            // The pool is keyed by LifeFormName, the same key PushToPull uses through the form's
            // own template.
            BasicLifeForm res = _poolController.Pop(_template.LifeFormName) as BasicLifeForm;
            
            if (res == null)
            {
                // Only new instances get Initialize and OnObjectGetFromPull; a popped form is
                // reused as it comes from the pool.
                res = AssetResourcesManager.InstantiateFromReference(_template.LifeFormPrefab).GetComponent<BasicLifeForm>();
                res.Initialize(_template);
                res.OnObjectGetFromPull();
            }

            res.GetCachedTransform().SetParent(_root.transform);
            return res;
        }

        private void PushToPull()
        {
            _poolController.Push(_spawnedForm.BasicLifeFormTemplate.LifeFormName, _spawnedForm);
            _spawnedForm = null;
        }

    }
}
