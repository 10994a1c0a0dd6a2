/*
 * Records, on creation, the row just past this vertical section's end in the shared continuous
 * parameters, after the base creation step has run.
 */
namespace _WildCity.Procedual.Sections
{
    public class VerticalSectionBase : RandomLengthSection
    {
        internal protected override void OnCreateSection()
        {
            base.OnCreateSection();
            // For example, a start of 20 and a length of 5 store 25.
            SectionMap.ContinuousParameters.LastVerticalSectionPosition = LogicalStartPosition + Length;
        }
    }
}
