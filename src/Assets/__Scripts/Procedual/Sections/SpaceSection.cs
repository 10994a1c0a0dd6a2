/*
 * Defines a code-created spacer section of a given length that does nothing when the section is
 * created.
 */
namespace _WildCity.Procedual.Sections
{
	[CodeOnly]
	public class SpaceSection : Section
	{
		private int _length;

		public SpaceSection(int length)
		{
			_length = length;
		}

		#region Implements Section

		public override int Length
		{
			get
			{
				// Non-positive lengths fall back to 10, so new SpaceSection(0) is 10 rows long.
				return _length <= 0 ? 10 : _length;
			}
		}

		internal protected override void OnCreateSection()
		{
		}
		#endregion
	}
}
