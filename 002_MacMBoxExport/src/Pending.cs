using System;
using Aspose.Words.Loading;

namespace MacMBoxExport
{
    // The program's classes whose work later issues deliver.
    public class HTMLCallBack : IResourceLoadingCallback { }

    public static class DropBoxImplDll
    {
        public static void StartDropBoxSaving() => throw new NotImplementedException();
    }

    public static class GoogleDriveAPIV3Dll
    {
        public static void upload() => throw new NotImplementedException();
    }
}
