namespace MacMBoxExport
{
    /// <summary>One run's identity in the backup history: source, destination and their accounts.</summary>
    public class RootTableRecord
    {
        public string source, sEmail, dest, dEmail, ip, uid;
        public System.Collections.Generic.List<string> users = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> usersF = new System.Collections.Generic.List<string>();
    }

    /// <summary>One folder's resume point in the backup history.</summary>
    public class FolderTableRecord
    {
        public string uName, fName;
        public int uidValidity, uidNext, lastEmailReadID, status;
    }

    /// <summary>What a worker is handed: a text, the folder index and a count.</summary>
    public class ThreadParam
    {
        public ThreadParam(string text, int index, int count)
        {
            this.text = text; this.index = index; this.count = count;
        }
        public string text;
        public int index;
        public int count;
    }
}
