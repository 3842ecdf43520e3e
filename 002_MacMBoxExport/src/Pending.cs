using System;
using Aspose.Words.Loading;

namespace MacMBoxExport
{
    // The program's classes whose work later issues deliver.
    public class HTMLCallBack : IResourceLoadingCallback { }
}
