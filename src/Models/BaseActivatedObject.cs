/*
 * Base for objects with an on/off state. Init resets the state to off without raising the event;
 * Activate toggles the state and SetState sets it. Both raise OnStateChanged before calling the
 * subclass's OnActivate.
 */
using Controllers;
using UnityEngine;
namespace Models
{
	public abstract class BaseActivatedObject : MonoBehaviour
	{
		public delegate void OnActivatedObjectStateChanged(bool state);
		public event OnActivatedObjectStateChanged OnStateChanged;
		public bool ActivatedState { get; protected set; }

		protected Transform _cachedTransform;
		
		protected Controllers.GameManager _gameManager;
		
		public void Init(Controllers.GameManager gameManager)
		{
			ActivatedState = false;
			_cachedTransform = transform;
			_gameManager = gameManager;
			OnInit();
		}
		
		protected virtual void OnInit()
		{
			
		}

		//Активации объекта
		public void Activate(BaseActivator activator = null)
		{
			ActivatedState = !ActivatedState;
			if (OnStateChanged != null)
			{
				OnStateChanged(ActivatedState);
			}
			if (activator != null)
			{
				OnActivate(activator);
			}
			else
			{
				// Without an activator, OnActivate gets its null default.
				OnActivate();
			}
		}

		public void SetState(bool activateState)
		{
			ActivatedState = activateState;
			if (OnStateChanged != null)
			{
				OnStateChanged(ActivatedState);
			}
            // SetState raises the event and calls OnActivate even when the value does not change.
            OnActivate();
		}
		
		//Метод переопределющии поведение объекта при активации.
		protected abstract void OnActivate(BaseActivator activator = null);
	}
}
