/*
 * Defines a fixed six-row tutorial section that does nothing on creation; its gameplay layout is
 * whatever the base Section fill produces.
 */
using _WildCity.Map;

public class TurtlePowerupTutorialSection : _WildCity.Procedual.Section
{
    #region implemented abstract members of Section

    public override int Length
    {
        get
        {
            return 6;
        }
    }

    internal protected override void OnCreateSection()
    {
    }
    #endregion

    #region implemented abstract members of Section

    protected override void FillGameplayLayout()
    {
        base.FillGameplayLayout();
    }
    #endregion
}
