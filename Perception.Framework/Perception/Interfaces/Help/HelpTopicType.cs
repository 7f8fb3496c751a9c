/*
 * Members after None are numbered 1, 2, 3 and so on, so inserting one renumbers every topic after
 * it.
 */
namespace Perception.Interfaces.Help
{
    /// <summary>The topics of the user manual.</summary>
    public enum HelpTopicType
    {
        None = 0,
        PERCFAST_DIALOG,
        PROG_OPTIONS_DIALOG,
        PERCREC_DIALOG,
        TQSensorProperties,
        PERCMERGE_DIALOG,
        PROPEDIT_DIALOG,
        PantographWizardHelpTopic,
    }
}
