// Stand-in for UnityEngine.UI.Slider (Unity engine, not rebuilt).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;

        private float m_MaxValue = 1f;

        private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { SetLimit(ref m_MinValue, value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { SetLimit(ref m_MaxValue, value); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        /// <summary>A new minValue or maxValue clamps the value again.</summary>
        private void SetLimit(ref float limit, float value)
        {
            if (limit == value)
            {
                return;
            }
            limit = value;
            Set(m_Value, true);
        }

        /// <summary>Clamps to minValue..maxValue; fires onValueChanged when the value changes.</summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            // Unlike Unity's Slider, which also moves its fill and handle rects, only the value
            // and onValueChanged change here.
            m_Value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
