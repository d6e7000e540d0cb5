using UnityEngine;
using Controllers.Characters.PlayerControllers;

namespace Models
{
	/// <summary>
	/// Скрипт предназначен для перенаправления события анимаци во ViewController
	/// </summary>
	public class AnimationEventResender : MonoBehaviour {

		/// <summary>
		/// This is the player controller that receives forwarded animation events.
		/// </summary>
		public PlayerViewController Pvc;
		
		public void OnReloadFinished()
		{
			
		}
	}
}
