/*
 * Keeps a UILabel floating above TargetGo. Each frame the target is projected through the player
 * camera; the label is hidden when the target is off screen or behind the camera, and otherwise is
 * mapped into UIRoot coordinates.
 */
using UnityEngine;
using Controllers;

namespace UI.GameUi.GameWidgets
{
	public class AnimalTestText : MonoBehaviour {

		public GameManager GameManager;
		GameManager _gameManager;

		public GameObject TargetGo;
		
		
		UILabel Label;
		
		
		float height;
		float width;
		
		// Use this for initialization
		void Start () {
			
			_gameManager = GameManager.GetComponent<GameManager>();
			
			Label = GetComponent<UILabel>();
			
			// The screen size is read once, in Start.
			width = Screen.width;
			height = Screen.height;
		}
		
		// Update is called once per frame
		void Update () {
			
			
			if (TargetGo != null && GameManager != null && Label != null)
			{
				var aspectRatio = width/height;
				Vector3 screenPosition = _gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerCameraFxController.PlayerCamera.WorldToScreenPoint(TargetGo.transform.position);
				if (screenPosition.x < 0 || screenPosition.y < 0  
				    || screenPosition.x > width || screenPosition.y > height || screenPosition.z < 0)
				{
					Label.enabled = false;
					return;
				}
				    
				Label.enabled = true;
				
				// Example: on a 1920x1080 screen with activeHeight 720, y is 360 and x is 640. A
				// point at (960, 540) gives nx = ny = 0.5, which maps to (0, 0) and then to (0,
				// 100) after the upward shift.
				var nx = screenPosition.x/width;
				var ny = screenPosition.y/height;
				
				var y = UIRoot.list[0].activeHeight /2f;
				var x = y * aspectRatio;
				
				Vector2 position = new Vector2(Mathf.Lerp(-x, x, nx), Mathf.Lerp(-y, y, ny));
				position += new Vector2(0, 100);
				Label.gameObject.transform.localPosition = position;
				
			}
			    
			
		
		}
	}
}
