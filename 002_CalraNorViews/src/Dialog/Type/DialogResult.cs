/*
 * Button outcomes of a dialog, matching the two button sets in DialogTypes.
 */
namespace CalraNor.Views.Dialog.Type
{
    /// <summary>
    /// DialogResult
    /// </summary>
    public enum DialogResult
    {
        OK,
        CACEL,
        RETRY,
        EXIT
    }
}
