// Stand-in for UnityEngine.UI.Toggle: isOn, flipped by a click when active and interactable; each change invokes onValueChanged. In a ToggleGroup one toggle stays on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool _isOn;
		private ToggleGroup _group;

		public ToggleEvent onValueChanged { get; } = new ToggleEvent();

		public ToggleGroup group
		{
			get { return _group; }
			set
			{
				if (_group != null)
				{
					_group.UnregisterToggle(this);
				}
				_group = value;
				if (_group != null && IsActive())
				{
					_group.RegisterToggle(this);
					if (_isOn)
					{
						_group.NotifyToggleOn(this);
					}
				}
			}
		}

		public bool isOn
		{
			get { return _isOn; }
			set { Set(value); }
		}

		// Turning on turns the group's other toggles off (their callbacks first); the group's last toggle on stays on.
		private void Set(bool value)
		{
			if (_isOn == value)
			{
				return;
			}
			if (_group != null && IsActive())
			{
				if (!value && !_group.AnyOtherToggleOn(this))
				{
					return;
				}
				if (value)
				{
					_isOn = true;
					_group.NotifyToggleOn(this);
					onValueChanged.Invoke(true);
					return;
				}
			}
			_isOn = value;
			onValueChanged.Invoke(value);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (_group != null)
			{
				_group.RegisterToggle(this);
			}
		}

		protected override void OnDisable()
		{
			if (_group != null)
			{
				_group.UnregisterToggle(this);
			}
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}
	}
}
