// Stand-in for UnityEngine.UI.Slider: a value kept between minValue and maxValue.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public float minValue = 0, maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();
		float _value;

		/// <summary>Clamped to the range; a change invokes onValueChanged, as in Unity.</summary>
		public float value
		{
			get => _value;
			set
			{
				float v = Math.Clamp(value, minValue, maxValue);
				if (v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
