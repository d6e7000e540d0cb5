/*
 * Lowers a box under a parachute at a fixed drift until it first touches something, then hides the
 * parachute and hands the box to physics gravity.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Models
{
	public class AirdropBoxController : MonoBehaviour {

        
		public GameObject ParachuteObj;
		public Rigidbody RigBody;
		private Transform _cachedTransform;
		private bool _grounded;

		private Vector3 _fallSpeed;

		// Use this for initialization
		void Start ()
		{
			ParachuteObj.SetActive(true);

			RigBody.useGravity = false;
			RigBody.mass = 0;

			_cachedTransform = transform;

			_fallSpeed = new Vector3(0.02f, -4, 0.01f);
		}
	
		// Update is called once per frame
		void Update () {

			if (!_grounded)
			{
				// Moves 4 units down per second, so at 60 frames per second that is about 0.067
				// per frame.
				_cachedTransform.localPosition += _fallSpeed*Time.deltaTime;
			}
		}

		private void OnCollisionEnter(Collision obj)
		{
			if (!_grounded)
			{
				_grounded = true;
				ParachuteObj.SetActive(false);

				RigBody.useGravity = true;
				RigBody.mass = 10;
			} 
		}
	}
}
