/*
 * Binds a map place prefab instance to its GlobalMapPlace model, so that taps and position
 * conversions in GlobalMapView can get from the view to the model.
 */
using UnityEngine;
using Controllers.Map;
using Models;
using Controllers.GameScenesManagement;
using Controllers.World.GlobalWorldScripts;

namespace Controllers.GlobalMapViewScripts
{
	public class GlobalMapPlaceView : MonoBehaviour
	{
	    public float PlaceHalfWidth;
	    public float PlaceHalfHeight;

	    private GlobalMapPlace _mapPlaceDataModel;
		public Transform CachedTransform { get; private set; }

		public void SetDataModel(GlobalMapPlace mapPlace)
		{
		    _mapPlaceDataModel = mapPlace;
			// CachedTransform stays null until a model is set, because it is filled here rather
			// than in Awake.
			CachedTransform = transform;
		}

		public GlobalMapPlace GetDataModel()
		{
            return _mapPlaceDataModel;
		}
	}
}
