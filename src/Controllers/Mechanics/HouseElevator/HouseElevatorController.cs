/*
 * Moves an elevator car along a vertical chain of construction pieces, with one waypoint per
 * floor. UpdateFloorsData walks the chain upward from the foundation, numbers the floors 0 to
 * _maxFoorId and gives their waypoints to MovingObject. Every arrival that MovingObject reports
 * goes to OnTargetWaypointReached, which updates _currentFloorId and then either starts the next
 * one-floor hop through SetState or stops. Cabin buttons come in through ChangeStateByButton and
 * floor calls through CallUpToFloor. Setup runs from Initialize, or, for a restored construction,
 * once ConstructionRestoreFinished is published after SetModel subscribes to it.
 */
using Controllers.MainManagers.EventBus;
using Models;
using Models.Interactive.Electricity;
using Models.MapConstructions;
using Models.MovementObjects;
using Models.SaveModels.NewSaveSystem;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorController : GameObjectIndependentComponent, ISubscriber
    {
        /// <summary>
        /// Highest floor id found by UpdateFloorsData. Floors are numbered without gaps from 0, the
        /// foundation, up to this value.
        /// </summary>
        private int _maxFoorId;
        /// <summary>
        /// Floor the car is at or last reached. CallUpToFloor sets it to the destination before the
        /// car moves, so during MovingToFloor it holds the target, not the position.
        /// </summary>
        private int _currentFloorId;

        /// <summary>
        /// Keyed by FloorId and rebuilt from scratch by each UpdateFloorsData call.
        /// </summary>
        public Dictionary<int, HouseElevatorFloor> Floors;

        /// <summary>
        /// Resolved on the first UpdateFloorsData and reused by later rebuilds, so the foundation
        /// floor keeps id 0.
        /// </summary>
        private ConstructionObject _elevatorFoundation;
        private HouseElevatorFloor _foundationFloor;

        public HouseElevatorState State;
        public MovingObject MovingObject;

        /// <summary>
        /// Path for a newly built elevator. A restored one is set up by ReceiveMessage instead.
        /// </summary>
        public override void Initialize(TemplateBase template)
        {
            InitializeMainData();
        }

        /// <summary>
        /// Only subscribes. Setup waits until the restore-finished message reaches ReceiveMessage.
        /// </summary>
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, this);
        }

        // Из-за того, что объекты постройки не создаются, а восстанавливаются из БД, создание контроллера происходит очень рано и порядок ссылок нарушается - подписываемся на событие
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            MovingObject.Init(GameManager.Instance.DataManager.MainGameLogic.LevelManager.WayPointController);
            // Every waypoint arrival drives the state machine in OnTargetWaypointReached.
            MovingObject.OnArriveWayPoint += OnTargetWaypointReached;

            // A fresh dictionary replaces any earlier one before the floors are rebuilt.
            Floors = new Dictionary<int, HouseElevatorFloor>();
            UpdateFloorsData();

            State = HouseElevatorState.Stop;
        }

        // Определяет этаж с учетом позиции лифта
        private int SearchCurrentFloorId()
        {
            // Sentinel larger than any expected squared distance. If Floors is empty the method
            // returns floor 0.
            float minDist = 10000000f;
            int currentLvlId = 0;
            Vector3 position = transform.position;
            foreach (var floor in Floors)
            {
                // Squared distance keeps the same ordering without a square root. Example: car at
                // y=3 with waypoints at y=0 and y=4 gives 9 and 1, so the car is on the second
                // floor.
                float dist = (floor.Value.WayPoint.CachedTransform.position - position).sqrMagnitude;
                if (dist < minDist)
                {
                    minDist = dist;
                    currentLvlId = floor.Value.FloorId;
                }
            }

            return currentLvlId;
        }

        // Событие, срабатывающее каждый раз при достижении лифтом waypoint'a, необходимо его получить (чтобы узнать этаж) и затем сменить состояние лифта в соответствии с просьбой пользователя
        private void OnTargetWaypointReached(WayPoint wayPoint)
        {

            // Maps the waypoint back to its floor. If none matches, _currentFloorId keeps its
            // previous value.
            foreach (var floor in Floors)
            {
                if (floor.Value.WayPoint.Equals(wayPoint))
                {
                    _currentFloorId = floor.Value.FloorId;
                    break;
                }
            }

            switch (State)
            {
                case HouseElevatorState.MovingUp:
                    // Up travel is a chain of one-floor hops. With _maxFoorId 3, arriving at 2
                    // starts the hop to 3, and arriving at 3 stops.
                    SetState(_currentFloorId == _maxFoorId ? HouseElevatorState.Stop : HouseElevatorState.MovingUp);
                    break;
                case HouseElevatorState.MovingDown:
                    // Down travel mirrors this and ends at the foundation, floor 0.
                    SetState(_currentFloorId == 0 ? HouseElevatorState.Stop : HouseElevatorState.MovingDown);
                    break;
                case HouseElevatorState.MovingToFloor:
                    SetState(HouseElevatorState.Stop);
                    break;
                // Stopping does not cancel the current move. The car finishes the hop to the
                // waypoint it was heading for and stops there.
                case HouseElevatorState.Stopping:
                    SetState(HouseElevatorState.Stop);
                    break;
            }
        }
        #region Calls
        /// <summary>
        /// Sets State directly instead of going through SetState, so arrival at the called floor's
        /// waypoint ends in Stop.
        /// </summary>
        public void CallUpToFloor(HouseElevatorFloor targetFloor)
        {
            _currentFloorId = targetFloor.FloorId;
            State = HouseElevatorState.MovingToFloor;
            MovingObject.MoveTo(targetFloor.WayPoint);
        }
        public void ChangeStateByButton(HouseElevatorButtonType buttonType)
        {
            switch (buttonType)
            {
                case HouseElevatorButtonType.Up:
                    SetState(HouseElevatorState.MovingUp);
                    break;
                case HouseElevatorButtonType.Down:
                    SetState(HouseElevatorState.MovingDown);
                    break;
                case HouseElevatorButtonType.Stop:
                    // Pressing Stop while stopped or already stopping is ignored.
                    if (State != HouseElevatorState.Stop && State != HouseElevatorState.Stopping)
                    {
                        SetState(HouseElevatorState.Stopping);
                    }
                    break;
            }
        }
        #endregion

        // Устанавливаем новое состояние лифта, изменяем целевой Waypoint
        private void SetState(HouseElevatorState newState)
        {
            int targetFloor = 0;
            switch (newState)
            {
                case HouseElevatorState.MovingUp:
                    // Targets only the adjacent floor. At the top floor the target exceeds
                    // _maxFoorId, so the call changes neither state nor movement.
                    targetFloor = _currentFloorId + 1;
                    if (targetFloor <= _maxFoorId)
                    {
                        if (Floors.ContainsKey(targetFloor))
                        {
                            MovingObject.MoveTo(Floors[targetFloor].WayPoint);
                        }

                        State = HouseElevatorState.MovingUp;
                    }

                    break;
                case HouseElevatorState.MovingDown:
                    // Same for down: from floor 0 the target is -1, so nothing changes.
                    targetFloor = _currentFloorId - 1;
                    if (targetFloor >= 0)
                    {
                        if (Floors.ContainsKey(targetFloor))
                        {
                            MovingObject.MoveTo(Floors[targetFloor].WayPoint);
                        }

                        State = HouseElevatorState.MovingDown;
                    }

                    break;
                // The remaining states are only recorded and do not move the car.
                case HouseElevatorState.MovingToFloor:
                    State = HouseElevatorState.MovingToFloor;
                    break;
                case HouseElevatorState.Stop:
                    State = HouseElevatorState.Stop;
                    break;
                case HouseElevatorState.Stopping:
                    State = HouseElevatorState.Stopping;
                    break;
            }
        }

        // Обновляем этажи лифта, учитывая факт уже установленных объектов постройки
        private void UpdateFloorsData()
        {
            // Full rebuild. Ids are handed out again from 0 on each call.
            Floors.Clear();
            _maxFoorId = 0;
            // The foundation is the parent construction of this object's ConstructionCustomObject,
            // and its floor component is bound to this controller.
            if (_elevatorFoundation == null)
            {
                var component = gameObject.GetComponent<ConstructionCustomObject>();
                _elevatorFoundation = component.Parent;
                _foundationFloor = GetFloor(_elevatorFoundation);
                _foundationFloor.ElevatorController = this;
                _foundationFloor.FloorId = _maxFoorId;
            }

            Floors.Add(_foundationFloor.FloorId, _foundationFloor);
            var currentFloor = _elevatorFoundation;

            // Each stacked "elevator_shaft" piece becomes the next floor. A foundation with two
            // shafts above it gives floors 0, 1 and 2 and a _maxFoorId of 2.
            while (currentFloor.GetObjectInPlacerType("elevator_shaft") != null)
            {
                _maxFoorId++;
                // The floor component is taken from the shaft piece just found.
                currentFloor = currentFloor.GetObjectInPlacerType("elevator_shaft");
                var shaftFloor = GetFloor(currentFloor);
                shaftFloor.ElevatorController = this;
                shaftFloor.FloorId = _maxFoorId;
                Floors.Add(shaftFloor.FloorId, shaftFloor);
            }

            List<WayPoint> newWayPoints = new List<WayPoint>();
            foreach (var floor in Floors)
            {
                newWayPoints.Add(floor.Value.WayPoint);
            }

            // MovingObject travels only between the waypoints of the floors just found.
            MovingObject.LinkedWayPoints = newWayPoints.ToArray();

            // Renumbering can change which id the car's position maps to, so the current floor is
            // derived again from position.
            _currentFloorId = SearchCurrentFloorId();
        }

        /// <summary>
        /// Reuses the floor component on the construction or adds one, so every piece in the chain
        /// has a floor.
        /// </summary>
        private HouseElevatorFloor GetFloor(ConstructionObject floorObj)
        {
            HouseElevatorFloor houseElevatorFloor = floorObj.GetComponent<HouseElevatorFloor>();
            if (houseElevatorFloor == null)
            {
                houseElevatorFloor = floorObj.gameObject.AddComponent<HouseElevatorFloor>();
            }

            return houseElevatorFloor;
        }

        // Если изменились этажи объектов постройки, лифту необходимо знать об этом и обновить информацию
        public void OnElevatorShaftChanged()
        {
            // Renumbers the floors and replaces the waypoint list, but leaves State as it was.
            UpdateFloorsData();
        }

        // Отписываемся от событий, чтобы не было исключений при игре с отладчиком, в финальной версии не обязательно
        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.ConstructionRestoreFinished, this);
        }
    }
}
