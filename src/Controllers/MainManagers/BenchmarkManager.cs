/*
 * Runs a frame-rate benchmark as a chain of coroutines: prepare, an idle stage, a dynamic stage
 * that moves the player along waypoints, then finish. Each stage samples FPSCounter.CurrentFps
 * once per frame, tracks min and max in a StageProperties struct, shows them on a BenchmarkPanel
 * dialog and computes an integer average at the end. Update shows the live FPS and turns the
 * player toward the current interest point that waypoint arrivals set. PrepareStage must run first
 * because it assigns the fields the other stages use.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Models.MovementObjects;
using UI;
using UnityEngine;
using Utility;

namespace Controllers.MainManagers
{
  /// <summary>
  /// Results of one stage; ToString reports min, max and average but not the duration.
  /// </summary>
  public struct StageProperties
  {
    public int DurationInSeconds;
    public int MinFps;
    public int MaxFps;
    public int AverageFps;

    public override string ToString()
    {
      return string.Format("Min = {0}; Max = {1}; Average = {2};", MinFps, MaxFps, AverageFps);
    }
  }

  [RequireComponent(typeof(FPSCounter))]
  public class BenchmarkManager : MonoBehaviour
  {
    private GameManager _gameManager;
    /// <summary>
    /// Cycle time that PrepareStage passes to GameTimeController.
    /// </summary>
    public float GameTime = 400;

    /// <summary>
    /// Public struct fields, so the stages update these stored values in place rather than copies.
    /// </summary>
    public StageProperties IdleStageProperties = new StageProperties();
    public StageProperties DynamicStageProperties = new StageProperties();

    private FPSCounter _fpsCounter;
    /// <summary>
    /// Per-frame samples for the current stage, cleared when a stage starts and averaged when it
    /// ends.
    /// </summary>
    private List<int> _stageFpsRecords;

    private PlayerViewController _player;

    /// <summary>
    /// Set by OnArriveWayPoint; while it is non-null, Update rotates the player toward it.
    /// </summary>
    private Transform _currentInterestPoint;

    private BenchmarkPanel _benchmarkView;

    /// <summary>
    /// Each yield on StartCoroutine waits for that stage to finish, which keeps the stages in
    /// strict order.
    /// </summary>
    public IEnumerator StartBenchmark()
    {
      Debug.Log("[BENCHMARK::START]");

      yield return StartCoroutine(PrepareStage());
      yield return StartCoroutine(IdleStage());
      yield return StartCoroutine(DynamicStage());
      yield return StartCoroutine(FinishStage());
    }

    private IEnumerator PrepareStage()
    {
      Debug.Log("[BENCHMARK::PrepareStage]");

      _gameManager = GameManager.Instance;
      _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
      _fpsCounter = GetComponent<FPSCounter>();
      _stageFpsRecords = new List<int>();

      // create benchmark view
      _benchmarkView = _gameManager.DisplayManager.ShowDialogView("BenchmarkPanel")
          .GetComponent<BenchmarkPanel>();

      // Min starts above any frame rate and Max at -100, so the first sample sets both.
      IdleStageProperties.DurationInSeconds = 5;
      IdleStageProperties.MinFps = int.MaxValue;
      IdleStageProperties.MaxFps = -100;

      DynamicStageProperties.DurationInSeconds = 300;
      DynamicStageProperties.MinFps = int.MaxValue;
      DynamicStageProperties.MaxFps = -100;

      GameTimeController.Instance.SetCurrentCycleTime(GameTime);

      yield return null;
    }

    private IEnumerator IdleStage()
    {
      _stageFpsRecords.Clear();

      // The loop's first check sees Time.time below endTime, so a positive duration records at
      // least one sample.
      var endTime = Time.time + IdleStageProperties.DurationInSeconds;
      while (Time.time < endTime)
      {
        // update min
        if (_fpsCounter.CurrentFps < IdleStageProperties.MinFps)
          IdleStageProperties.MinFps = _fpsCounter.CurrentFps;

        // update max
        if (_fpsCounter.CurrentFps > IdleStageProperties.MaxFps)
          IdleStageProperties.MaxFps = _fpsCounter.CurrentFps;

        _benchmarkView.IdleMinFps.text = string.Format("Min FPS: {0}", IdleStageProperties.MinFps);
        _benchmarkView.IdleMaxFps.text = string.Format("Max FPS: {0}", IdleStageProperties.MaxFps);

        _stageFpsRecords.Add(_fpsCounter.CurrentFps);

        yield return null;
      }

      int summ = 0;
      for (int i = 0; i < _stageFpsRecords.Count; i++)
      {
        summ += _stageFpsRecords[i];
      }
      // Integer division truncates: samples 59, 60 and 60 sum to 179, and 179 / 3 = 59.
      IdleStageProperties.AverageFps = summ / _stageFpsRecords.Count;

      _benchmarkView.IdleAverageFps.text = string.Format("Average FPS: {0}", IdleStageProperties.AverageFps);
    }

    private IEnumerator DynamicStage()
    {
      _stageFpsRecords.Clear();

      _benchmarkView.DynamicStageWidget.alpha = 1;

      var endTime = Time.time + DynamicStageProperties.DurationInSeconds;

      // Hides the object named PrePlacedPanelsRoot before the player starts moving.
      GameObject.Find("PrePlacedPanelsRoot").SetActive(false);

      // Movement starts before the sampling loop, so every dynamic sample is taken while the
      // player travels.
      StartMovingPlayer();

      while (Time.time < endTime)
      {
        // update min
        if (_fpsCounter.CurrentFps < DynamicStageProperties.MinFps)
          DynamicStageProperties.MinFps = _fpsCounter.CurrentFps;

        // update max
        if (_fpsCounter.CurrentFps > DynamicStageProperties.MaxFps)
          DynamicStageProperties.MaxFps = _fpsCounter.CurrentFps;

        _benchmarkView.DynamicMinFps.text = string.Format("Min FPS: {0}", DynamicStageProperties.MinFps);
        _benchmarkView.DynamicMaxFps.text = string.Format("Max FPS: {0}", DynamicStageProperties.MaxFps);

        _stageFpsRecords.Add(_fpsCounter.CurrentFps);

        yield return null;
      }

      int summ = 0;
      for (int i = 0; i < _stageFpsRecords.Count; i++)
      {
        summ += _stageFpsRecords[i];
      }
      DynamicStageProperties.AverageFps = summ / _stageFpsRecords.Count;

      _benchmarkView.DynamicAverageFps.text = string.Format("Average FPS: {0}", DynamicStageProperties.AverageFps);
    }

    private IEnumerator FinishStage()
    {
      yield return new WaitForSeconds(1);
      Debug.Log("[BENCHMARK::FinishStage]");
    }

    private void Update()
    {
      // Guarded because Update runs every frame, including before PrepareStage assigns these
      // fields.
      if (_fpsCounter != null && _benchmarkView != null)
        _benchmarkView.CurrentFps.text = _fpsCounter.CurrentFps.ToString();

      // move player head to interest point
      if (_currentInterestPoint != null)
      {
        var lookPos = Quaternion.LookRotation(_currentInterestPoint.position - _player.CachedTransform.position);
        // Slerp by 5 * deltaTime eases the turn: at 60 fps each frame covers about 8% of the
        // remaining angle.
        _player.CachedTransform.rotation = Quaternion.Slerp(_player.CachedTransform.rotation, lookPos, 5 * Time.deltaTime);
      }
    }

    private void StartMovingPlayer()
    {
      // Needs an object tagged BenchmarkWaypoint that carries a WayPointController.
      var wayPointsGO = GameObject.FindGameObjectWithTag("BenchmarkWaypoint");
      var wayPoints = wayPointsGO.GetComponent<WayPointController>();

      var movingObject = _player.gameObject.AddComponent<MovingObject>();
      // The handler is subscribed before Init and MoveTo, so the first arrival is not missed.
      movingObject.OnArriveWayPoint += OnArriveWayPoint;
      movingObject.EasingFunc = DG.Tweening.Ease.InOutCubic;
      movingObject.Init(wayPoints);

      // GetComponentInChildren returns the first WayPoint found, and the player is placed there as
      // the starting point.
      var target = wayPoints.GetComponentInChildren<WayPoint>();

      // Disables the player's PlayerViewController, sets health to 100 and places the player on
      // the first waypoint before the move.
      _player.GetComponent<PlayerViewController>().enabled = false;
      _player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue = 100;
      _player.CachedTransform.position = target.CachedTransform.position;

      movingObject.MoveTo(target);
    }

    /// <summary>
    /// The interest point is the waypoint's first child if it has one, otherwise the next
    /// waypoint's transform.
    /// </summary>
    private void OnArriveWayPoint(WayPoint wayPoint)
    {
      // look at
      if (wayPoint.CachedTransform.childCount > 0)
      {
        _currentInterestPoint = wayPoint.CachedTransform.GetChild(0);
      }
      else
      {
        _currentInterestPoint = wayPoint.NextPoint.CachedTransform;
      }
    }
  }
}
