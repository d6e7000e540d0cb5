using Controllers.MainManagers.EventBus;
using Models;
using Models.Interactive.Electricity;
using Models.MapConstructions;
using Models.MovementObjects;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.Mechanics.HouseElevator
{
    //Есть опасения, что при перезагрузке порядок подключения компонентов так же изменится и FloorId тоже. Если так, то все чудо-системы такого типа необходимо делать с помощью индетификаторов
    public class HouseElevatorFloor : GameObjectIndependentComponent, ISubscriber
    {
        /// <summary>
        /// Assigned by the elevator controller from the piece's position in the shaft chain, not
        /// stored on the piece.
        /// </summary>
        public int FloorId;
        public WayPoint WayPoint;

        private HouseElevatorController _elevatorController;
        /// <summary>
        /// Setting the controller also links this floor's activator to the elevator, so a floor
        /// call reaches this lift.
        /// </summary>
        public HouseElevatorController ElevatorController
        {
            get { return _elevatorController; }
            set
            {
                _elevatorController = value;
                // Requires Activator to be assigned; a missing activator throws here.
                Activator.LinkedObject = value.GetComponent<HouseElevatorActivatedObject>();
            }
        }

        public InteractiveActivator Activator;

        private ConstructionObject _construction;

        /// <summary>
        /// A freshly placed piece tells the elevator below it to rebuild its floors so the new
        /// level appears at once.
        /// </summary>
        public override void Initialize(TemplateBase template)
        {
            InitializeMainData();
            var parentElevatorShaft = _construction.ParentPlacer.MainObject.GetComponent<HouseElevatorFloor>();
            // Restored pieces may not have a controller yet; they are picked up when the
            // controller rebuilds after restore.
            if (parentElevatorShaft != null && parentElevatorShaft.ElevatorController != null)
            {
                parentElevatorShaft.ElevatorController.OnElevatorShaftChanged();
            }
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, this);
        }

        // Из-за того, что объект постройки не создается, а восстанавливается из БД, создание компонента происходит очень рано и порядок ссылок нарушается - подписываемся на событие
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            _construction = GetComponent<ConstructionObject>();
            if (_construction != null)
            {
                // Subscribed from both Initialize and the restore event, the handler can be
                // attached twice.
                _construction.OnConstructionDestroy += OnMainObjectDestroy;
            }
        }

        // Отписываемся от событий, чтобы не было исключений при игре с отладчиком, в финальной версии не обязательно
        private void OnDestroy()
        {
            if (_construction != null)
            {
                _construction.OnConstructionDestroy -= OnMainObjectDestroy;
            }
            EventBus.Instance.Unsubscribe(Topic.ConstructionRestoreFinished, this);
        }

        // Каскадное уничтожение объекта постройки и обновление данных в лифте. В данном случае лифт - цепочка объектов постройки
        private void OnMainObjectDestroy()
        {
            if (_construction != null)
            {
                var elevatorShaft = _construction.GetObjectInPlacerType("elevator_shaft");

                if (elevatorShaft != null)
                {
                    elevatorShaft.ManualDestroy();
                }

                // The elevator rebuilds after the pieces above are gone, so its table never keeps
                // the destroyed floors.
                if (ElevatorController != null)
                {
                    ElevatorController.OnElevatorShaftChanged();
                }

            }
        }
    }
}
