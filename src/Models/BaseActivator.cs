/*
 * Mirrors a linked object's on/off state: Init copies its current state, then follows each
 * OnStateChanged through UpdateActivatorState, which subclasses can override.
 */
using Controllers;
using UnityEngine;
namespace Models
{
	public class BaseActivator : MonoBehaviour
	{
		public BaseActivatedObject LinkedObject;
		protected bool _activatorState;

		public virtual void Init(Controllers.GameManager gameManager)
		{
			if (LinkedObject != null)
			{
				LinkedObject.OnStateChanged += OnLinkedObjectStateChanged;
				UpdateActivatorState(LinkedObject.ActivatedState);
			}
		}

		protected virtual void UpdateActivatorState(bool state)
		{
			_activatorState = state;
		}

		private void OnLinkedObjectStateChanged(bool state)
		{
			UpdateActivatorState(state);
		}
	}
}
