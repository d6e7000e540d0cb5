/*
 * Per-creature values. Health is clamped from 0 to the template's maximum, and Interest and Worry
 * from 0 to 1: Worry 0.9 plus 0.2 stays 1.0, and Health 5 minus 15 becomes 0. SetDefault, called
 * by the constructor and on pool restore, resets to full health, Interest 1 and Worry 0.
 */
using Models;
using UnityEngine;

namespace Controllers.Characters.LifeForm
{
    /// <summary>
    /// Stats of lifeform.
    /// </summary>
    public class LifeFormStats
    {
        public float Health
        {
            get
            {
                return _health;
            }

            set
            {
                _health = Mathf.Clamp(value, 0.0f, _maxHealth);
            }
        }

        /// <summary>
        /// Interest about something that in they.
        /// </summary>
        public float Interest
        {
            get
            {
                return _interest;
            }

            set
            {
                _interest = Mathf.Clamp01(value);
            }
        }
        /// <summary>
        /// i am afraid!
        /// </summary>
        public float Worry
        {
            get
            {
                return _worry;
            }
            set
            {
                _worry = Mathf.Clamp01(value);
            }
        }

        private float _health;
        private float _interest;
        private float _worry;
        /// <summary>
        /// Read once from the template in the constructor; later template changes do not affect the
        /// cap.
        /// </summary>
        private readonly float _maxHealth;

        public LifeFormStats(BasicLifeFormTemplate template)
        {
            _maxHealth = template.HealthPoints;
            SetDefault();
        }

        public void SetDefault()
        {
            // Writes the fields directly, skipping the setters; these values are already in range.
            _health = _maxHealth;
            _interest = 1.0f;
            _worry = 0.0f;
        }
    }
}
