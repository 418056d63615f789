/*
 * Applies a series of one-off text edits to a bidder's tender document, a TX Text Control file in
 * the BidderInfo folder under the project base directory. Each public static method works on its
 * own: it creates a ServerTextControl, loads the whole file through a stream, locates fixed
 * phrases with Find, rewrites or deletes the matched selections, and saves back to the same path.
 * The methods share no state and exchange information only through the document itself. In
 * particular, UpdateTxBid_1_5_1_35 looks up the application field with a marker parameter that
 * UpdateTxBid_1_4 inserts. Most edits first check that their target phrase is present and skip the
 * change when it is not.
 */
using System.Drawing;
using System.Linq;
using FileVerification.Model;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.Welvovio
{
/// <summary>
/// Groups the update steps as static methods. UpdateTxBid_1_5_1_35 acts only on the field that
/// UpdateTxBid_1_4 adds, so it changes nothing unless that step has already run on the file.
/// </summary>
public class TxFileUpdate_Welvovio
{
        /// <summary>
        /// NoInlining keeps this method a separate call at run time, as it does for every update
        /// method here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void UpdateTxBid_1_4(BidderFileInfo prjFileInfo)
{
// The using block disposes the text control after the save, and Create must be called before any
// load or edit.
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
// FileMode.Open throws if the document is missing, so a project without the BidderInfo file fails
// here instead of getting an empty one. The stream is closed right after loading so that the later
// Save to the same path is not blocked by this handle.
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// Find returns the match start or -1. The input position is reset to 0 between searches so that
// the second search scans from the document start instead of after the first match.
var firstFindNumber = serverTextControl.Find("Attachment 16: Performance Statement ");
serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
var secondFindNumber = serverTextControl.Find("APPENDIX A:");

// Converts the heading only when it exists and no "APPENDIX A:" text appears anywhere in the
// document, which stops a second run from adding the prefix again.
if(firstFindNumber != -1 && secondFindNumber == -1)
{
        var length = "Attachment 16: Performance Statement ".Length;
serverTextControl.Select(firstFindNumber, length);
serverTextControl.Selection.Text = serverTextControl.Selection.Text.Replace("Attachment 16: Performance Statement ", "APPENDIX A: Attachment 16: Performance Statement ");
// Places the caret at the last character of the rewritten heading. Example: with the heading found
// at 500, the new text is 12 + 37 = 49 characters, so the field goes in at 500 + 49 - 1 = 548.
serverTextControl.InputPosition = new TXTextControl.InputPosition(firstFindNumber + "APPENDIX A: Attachment 16: Performance Statement ".Length - 1);
// The field's second parameter is the marker string that UpdateTxBid_1_5_1_35 compares against to
// locate this field, and users cannot edit the field.
var txtField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.MergeDocument, "{APPENDIX A:\"", "1",
new string[] {"Attachment 16: Performance Statement ", "DO_NOT_DELETE_CONTROL_BIDDER:89SJ5oYsWJ"})
{
                                                                                                                                Editable = false,
                                                                                                                                Name = "Attachment 16: Performance Statement ",
DoubledInputPosition = true
};
if (serverTextControl.TextFields.Add(txtField))
{
// Selects from one character before the field start, over the field's length, and colours that
// range blue; this happens only when Add reports that the field was added.
serverTextControl.Select(txtField.Start - 1, txtField.Length);
serverTextControl.Selection.ForeColor = Color.Blue;
}
}

serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_5(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// The search text has a tab between the number and the title, so the heading must match exactly,
// tab included.
var findText = "7.5	Warranties";
// Each Find result is checked, and the placeholder is inserted only when it is not already present.
var placeholderNumber = serverTextControl.Find("[Appendix A will be inserted here after Part A is fully completed - please wait]");
serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
var findSelectionNumber = serverTextControl.Find(findText);
var findLength = findText.Length;
// Inserts the placeholder on a new line after the heading and leaves a trailing space after the
// title. UpdateTxBid_1_5_1_35 later searches for the title with that trailing space.
if (findSelectionNumber > -1 && placeholderNumber == -1)
{
serverTextControl.Select(findSelectionNumber, findLength);
serverTextControl.Selection.Text = "7.5	Warranties " + System.Environment.NewLine + "[Appendix A will be inserted here after Part A is fully completed - please wait]";
}
var findText2 = "(A document of Schedule 3.14 needs to be signed by authorized person)";
serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
var findSelectionNumber2 = serverTextControl.Find(findText2);
var findLength2 = findText2.Length;
// Deletes the signature note on each run where it is still present; after one deletion it is not
// found again.
if (findSelectionNumber2 > -1)
{
serverTextControl.Select(findSelectionNumber2, findLength2);
serverTextControl.Selection.Text = "";
}

serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTxBid_1_5_1_32(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// The verbatim literal contains the line breaks and spaces exactly as stored in this source file,
// so the match succeeds only if the document has the same characters between the lines.
var findText = @"3. AUTHORIZATION OF BID
 
3.1 The bidder must be duly authorized by an authorized signatory to submit the bid. (A document of Enclosure 5 and 9 must be signed by authorized person.)";
var findSelectionNumber = serverTextControl.Find(findText);
if(findSelectionNumber > -1)
{
var findLength = findText.Length;
serverTextControl.Select(findSelectionNumber, findLength);
serverTextControl.Selection.Text = "";
}

// Replaces the bid security exhibit sentence with the literal "[]" instead of deleting it.
findText = @"This is Exhibit No. 6  This Bid Security Form is attached for bidders to use.  Please prepare and provide one in a separate package before the bidding date, as per the Instruction to Bidders";
serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
findSelectionNumber = serverTextControl.Find(findText);
if (findSelectionNumber > -1)
{
var findLength3 = findText.Length;
serverTextControl.Select(findSelectionNumber, findLength3);
serverTextControl.Selection.Text = "[]";
}

serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTxBid_1_5_1_35(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// Looks for the field added by UpdateTxBid_1_4 by comparing its second parameter with the marker.
// Fields with no parameters or fewer than two are skipped, and without a match the method saves
// the document unchanged.
var checkingAppendix = serverTextControl.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "DO_NOT_DELETE_CONTROL_BIDDER:89SJ5oYsWJ");
if(checkingAppendix != null)
{
// The trailing carriage return means the match also takes the line break after the heading, so
// replacing it with the bare title joins the heading to the following line.
var findDeletedText = @"7.5	Warranties " + "\r";
                             var findDeletedPosition = serverTextControl.Find(findDeletedText);
// Accepts the heading only within a window just before the field. With the field starting at 1000,
// positions 980 through 1001 qualify, so the same heading elsewhere in the document is left alone.
if (findDeletedPosition > -1 && findDeletedPosition >= checkingAppendix.Start - 20 && findDeletedPosition < checkingAppendix.Start + 2)
{
var findLength = findDeletedText.Length;
serverTextControl.Select(findDeletedPosition, findLength);
serverTextControl.Selection.Text = "7.5	Warranties";
// Searching again from the field start finds the placeholder that UpdateBidTx_1_5 inserted. It is
// removed only if it starts before the field end plus two characters.
serverTextControl.InputPosition = new TXTextControl.InputPosition(checkingAppendix.Start);
findDeletedPosition = serverTextControl.Find(@"[Appendix A will be inserted here after Part A is fully completed - please wait]");
if (findDeletedPosition > -1 && findDeletedPosition < checkingAppendix.Start + checkingAppendix.Length + 2)
{
// Clearing the selection relies on Find having selected the matched placeholder text.
serverTextControl.Selection.Text = "";

}
}
}


serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTxBid_1_6_38(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// Proceeds only when the document has both header targets; otherwise it returns before Save and
// leaves the file on disk untouched.
var lstDocuments = serverTextControl.DocumentTargets.Cast<TXTextControl.DocumentTarget>().ToList();
var rightHeaderDocument = lstDocuments.FirstOrDefault(x => x.TargetName == "Right Header");
var leftHeaderDocument = lstDocuments.FirstOrDefault(x => x.TargetName == "Left Header");
if (rightHeaderDocument == null || leftHeaderDocument == null) return;
// Replaces the exhibit label, including its trailing space, with a fixed paragraph about access to
// source code.
var findDeletedText = @"This is Exhibit No. 5 ";
var findDeletedPosition = serverTextControl.Find(findDeletedText);
if (findDeletedPosition > -1)
{
var findLength = findDeletedText.Length;
serverTextControl.Select(findDeletedPosition, findLength);
serverTextControl.Selection.Text = @"Invited shall attach a copy of the relevant Source Code, if Invited will have a right to access to the relevant Source Code by their subcontractor.  In case that Invited does not have a right to access to the relevant Source Code, which might be fall into jurisdiction of other government institutions, such documents submitted shall be returned back to the Ministry of Post and Telecommunications to officially request to those government institutions, which later on shall directly deal with those involved vendors’ sources code accordingly.  All these above shall be in accordance to the related laws of the Kingdom of Cambodia.";
}
serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_6_1_48(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// First tries the exact original sentence and replaces it with the version that names the invited
// party throughout.
var findDeletedText = @"The Invited must be responsible for the accuracy and reliability of the information it submits. The Bidder acknowledges and agrees that the Project Owner has the absolute right to reject a Bidder who provides information that is determined to be fraudulent, false, incorrect, or unreasonably late.";
                      var findDeletedPosition = serverTextControl.Find(findDeletedText);
if (findDeletedPosition > -1)
{
var findLength = findDeletedText.Length;
serverTextControl.Select(findDeletedPosition, findLength);
serverTextControl.Selection.Text = @"The Invited must be responsible for the accuracy and reliability of the information it submits. The Invited acknowledges and agrees that the QUAVITIX has the absolute right to reject an Invited who provides information that is determined to be fraudulent, false, incorrect, or unreasonably late.";
}
else
{
   // Fallback for a sentence whose wording differs in the middle. It rewrites the span from the
   // found start phrase to the end of the found end phrase, but only when the end lies after the
   // start and less than 30 characters on. Example: a start at 100 and an end at 120 give a
   // selection length of 20 + 18 = 38.
   findDeletedText = @"The Invited must be responsible for the";
                         findDeletedPosition = serverTextControl.Find(findDeletedText);
	 var findDeletedPosition2 = serverTextControl.Find(@"unreasonably late.");
if (findDeletedPosition > -1 && findDeletedPosition2 > -1 && findDeletedPosition2 > findDeletedPosition && findDeletedPosition2 - findDeletedPosition < 30)
{
   var findLength = findDeletedPosition2 - findDeletedPosition + @"unreasonably late.".Length;
serverTextControl.Select(findDeletedPosition, findLength);
serverTextControl.Selection.Text = @"The Invited must be responsible for the accuracy and reliability of the information it submits. The Invited acknowledges and agrees that the QUAVITIX has the absolute right to reject an Invited who provides information that is determined to be fraudulent, false, incorrect, or unreasonably late.";
}
}
serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTxBid_1_7(BidderFileInfo prjFileInfo)
{
using (var serverTextControl = new TXTextControl.ServerTextControl())
{
serverTextControl.Create();
using (var fileStream = new System.IO.FileStream(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", System.IO.FileMode.Open,
System.IO.FileAccess.ReadWrite))
{
serverTextControl.Load(fileStream, TXTextControl.StreamType.InternalUnicodeFormat);
fileStream.Close();
}
// Each of the three phrase swaps changes only the first occurrence found. The input position is
// reset to 0 before the next search so that each search scans the whole document.
var pos1 = serverTextControl.Find(@"written consent of the Project Owner");
if(pos1 > -1)
{
serverTextControl.Select(pos1, "written consent of the Project Owner".Length);
serverTextControl.Selection.Text = "written consent of the QUAVITIX";
}

serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
var pos2 = serverTextControl.Find(@"The Project Owner shall");
if(pos2 > -1)
{
serverTextControl.Select(pos2, "The Project Owner shall".Length);
serverTextControl.Selection.Text = "The QUAVITIX shall";
}

serverTextControl.InputPosition = new TXTextControl.InputPosition(0);
var pos3 = serverTextControl.Find(@"The Project Owner can reject");
if(pos3 > -1)
{
serverTextControl.Select(pos3, "The Project Owner can reject".Length);
serverTextControl.Selection.Text = "The QUAVITIX can reject";
}

serverTextControl.Save(prjFileInfo.BaseDir + "\\BidderInfo\\III BIDDING TENDER DOCUMENTS (Part A).tx", TXTextControl.StreamType.InternalUnicodeFormat);
}
}
}
}
