using Controllers.Characters.LifeForm.Pet;
using Models;
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.World
{
    /// <summary>
    /// The doghouse the player places: a fresh one spawns its dog at SpawnPosition, a loaded one
    /// brings its saved dog back. The dog is saved with the doghouse and goes when it goes.
    /// </summary>
    public class DoghouseController : GameObjectIndependentComponent
    {
        /// <summary>
        /// The template of its dog in ModelsData.Pets.
        /// </summary>
        public string PetName = "dog";
        public Transform SpawnPoint;

        private DogPet _dog;

        public Vector3 SpawnPosition
        {
            get { return SpawnPoint.position; }
        }

        public override void Initialize(TemplateBase template)
        {
            CreateDog().Initialize(ModelsManager.ModelsData.Pets[PetName]);
        }

        public override ComponentOfSaveModel GetModel()
        {
            var saveModel = new DoghouseSaveModelComponent();
            saveModel.PetSaveModel = _dog.GetSaveModel();
            return saveModel;
        }

        /// <summary>
        /// A save without the doghouse's part gives a fresh dog.
        /// </summary>
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var doghouseSaveModel = saveModel.GetComponentByType(DoghouseSaveModelComponent.StringName) as DoghouseSaveModelComponent;
            if (doghouseSaveModel == null)
            {
                Initialize(null);
                return;
            }

            CreateDog().SetSaveModel(doghouseSaveModel.PetSaveModel);
        }

        public override void OnManualDestroy()
        {
            if (_dog != null)
            {
                _dog.ManualDestroy();
                _dog = null;
            }
        }

        private DogPet CreateDog()
        {
            var dogObject = AssetResourcesManager.InstantiateFromReference(ModelsManager.ModelsData.Pets[PetName].PrefabName);
            dogObject.transform.position = SpawnPosition;
            _dog = dogObject.GetComponent<DogPet>();
            // The dog needs its doghouse before it is restored: a roaming dog comes back at it.
            _dog.SelfDoghouse = this;
            return _dog;
        }
    }
}
