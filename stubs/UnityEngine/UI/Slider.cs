// Stand-in for UnityEngine.UI.Slider: a value kept between 0 and maxValue; each change invokes onValueChanged.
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

		/// <summary>
		/// Lower bound fixed at 0 here, unlike Unity's Slider, whose minValue is settable.
		/// </summary>
		private const float MinValue = 0f;

		private float _maxValue = 1f;
		private float _value;

		public SliderEvent onValueChanged { get; } = new SliderEvent();

		public float maxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				Set(_value);
			}
		}

		public virtual float value
		{
			get { return _value; }
			set { Set(value); }
		}

		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, MinValue, _maxValue);
			if (_value == newValue)
			{
				return;
			}
			_value = newValue;
			onValueChanged.Invoke(newValue);
		}
	}
}
