// Stand-in: the namespaces that the program names in using directives and takes nothing from. They
// hold no types, so they are compiled into the program itself (see MacMBoxExport.csproj).
namespace Aspose.Email.Clients.Exchange.WebService.Schema { }
namespace Aspose.Email.Clients.Exchange.WebService.Soap { }
namespace Aspose.Email.Exceptions { }
namespace Aspose.Email.Office { }
namespace Dropbox.Api.Files { }
namespace NReco.Csv { }
