namespace MacMBoxExport
{
    /// <summary>
    /// The destination batch dialog: a CSV file of "source email,source password,destination
    /// email,destination password" rows, otherwise as the source batch dialog.
    /// </summary>
    public class DestBatchModeDlg : BatchModeDlg
    {
        protected override int Fields => 4;
    }
}
