// Stand-in for Advanced Inspector's attributes: inspector hints the game puts on its members; they only hold what they were given.
using System;

namespace AdvancedInspector
{
	/// <summary>Shows a member in the inspector; with a member name, only while that member's value equals Condition.</summary>
	public class InspectAttribute : Attribute
	{
		public InspectAttribute()
		{
		}

		public InspectAttribute(string memberName)
		{
			MemberName = memberName;
		}

		public InspectAttribute(string memberName, bool condition)
		{
			MemberName = memberName;
			Condition = condition;
		}

		public string MemberName { get; }

		public bool Condition { get; set; } = true;

		public int Priority { get; set; }
	}

	/// <summary>Puts a member into a named, foldable group.</summary>
	public class GroupAttribute : Attribute
	{
		public GroupAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>Puts a member onto a tab; the tab is a value of the declaring class's own enum.</summary>
	public class TabAttribute : Attribute
	{
		public TabAttribute(object tab)
		{
			Tab = tab;
		}

		public object Tab { get; }
	}

	public enum HelpType
	{
		Info
	}

	/// <summary>Shows a help box with a message beside a member.</summary>
	public class HelpAttribute : Attribute
	{
		public HelpAttribute(HelpType type, string message)
		{
			Type = type;
			Message = message;
		}

		public HelpType Type { get; }

		public string Message { get; }
	}

	/// <summary>Edits a number with a slider between min and max.</summary>
	public class RangeValueAttribute : Attribute
	{
		public RangeValueAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}

		public float Min { get; }

		public float Max { get; }
	}

	/// <summary>Edits a number as an angle, snapping to the given step.</summary>
	public class AngleAttribute : Attribute
	{
		public AngleAttribute(float snap)
		{
			Snap = snap;
		}

		public float Snap { get; }
	}

	/// <summary>Shows a member without letting it be edited.</summary>
	public class ReadOnlyAttribute : Attribute
	{
	}

	/// <summary>Says whether an object reference can be unfolded in place.</summary>
	public class ExpandableAttribute : Attribute
	{
		public ExpandableAttribute(bool expandable)
		{
			Expandable = expandable;
		}

		public bool Expandable { get; }
	}

	/// <summary>Shows the members of a nested object as if they were its parent's own.</summary>
	public class DisplayAsParentAttribute : Attribute
	{
		public DisplayAsParentAttribute()
		{
		}

		public DisplayAsParentAttribute(bool displayAsParent)
		{
			DisplayAsParent = displayAsParent;
		}

		public bool DisplayAsParent { get; } = true;
	}
}
