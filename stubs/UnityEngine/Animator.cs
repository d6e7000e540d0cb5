// Stand-in of Unity's UnityEngine.Animator for running the game here: it keeps the parameters,
// triggers, speed and the state last played that it is given, and animates nothing. A trigger is a
// bool parameter that stays set until ResetTrigger, so GetBool reads it as in Unity. There is no
// skeleton: every bone is the animator's own object.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Chest = 8
    }

    /// <summary>
    /// The state of an animator layer: the state last played and where in it, which stays as
    /// played since nothing runs.
    /// </summary>
    public struct AnimatorStateInfo
    {
        internal string Name;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return Name == name;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private AnimatorStateInfo _currentState;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public void SetTrigger(string name)
        {
            _bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            _bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>
        /// Makes the named state current at the given normalized time (its start when none is
        /// given).
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _currentState = new AnimatorStateInfo
            {
                Name = stateName,
                normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return _currentState;
        }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            return transform;
        }
    }
}
