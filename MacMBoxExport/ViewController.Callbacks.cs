/*
 * Provides parameterless instance methods on the view controller that each forward a single call,
 * so one existing UI or status routine can be passed around as a no-argument callback. Most of
 * them call UpdateExportStatus. The others call UpdateProgressBar, UpdateIntermediateProgressBar,
 * MainThreadCompleteProc, the start-backup button enable and disable routines, the alert routines
 * or OnExportCompleteInCaseOfError, or they call ChangeColumnName with one of three fixed pairs of
 * ConstantsDll values. Three methods instead return a Graph collection-response task from
 * Constants.class1Obj for the folder ID at position iForIndex of Constants.inputListFinFID. None
 * of the methods stores state; each reads the shared fields only when it is called, so iForIndex
 * and the folder list must be set before a fetch method runs.
 */
using System.Net.Http;

using AppKit;
using Foundation;
using System.Net.Security;
using System.Net.Http.Headers;

using Microsoft.Identity.Client;

using Microsoft.Graph;
using Microsoft.Graph.Users.Item;
using Microsoft.Graph.Users.Item.Messages;
using Microsoft.Graph.Models.ODataErrors;

using System.Threading.Tasks;

using msstr;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
/// <summary>
/// Passes the TWOSIX and TWOSEVEN pair, the same arguments as ChangeColumnNameCallback2 and
/// ChangeColumnNameCallback5, so these three are interchangeable. If one of them must rename
/// differently, change only that wrapper rather than ChangeColumnName, which the other pairs also
/// use.
/// </summary>
private void ChangeColumnNameCallback1()
{
    ChangeColumnName(ConstantsDll.TWOSIX, ConstantsDll.TWOSEVEN);
}
/// <summary>
/// First of 182 numbered wrappers around UpdateExportStatus, all with identical bodies. A change to
/// the status display therefore belongs in UpdateExportStatus itself, where it reaches every copy
/// at once.
/// </summary>
private void UpdateExportStatusCallback1()
{
    UpdateExportStatus();
}
/// <summary>
/// Returns the task from GetContactsFromFolders without awaiting it, so the caller awaits it and
/// receives either the ContactCollectionResponse or the failure the task carries. The folder is
/// chosen by iForIndex as it stands when this method runs, not when a reference to the method was
/// taken. For example, if iForIndex is 2 at call time, the third entry of Constants.inputListFinFID
/// is used, so iForIndex must be a valid position in that list at that moment.
/// </summary>
private System.Threading.Tasks.Task<Microsoft.Graph.Models.ContactCollectionResponse> GetContactsForCurrentFolder()
{
    return Constants.class1Obj.GetContactsFromFolders(Constants.inputListFinFID[iForIndex]);
}
private void UpdateExportStatusCallback2()
{
    UpdateExportStatus();
}
/// <summary>
/// Same pattern as GetContactsForCurrentFolder, but it asks GetCalendarsFromFolders and yields an
/// EventCollectionResponse. It indexes the same list with the same field, so contacts, calendars
/// and mail fetched while iForIndex and the list are unchanged all receive the same folder ID.
/// </summary>
private System.Threading.Tasks.Task<Microsoft.Graph.Models.EventCollectionResponse> GetCalendarsForCurrentFolder()
{
    return Constants.class1Obj.GetCalendarsFromFolders(Constants.inputListFinFID[iForIndex]);
}
private void UpdateExportStatusCallback3()
{
    UpdateExportStatus();
}
/// <summary>
/// Mail counterpart that returns a MessageCollectionResponse task. None of the three fetch methods
/// catches anything, so an exception from GetMailFromFolders reaches the caller, either thrown at
/// once or surfaced when the returned task is awaited.
/// </summary>
private System.Threading.Tasks.Task<Microsoft.Graph.Models.MessageCollectionResponse> GetMailForCurrentFolder()
{
    return Constants.class1Obj.GetMailFromFolders(Constants.inputListFinFID[iForIndex]);
}
/// <summary>
/// Passes no message or count, so UpdateExportStatus must take any text or numbers it shows from
/// fields set before this call. Fields updated only after the call are not reflected until some
/// status wrapper runs again.
/// </summary>
private void UpdateExportStatusCallback4()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback5()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback6()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback7()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback8()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback9()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback10()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback11()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback12()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback13()
{
    UpdateExportStatus();
}
/// <summary>
/// One of twelve numbered wrappers around UpdateIntermediateProgressBar. No value is passed, so
/// anything the bar displays must come from what UpdateIntermediateProgressBar reads internally,
/// and that must be current before the wrapper is invoked.
/// </summary>
private void UpdateIntermediateProgressBarCallback1()
{
    UpdateIntermediateProgressBar();
}
private void UpdateIntermediateProgressBarCallback2()
{
    UpdateIntermediateProgressBar();
}
/// <summary>
/// First of eleven wrappers for UpdateProgressBar. They sit next to the intermediate-bar wrappers
/// in the file but call a different method, so using one in place of the other runs a different
/// routine.
/// </summary>
private void UpdateProgressBarCallback1()
{
    UpdateProgressBar();
}
/// <summary>
/// One of three identical wrappers for MainThreadCompleteProc. Like every void method here, it fits
/// System.Action. A delegate made from it never compares equal to one made from
/// MainThreadCompleteProcCallback2 or 3, because delegate equality checks the target method rather
/// than what that method does.
/// </summary>
private void MainThreadCompleteProcCallback1()
{
    MainThreadCompleteProc();
}
/// <summary>
/// EnableStartBackupButtonCallback1 through 6 all call EnableStartBackupButton, and
/// DisableStartBackupButtonCallback1 and 2 call DisableStartBackupButton. With no argument to carry
/// the desired state, the wrapper chosen alone decides whether the button is enabled or disabled.
/// </summary>
private void EnableStartBackupButtonCallback1()
{
    EnableStartBackupButton();
}
private void EnableStartBackupButtonCallback2()
{
    EnableStartBackupButton();
}
/// <summary>
/// The only callback-named method without a numeric suffix, and the only one that reaches
/// OnExportCompleteInCaseOfError. Renaming that method means updating just this body.
/// </summary>
private void OnExportCompleteInCaseOfErrorCallback()
{
    OnExportCompleteInCaseOfError();
}
/// <summary>
/// Connection1Alert1Callback1 to 4 call Connection1Alert1, while Connection1AlertCallback1 to 3
/// call Connection1Alert. The names differ only by a digit, so check which routine is wanted before
/// reusing one.
/// </summary>
private void Connection1Alert1Callback1()
{
    Connection1Alert1();
}
private void DisableStartBackupButtonCallback1()
{
    DisableStartBackupButton();
}
private void ChangeColumnNameCallback2()
{
    ChangeColumnName(ConstantsDll.TWOSIX, ConstantsDll.TWOSEVEN);
}
/// <summary>
/// Uses THREETWO with THREETHREE, while ChangeColumnNameCallback4 keeps THREETWO as the first
/// argument but passes FOURONE as the second. The two therefore differ only in the second value
/// handed to ChangeColumnName.
/// </summary>
private void ChangeColumnNameCallback3()
{
    ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
}
private void ChangeColumnNameCallback4()
{
    ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
}
private void UpdateExportStatusCallback14()
{
    UpdateExportStatus();
}
private void Connection1Alert1Callback2()
{
    Connection1Alert1();
}
private void UpdateExportStatusCallback15()
{
    UpdateExportStatus();
}
private void Connection1AlertCallback1()
{
    Connection1Alert();
}
private void UpdateExportStatusCallback16()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback17()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback18()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback19()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback20()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback21()
{
    UpdateExportStatus();
}
/// <summary>
/// Like every wrapper here, this runs on whatever thread invokes it, because nothing in the body
/// switches threads. Any need for UI updates to happen on the main thread must be met by the caller
/// or inside UpdateProgressBar.
/// </summary>
private void UpdateProgressBarCallback2()
{
    UpdateProgressBar();
}
private void UpdateIntermediateProgressBarCallback3()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback3()
{
    UpdateProgressBar();
}
private void UpdateExportStatusCallback22()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback23()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback24()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback25()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback26()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback27()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback28()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback29()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback30()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback31()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback32()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback33()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback34()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback35()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback36()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback37()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback38()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback39()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback40()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback41()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback42()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback43()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback44()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback45()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback46()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback47()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback48()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback49()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback50()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback51()
{
    UpdateExportStatus();
}
private void UpdateIntermediateProgressBarCallback4()
{
    UpdateIntermediateProgressBar();
}
private void UpdateIntermediateProgressBarCallback5()
{
    UpdateIntermediateProgressBar();
}
private void UpdateExportStatusCallback52()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback53()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback54()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback55()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback56()
{
    UpdateExportStatus();
}
private void UpdateProgressBarCallback4()
{
    UpdateProgressBar();
}
private void UpdateIntermediateProgressBarCallback6()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback5()
{
    UpdateProgressBar();
}
private void UpdateExportStatusCallback57()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback58()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback59()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback60()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback61()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback62()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback63()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback64()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback65()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback66()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback67()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback68()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback69()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback70()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback71()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback72()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback73()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback74()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback75()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback76()
{
    UpdateExportStatus();
}
/// <summary>
/// One of four wrappers for IMAPAppendAlert. It returns nothing, so any choice made in that alert
/// does not come back through this method and can only be observed through whatever state
/// IMAPAppendAlert changes.
/// </summary>
private void IMAPAppendAlertCallback1()
{
    IMAPAppendAlert();
}
private void UpdateExportStatusCallback77()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback78()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback79()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback80()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback81()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback82()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback83()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback84()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback85()
{
    UpdateExportStatus();
}
private void UpdateIntermediateProgressBarCallback7()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback6()
{
    UpdateProgressBar();
}
private void MainThreadCompleteProcCallback2()
{
    MainThreadCompleteProc();
}
private void EnableStartBackupButtonCallback3()
{
    EnableStartBackupButton();
}
private void EnableStartBackupButtonCallback4()
{
    EnableStartBackupButton();
}
private void Connection1Alert1Callback3()
{
    Connection1Alert1();
}
private void DisableStartBackupButtonCallback2()
{
    DisableStartBackupButton();
}
/// <summary>
/// Repeats ChangeColumnNameCallback1's TWOSIX and TWOSEVEN call exactly. Changing those
/// ConstantsDll values therefore alters all three of these wrappers together.
/// </summary>
private void ChangeColumnNameCallback5()
{
    ChangeColumnName(ConstantsDll.TWOSIX, ConstantsDll.TWOSEVEN);
}
private void UpdateExportStatusCallback86()
{
    UpdateExportStatus();
}
private void Connection1Alert1Callback4()
{
    Connection1Alert1();
}
private void UpdateExportStatusCallback87()
{
    UpdateExportStatus();
}
private void Connection1AlertCallback2()
{
    Connection1Alert();
}
private void UpdateExportStatusCallback88()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback89()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback90()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback91()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback92()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback93()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback94()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback95()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback96()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback97()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback98()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback99()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback100()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback101()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback102()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback103()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback104()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback105()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback106()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback107()
{
    UpdateExportStatus();
}
private void IMAPAppendAlertCallback2()
{
    IMAPAppendAlert();
}
private void UpdateExportStatusCallback108()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback109()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback110()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback111()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback112()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback113()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback114()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback115()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback116()
{
    UpdateExportStatus();
}
private void UpdateIntermediateProgressBarCallback8()
{
    UpdateIntermediateProgressBar();
}
private void UpdateIntermediateProgressBarCallback9()
{
    UpdateIntermediateProgressBar();
}
private void UpdateExportStatusCallback117()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback118()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback119()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback120()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback121()
{
    UpdateExportStatus();
}
private void UpdateProgressBarCallback7()
{
    UpdateProgressBar();
}
private void UpdateIntermediateProgressBarCallback10()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback8()
{
    UpdateProgressBar();
}
private void UpdateExportStatusCallback122()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback123()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback124()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback125()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback126()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback127()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback128()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback129()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback130()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback131()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback132()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback133()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback134()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback135()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback136()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback137()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback138()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback139()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback140()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback141()
{
    UpdateExportStatus();
}
private void IMAPAppendAlertCallback3()
{
    IMAPAppendAlert();
}
private void UpdateExportStatusCallback142()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback143()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback144()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback145()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback146()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback147()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback148()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback149()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback150()
{
    UpdateExportStatus();
}
private void UpdateIntermediateProgressBarCallback11()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback9()
{
    UpdateProgressBar();
}
private void MainThreadCompleteProcCallback3()
{
    MainThreadCompleteProc();
}
private void EnableStartBackupButtonCallback5()
{
    EnableStartBackupButton();
}
private void EnableStartBackupButtonCallback6()
{
    EnableStartBackupButton();
}
private void UpdateExportStatusCallback151()
{
    UpdateExportStatus();
}
private void Connection1AlertCallback3()
{
    Connection1Alert();
}
private void UpdateExportStatusCallback152()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback153()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback154()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback155()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback156()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback157()
{
    UpdateExportStatus();
}
private void UpdateProgressBarCallback10()
{
    UpdateProgressBar();
}
private void UpdateIntermediateProgressBarCallback12()
{
    UpdateIntermediateProgressBar();
}
private void UpdateProgressBarCallback11()
{
    UpdateProgressBar();
}
private void UpdateExportStatusCallback158()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback159()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback160()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback161()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback162()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback163()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback164()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback165()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback166()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback167()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback168()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback169()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback170()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback171()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback172()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback173()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback174()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback175()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback176()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback177()
{
    UpdateExportStatus();
}
private void IMAPAppendAlertCallback4()
{
    IMAPAppendAlert();
}
private void UpdateExportStatusCallback178()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback179()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback180()
{
    UpdateExportStatus();
}
private void UpdateExportStatusCallback181()
{
    UpdateExportStatus();
}
/// <summary>
/// Highest-numbered UpdateExportStatus wrapper, and its behaviour is identical to
/// UpdateExportStatusCallback1. The number decides only which references point here, not what runs.
/// </summary>
private void UpdateExportStatusCallback182()
{
    UpdateExportStatus();
}
}
}
