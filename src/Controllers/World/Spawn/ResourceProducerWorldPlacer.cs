/*
 * Holds one resource producer's spot in the world: its position, the producer type name, an empty
 * flag, and a save model that carries the producer's products. It registers in the spatial cluster
 * that contains its Position. An active cluster gives it a producer of that type from the pool (or
 * a new one from a template prefab), which is placed with random scale and yaw, tilted to the
 * terrain slope, and given back its products. An inactive cluster saves the products and pushes
 * the producer back. Once OnEmptyProducer marks it empty, ActivateObject returns early, and
 * ManualUpdate does nothing, so the position stays fixed.
 */
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Spawn
{
    public class ResourceProducerWorldPlacer : IClusterObject
    {
        public GameSpaceCluster OwnerCluster;
        public Vector3 Position;
        public string ProducerType;
        public GameObject RootObject;
        public bool IsEmpty;
        
        private ResourcePlacerSaveModel _saveModel;
        
        private ResourceProducer _resourceProducer;
        
        /// <summary>
        /// A loaded model restores the state; otherwise InitSaveModel must run before GetSaveModel
        /// or ActivateObject.
        /// </summary>
        public ResourceProducerWorldPlacer(PlacerBaseSaveModel saveModel = null)
        {
            _saveModel = saveModel as ResourcePlacerSaveModel;
            if (_saveModel != null)
            {
                IsEmpty = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                ProducerType = _saveModel.ObjectName;
            }
            
        }

        public void InitSaveModel()
        {
            _saveModel = new ResourcePlacerSaveModel();

            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            _saveModel.ObjectName = ProducerType;
        }

        public ResourcePlacerSaveModel GetSaveModel()
        {
            if (_resourceProducer != null)
            {
                // Products are read from the live producer only while one is out; otherwise the
                // last stored products are kept.
                _saveModel.Products = _resourceProducer.GetPlacerState();
            }
            _saveModel.PlacerEmpty = IsEmpty;
            
            return _saveModel;
        }
        
        public void ActivateObject()
        {
            if(IsEmpty)
                return;
            
            var producerTemplate = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);

            // An unknown type name spawns nothing.
            if(producerTemplate == null)
                return;
            
            // The pool key is ProducerType, the same key DeactivateObject pushes under.
            _resourceProducer = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(ProducerType) as ResourceProducer;
            
            if (_resourceProducer == null)
            {
                // With a single entry index 0 is used; with more, integer Range picks an index
                // from 0 to Count-1.
                string prefab = producerTemplate.DefaultPrefab.Count <= 1
                    ? producerTemplate.DefaultPrefab[0]
                    : producerTemplate.DefaultPrefab[UnityEngine.Random.Range(0, producerTemplate.DefaultPrefab.Count)];
                
                _resourceProducer = AssetResourcesManager.InstantiateFromReference(prefab).GetComponent<ResourceProducer>();
                _resourceProducer.Initialize();
            }

            var producerTransform = _resourceProducer.GetCachedTransform();
            
            producerTransform.parent = RootObject.transform;
            producerTransform.position = Position;
            // Scale and yaw are drawn again on every activation, so the same spot can look
            // different after it comes back.
            producerTransform.localScale = Vector3.one * UnityEngine.Random.Range(1.0f, 1.7f);
            producerTransform.localRotation = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.up);

            var collider = producerTransform.GetComponent<Collider>();

            if (collider != null)
            {
                // Tilts the turned node by the terrain's slope between the collider's bounds
                // corners, keeping its yaw, so the node follows the slope.
                var maxPoint = new Vector3(collider.bounds.max.x, Terrain.activeTerrain.SampleHeight(collider.bounds.max),
                    collider.bounds.max.z);
                var minPoint = new Vector3(collider.bounds.min.x, Terrain.activeTerrain.SampleHeight(collider.bounds.min),
                    collider.bounds.min.z);
                
                // If the corner heights differ by 1 over a horizontal span of (2,0,2), the slope
                // is (2,1,2) and the tilt is about 19.5 degrees.
                var slope = maxPoint - minPoint;
                producerTransform.rotation = Quaternion.FromToRotation(new Vector3(slope.x, 0f, slope.z), slope) * producerTransform.rotation;
            }

            // The placer is set before the state is restored, so the producer can call
            // OnEmptyProducer back on this placer.
            _resourceProducer.SetCurrentPlacer(this);
            _resourceProducer.RestoreState(_saveModel.Products);
        }
        
        public void DeactivateObject()
        {
            if (_resourceProducer != null)
            {
                // Products are saved before the push, because the reference is cleared right
                // after.
                _saveModel.Products = _resourceProducer.GetPlacerState();
                
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(ProducerType, _resourceProducer);
                _resourceProducer = null;
            }
        }

        public void ManualUpdate(float timeDelta)
        {
            
        }
        
        public Vector3 GetPosition() { return Position; }

        
        
        public void UpdateOwnerCluster()
        {
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                    OwnerCluster.RemoveClusterObject(this);

                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddClusterObject(this);
                
                
                if (!OwnerCluster.IsActive)
                {
                    DeactivateObject();
                }
                else
                {
                    // An empty placer is not reactivated, even in an active cluster.
                    if(!IsEmpty && _resourceProducer == null)
                        ActivateObject();
                }                
            }                
        }

        public void OnEmptyProducer(bool needHide)
        {
            IsEmpty = true;
            _saveModel.PlacerEmpty = IsEmpty;
            
            if (needHide)
            {
                // The effect plays before DeactivateObject, which pools the producer and clears
                // the reference; with needHide false the producer stays in the scene.
                _resourceProducer.PlayDestroyVfx();
                DeactivateObject();
            }
        }
    }
}
