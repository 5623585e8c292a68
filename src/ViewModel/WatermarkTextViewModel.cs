/*
 * Backs the text-watermark settings panel, and almost every bound property reads or writes the
 * print ticket in mContext instead of keeping its own copy. A font family and style pair is stored
 * as a PostScript face name, a stored style and a group of stroke parameters. Reading reverses
 * this, mapping the face name back to a family and a displayed style. After each write,
 * UpdatePrintTicket re-checks conflicts and raises OnEventChangedPrintTicket, and subscribers to
 * that event also receive the embedded transparency view's events. InitFontList must run before
 * the font combo has real entries, and while a list is rebuilt mIsUpdateList makes the index
 * properties use cached values instead of the ticket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// OnPropertyChanged from ViewModelBase is raised after each setter's ticket write, so bound
    /// controls re-read the property and show what the ticket accepted rather than what was typed.
    /// </summary>
    internal class WatermarkTextViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the print ticket (mContext.ticket) and the language manager (mContext.langMgr)
        /// that every property below goes through.
        /// </summary>
        private SPDContext mContext;
        private WatermarkTransparent mWatermarkTransparentView;
        /// <summary>
        /// Custom swatches of the color dialog, carried from one opening to the next; empty until
        /// the dialog has been shown once.
        /// </summary>
        private int[] mCustomColors = new int[0];
        /// <summary>
        /// Set at the end of InitFontList so that later calls return at once and do not append the
        /// system fonts a second time.
        /// </summary>
        private bool mIsInitedFontList;
        /// <summary>
        /// Reassigned from SPDUtility.GetSystemFontList by each lookup routine, so it reflects the
        /// most recent call and is not a cache.
        /// </summary>
        private ObservableCollection<FontData> mSystemFontDataList;
        /// <summary>
        /// While true, the two SelectedID getters return the cached fields below, and their setters
        /// only store the value without writing the ticket; list rebuilds rely on this to shift
        /// indices silently.
        /// </summary>
        private bool mIsUpdateList;

        /// <summary>
        /// Cached font index; read only while mIsUpdateList is true, otherwise the getter derives
        /// the index from the ticket.
        /// </summary>
        private int mTextFontSelectedID;
        private ObservableCollection<FontComboBoxViewContent> mTextWmFontList;
        /// <summary>
        /// Cached style index, used the same way as mTextFontSelectedID but for the style list.
        /// </summary>
        private int mTextWmStyleSelectedID;
        private ObservableCollection<ViewContent> mTextWmStyleList;

        /// <summary>
        /// Builds the transparency child view, the color command and the initial style and font
        /// lists; no ticket values are read here.
        /// </summary>
        public WatermarkTextViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;

            /*watermark ext setting info*/
            mWatermarkTransparentView = new WatermarkTransparent();
            // The child must exist before anyone subscribes, because the OnEventChangedPrintTicket
            // accessors forward every subscription to it.
            mWatermarkTransparentView.Init(mContext);

            TextWmColorButtonContentCommand = new DelegateCommand(OnButtonColorSetting);
            mTextWmStyleList = SPDUtility.GetViewContentList(ParamDefResourceMap.TextWmFontStyle, mContext);
            // Seeds the font list with one entry named "dmy" so the combo is bound to a non-empty
            // list; InitFontList removes it when it appends the real fonts.
            mTextWmFontList = new ObservableCollection<FontComboBoxViewContent>() { new FontComboBoxViewContent() { FontName = "dmy" } };
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Runs ticket conflict validation and passes the resulting bit flags to subscribers; every
        /// setter below ends with this call so listeners see the new state.
        /// </summary>
        private void UpdatePrintTicket()
        {
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            OnEventChangedPrintTicketReceiver(conflictedFlag);
        }


        /// <summary>
        /// Forwards a refresh request to the transparency child view; this view model has nothing
        /// of its own to refresh here.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mWatermarkTransparentView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Replaces the font list contents with the sorted family names of the installed fonts,
        /// once per instance, keeping the current selection on the same logical entry.
        /// </summary>
        public void InitFontList()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            if (mIsInitedFontList)
            {
                return;
            }
            mIsUpdateList = true;
            // The full font data is kept in the field for later use; only the family names are
            // shown in the combo.
            mSystemFontDataList =SPDUtility.GetSystemFontList();
            var fontNames = new List<string>();
            foreach (var fontData in mSystemFontDataList)
            {
                fontNames.Add(fontData.FontFamilyName);
            }
            // Sorted with the default string comparison; a family name that appears in several
            // FontData entries is added once for each.
            fontNames.Sort();

            // Number of entries present before appending, which is 1 (the seed) on the first call;
            // new entries go after them and the old ones are dropped afterwards.
            var count = mTextWmFontList.Count;
            foreach (string fontName in fontNames)
            {
                mTextWmFontList.Add(new FontComboBoxViewContent() { FontName = fontName });
            }

            // While mIsUpdateList is set, the getter returns the stored index, so adding the old
            // count moves the selection past the old entries it pointed at; it lands on the same
            // logical slot once those are removed below.
            TextWmFontSelectedID += count;
            // Removing from the front rather than clearing keeps the collection non-empty
            // throughout, so the bound combo never sees an empty list mid-update.
            for (int i=0; i<count;i++)
            {
                mTextWmFontList.RemoveAt(0);
            }
            // The flag must be cleared before the next getter read, or the index would stay stuck
            // on the cached value.
            mIsUpdateList = false;
            mIsInitedFontList = true;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

        }

        /// <summary>
        /// Stroke settings written by SetWatermarkPostScriptName for each style; static
        /// initializers run in textual order, so a constant that copies another must be declared
        /// below it, or it would read 0.
        /// </summary>
        private static int STANDARD_LINE_WIDTH = 24;
        private static int STANDARD_RENDERING_MODE = 0;
        private static int STANDARD_LINE_JOIN = 0;
        private static int STANDARD_MITER_LIMIT = 10000;
        private static int STANDARD_ITALIC_ANGLE = 0;
        private static int BOLD_LINE_WIDTH = 20;
        private static int BOLD_RENDERING_MODE = 2;
        private static int BOLD_LINE_JOIN = 0;
        private static int BOLD_MITER_LIMIT = 10000;
        /// <summary>
        /// The bold, italic and bold-italic groups copy values from other groups, so changing a
        /// referenced constant also changes every group that copies it.
        /// </summary>
        private static int BOLD_ITALIC_ANGLE = STANDARD_ITALIC_ANGLE;
        private static int ITALIC_LINE_WIDTH = STANDARD_MITER_LIMIT;
        private static int ITALIC_RENDERING_MODE = STANDARD_RENDERING_MODE;
        private static int ITALIC_LINE_JOIN = STANDARD_LINE_JOIN;
        private static int ITALIC_MITER_LIMIT = STANDARD_MITER_LIMIT;
        private static int ITALIC_ITALIC_ANGLE = 342;
        /// <summary>
        /// Bold-italic takes its stroke values from the bold group and only its angle from the
        /// italic group.
        /// </summary>
        private static int BOLDITALIC_LINE_WIDTH = BOLD_LINE_WIDTH;
        private static int BOLDITALIC_RENDERING_MODE = BOLD_RENDERING_MODE;
        private static int BOLDITALIC_LINE_JOIN = BOLD_LINE_JOIN;
        private static int BOLDITALIC_MITER_LIMIT = BOLD_MITER_LIMIT;
        private static int BOLDITALIC_ITALIC_ANGLE = ITALIC_ITALIC_ANGLE;

        /// <summary>
        /// Writes the face name and style to the ticket, then five stroke parameters picked by that
        /// style. Each Set result is only logged. The shared conflictedFlag is not read here;
        /// callers run UpdatePrintTicket afterwards to re-evaluate conflicts.
        /// </summary>
        private void SetWatermarkPostScriptName(string postscriptName, int style)
        {
            long conflictedFlag = 0;
            var result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmFontname, postscriptName, ref conflictedFlag, CheckTarget.DEFAULT);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkFont Set,{0},{1}", postscriptName, result.ToString());
            result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmFontStyle, style, ref conflictedFlag, CheckTarget.DEFAULT);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkFontStyle Set,{0},{1}", style.ToString(), result.ToString());
            // When SetWatermarkFontFamilyName found a real styled face, it passes Standard, so the
            // synthetic bold or italic stroke values here apply only when no such face exists.
            if (style == (int)TextWmFontStyle.Bold)
            {
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineWidth, BOLD_LINE_WIDTH, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineWidth Set,{0},{1}", BOLD_LINE_WIDTH.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkTextRenderingMode, BOLD_RENDERING_MODE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkTextRenderingMode Set,{0},{1}", BOLD_RENDERING_MODE.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineJoin, BOLD_LINE_JOIN, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineJoin Set,{0},{1}", BOLD_LINE_JOIN.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkMiterLimit, BOLD_MITER_LIMIT, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkMiterLimit Set,{0},{1}", BOLD_MITER_LIMIT.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkItalicAngle, BOLD_ITALIC_ANGLE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkItalicAngle Set,{0},{1}", BOLD_ITALIC_ANGLE.ToString(), result.ToString());
            }
            else if (style == (int)TextWmFontStyle.Ital)
            {
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineWidth, ITALIC_LINE_WIDTH, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineWidth Set,{0},{1}", ITALIC_LINE_WIDTH.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkTextRenderingMode, ITALIC_RENDERING_MODE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkTextRenderingMode Set,{0},{1}", ITALIC_RENDERING_MODE.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineJoin, ITALIC_LINE_JOIN, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineJoin Set,{0},{1}", ITALIC_LINE_JOIN.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkMiterLimit, ITALIC_MITER_LIMIT, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkMiterLimit Set,{0},{1}", ITALIC_MITER_LIMIT.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkItalicAngle, ITALIC_ITALIC_ANGLE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkItalicAngle Set,{0},{1}", ITALIC_ITALIC_ANGLE.ToString(), result.ToString());
            }
            else if (style == (int)TextWmFontStyle.BoldAndIt)
            {
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineWidth, BOLDITALIC_LINE_WIDTH, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineWidth Set,{0},{1}", BOLDITALIC_LINE_WIDTH.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkTextRenderingMode, BOLDITALIC_RENDERING_MODE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkTextRenderingMode Set,{0},{1}", BOLDITALIC_RENDERING_MODE.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineJoin, BOLDITALIC_LINE_JOIN, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineJoin Set,{0},{1}", BOLDITALIC_LINE_JOIN.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkMiterLimit, BOLDITALIC_MITER_LIMIT, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkMiterLimit Set,{0},{1}", BOLDITALIC_MITER_LIMIT.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkItalicAngle, BOLDITALIC_ITALIC_ANGLE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkItalicAngle Set,{0},{1}", BOLDITALIC_ITALIC_ANGLE.ToString(), result.ToString());
            }
            else
            {
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineWidth, STANDARD_LINE_WIDTH, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineWidth Set,{0},{1}", STANDARD_LINE_WIDTH.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkTextRenderingMode, STANDARD_RENDERING_MODE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkTextRenderingMode Set,{0},{1}", STANDARD_RENDERING_MODE.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkLineJoin, STANDARD_LINE_JOIN, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkLineJoin Set,{0},{1}", STANDARD_LINE_JOIN.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkMiterLimit, STANDARD_MITER_LIMIT, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkMiterLimit Set,{0},{1}", STANDARD_MITER_LIMIT.ToString(), result.ToString());
                result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputWatermarkItalicAngle, STANDARD_ITALIC_ANGLE, ref conflictedFlag, CheckTarget.DEFAULT);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkItalicAngle Set,{0},{1}", STANDARD_ITALIC_ANGLE.ToString(), result.ToString());
            }

        }
        /// <summary>
        /// Resolves a family name and requested style to one PostScript face of that family. When a
        /// face name carries the style suffix, the face supplies the style and the stored style
        /// becomes Standard. Otherwise the first face is used and the requested style is stored, so
        /// the stroke settings produce it.
        /// </summary>
        private void SetWatermarkFontFamilyName(string fontFamilyName, int style)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", fontFamilyName, style.ToString());
            // Defaults to the requested style, which is what gets stored when no styled face is
            // found.
            var storedStyle = style;
            // Stays empty if no installed font has this family name; the empty name and the
            // requested style are then written as they are.
            var postscriptName = "";
            mSystemFontDataList = SPDUtility.GetSystemFontList();
            foreach (var fontData in mSystemFontDataList)
            {
                if (fontData.FontFamilyName == fontFamilyName)
                {
                    // The first face is the fallback for any style whose suffix search finds
                    // nothing; this indexing expects each matching font to list at least one face.
                    postscriptName = fontData.PostScriptName[0];
                    foreach (var ps in fontData.PostScriptName)
                    {
                        // Example: faces "Foo", "Foo-Bold", "Foo-BoldItalic" with Bold requested:
                        // "Foo-Bold" passes both tests, so it is stored with style Standard;
                        // "Foo-BoldItalic" is rejected by the second test.
                        if (style == (int)TextWmFontStyle.Bold)
                        {
                            if (ps.IndexOf("-Bold") != -1 &&  ps.IndexOf("-BoldItalic") == -1)
                            {
                                postscriptName = ps;
                                storedStyle = (int)TextWmFontStyle.Standard;
                                break;
                            }
                        }
                        else if (style == (int)TextWmFontStyle.Ital)
                        {
                            // "-Italic" does not occur inside "-BoldItalic", because no dash comes
                            // before "Italic" there, so a bold-italic face is not taken for plain
                            // italic.
                            if (ps.IndexOf("-Italic") != -1 )
                            {
                                postscriptName = ps;
                                storedStyle = (int)TextWmFontStyle.Standard;
                                break;
                            }
                        }
                        else if (style == (int)TextWmFontStyle.BoldAndIt)
                        {
                            if (ps.IndexOf("-BoldItalic") != -1 )
                            {
                                postscriptName = ps;
                                storedStyle = (int)TextWmFontStyle.Standard;
                                break;
                            }
                        }
                        else
                        {
                            // For Standard the first listed face is taken and the style is stored
                            // unchanged.
                            postscriptName = ps;
                            storedStyle = style;
                            break;
                        }

                    }
                    // Only the first font whose family name matches is searched.
                    break;
                }
            }

            SetWatermarkPostScriptName(postscriptName, storedStyle);

            // Both ticket writes have finished before conflicts are validated and listeners are
            // notified.
            UpdatePrintTicket();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Inverse of SetWatermarkFontFamilyName: returns the family of the stored face name and
        /// sets style to the style shown to the user. If the face is not among the installed fonts,
        /// it returns "Arial" with the stored style.
        /// </summary>
        private string GetWatermarkFont(ref int style)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            var postscriptName = "";
            var storedStyle = 0;
            long result = 0;
            result=mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmFontname, ref postscriptName);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get WatermarkFont,{0},{1}", postscriptName, result.ToString());
            result = mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmFontStyle, ref storedStyle);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get WatermarkFontStyle,{0},{1}", storedStyle.ToString(), result.ToString());
            // style keeps the stored value unless a matching face below overrides it from its
            // name.
            style = storedStyle;
            string fontFamilyName = "Arial";
            bool isFind = false;
            mSystemFontDataList = SPDUtility.GetSystemFontList();
            foreach (var fontData in mSystemFontDataList)
            {
                foreach (var psName in fontData.PostScriptName)
                {
                    if (psName == postscriptName)
                    {
                        fontFamilyName = fontData.FontFamilyName;
                        isFind = true;
                        // Example: stored face "Foo-Bold" with stored style Standard reports Bold,
                        // so the style combo shows Bold although the ticket holds Standard.
                        if (postscriptName.IndexOf("-Bold") != -1 && postscriptName.IndexOf("-BoldItalic") == -1)
                        {
                            style = (int)TextWmFontStyle.Bold;
                        }
                        else if (postscriptName.IndexOf("-Italic") != -1)
                        {
                            style = (int)TextWmFontStyle.Ital;
                        }
                        else if (postscriptName.IndexOf("-BoldItalic") != -1)
                        {
                            style = (int)TextWmFontStyle.BoldAndIt;
                        }
                        else
                        {
                            // A face without a style suffix keeps the stored style, which then
                            // selects synthetic stroke settings.
                            style = storedStyle;
                        }
                        break;
                    }
                }
                // Stops the outer loop at the first font that lists the face; faces shared by
                // later fonts are never seen.
                if (isFind)
                {
                    break;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return fontFamilyName;

        }

        public void Imported()
        {
        }

        /// <summary>
        /// Returns bit flags for values that are invalid as a whole rather than conflicting; 0
        /// means no problem found. An empty watermark text matters only when the text watermark
        /// switch is On.
        /// </summary>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long invalidFlag = 0;
            var outputtextWmSwitch = 0;
            var outputtextWmText = "";
            mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmSwitch, ref outputtextWmSwitch);
            if (outputtextWmSwitch == (int)WmSwitch.On)
            {
                mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmText, ref outputtextWmText);
                if (outputtextWmText == "")
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "WatermarkText is Empty");
                    // Bits are OR-ed in so further checks could add their own flag without
                    // clearing this one.
                    invalidFlag |= (long)ConflictInfo.TYPE_INVALID_OUTPUTTEXTWMTEXT;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return invalidFlag;
        }

        /// <summary>
        /// Holds only this view model's own subscribers; the child keeps its own list.
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// Each handler added or removed here is also added to or removed from the transparency
        /// view's event, so a single subscription receives change notices from both.
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket += value;
                mWatermarkTransparentView.OnEventChangedPrintTicket += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                mWatermarkTransparentView.OnEventChangedPrintTicket -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Raises only this view model's event; the child raises its own event for its changes.
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            if (mOnEventChangedPrintTicket != null)
            {
                mOnEventChangedPrintTicket(conflictedFlag);
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        /// <summary>
        /// The transparency child view created in the constructor, exposed for binding.
        /// </summary>
        public WatermarkTransparent WatermarkTransparent
        {
            get
            {
                return mWatermarkTransparentView;
            }
            set
            {

            }
        }

        /// <summary>
        /// Like the other label properties, this fetches localized text from the language manager
        /// on every read; nothing is cached.
        /// </summary>
        public string WaterMarkSettingLabel
        {
            get
            {
                var watermarkSettingName = mContext.langMgr.LoadString(182);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", watermarkSettingName);
                return watermarkSettingName;
            }
        }
        public string TextWmTextLabel
        {
            get
            {
                var textWmTextName = mContext.langMgr.LoadString(185);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmTextName);
                return textWmTextName;
            }
        }

        /// <summary>
        /// Reads the text directly from the ticket on every access; if Get fails, the error is
        /// logged and the possibly empty text is returned anyway.
        /// </summary>
        public string TextWmTextContent
        {
            get
            {
                var outputTextWmText = "";
                var result = mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmText, ref outputTextWmText);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", outputTextWmText);
                return outputTextWmText;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictedFlag = 0;
                // On failure the user is shown a message, but the property change is still raised
                // so the text box re-reads whatever the ticket now holds.
                var result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmText, value, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.IDTicketOutputTextWmText, value, result);
                }
                OnPropertyChanged("TextWmTextContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// Fixed text box limit of 255 characters; the ticket may still reject a value on its own.
        /// </summary>
        public int TextWmTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 255.ToString());
                return 255;
            }
        }
        public string TextWmFontLabel
        {
            get
            {
                var textWmFontName = mContext.langMgr.LoadString(186);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmFontName);
                return textWmFontName;
            }
        }
        /// <summary>
        /// Returns the same collection instance every time; InitFontList changes it in place, so
        /// bindings keep working.
        /// </summary>
        public ObservableCollection<FontComboBoxViewContent> TextWmFontContent
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mTextWmFontList.Count.ToString());
                return mTextWmFontList;
            }
        }
        /// <summary>
        /// Outside a list rebuild, the index comes from a linear search for the ticket's family
        /// name. If the family is not in the list, the error is logged and the list's Count is
        /// returned, which is one past the last entry.
        /// </summary>
        public int TextWmFontSelectedID
        {
            get
            {
                var id = 0;
                if (!mIsUpdateList)
                {
                    int style = 0;
                    var fontFamilyName = GetWatermarkFont(ref style);
                    id = 0;
                    foreach (var content in mTextWmFontList)
                    {
                        if (content.FontName == fontFamilyName)
                        {
                            break;
                        }
                        ++id;
                    }
                    if (id >= mTextWmFontList.Count)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", fontFamilyName);
                    }
                }
                else
                {
                    id = mTextFontSelectedID;
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", id.ToString());

                return id;
            }
            // Outside a rebuild, the font is written together with the style currently selected,
            // which the TextWmStyleSelectedID getter reads from the ticket before the write.
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mTextFontSelectedID = value;
                if (!mIsUpdateList)
                {
                    SetWatermarkFontFamilyName(mTextWmFontList[value].FontName, mTextWmStyleList[TextWmStyleSelectedID].Value);
                }
                OnPropertyChanged("TextWmFontSelectedID");
            }
        }
        public string TextWmStyleLabel
        {
            get
            {
                var textWmFontName = mContext.langMgr.LoadString(187);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmFontName);
                return textWmFontName;
            }
        }
        /// <summary>
        /// Each read rebuilds the style list from the resource map. New entries are appended, the
        /// cached index is shifted by the new list's length, and then the old entries are removed
        /// from the front.
        /// </summary>
        public ObservableCollection<ViewContent> TextWmStyleContent
        {
            get
            {
                mIsUpdateList = true;
                var newList = SPDUtility.GetViewContentList(ParamDefResourceMap.TextWmFontStyle, mContext);
                var count = mTextWmStyleList.Count;
                SPDUtility.AddViewContentList(newList, ref mTextWmStyleList);
                // Example: four old and four new entries with cached index 2: index becomes 6 in
                // the eight-entry list, then 2 again after the four old entries are removed.
                TextWmStyleSelectedID += newList.Count();
                for (int i = 0; i < count; i++)
                {
                    mTextWmStyleList.RemoveAt(0);
                }
                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mTextWmStyleList.Count.ToString());
                return mTextWmStyleList;
            }
        }
        /// <summary>
        /// Outside a rebuild, the index is the position of the displayed style from
        /// GetWatermarkFont; a negative result means that style is not in the list, and it is
        /// logged and still returned.
        /// </summary>
        public int TextWmStyleSelectedID
        {
            get
            {
                var id = 0;
                if (!mIsUpdateList)
                {
                    int style = 0;
                    GetWatermarkFont(ref style);
                    id = SPDUtility.GetIndexOfViewContent(mTextWmStyleList, style);
                    if (id < 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", style.ToString());
                    }
                }
                else
                {
                    id = mTextWmStyleSelectedID;
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", id.ToString());
                return id;
            }
            // Outside a rebuild, writes the font currently shown with the chosen style's value.
            // The font index is itself read back from the ticket, so the family does not change.
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mTextWmStyleSelectedID = value;
                if (!mIsUpdateList)
                {
                    SetWatermarkFontFamilyName(mTextWmFontList[TextWmFontSelectedID].FontName, mTextWmStyleList[value].Value);
                }
                OnPropertyChanged("TextWmStyleSelectedID");
            }
        }
        public string TextWmSizeLabel
        {
            get
            {
                var textWmSizeName = mContext.langMgr.LoadString(192);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmSizeName);
                return textWmSizeName;
            }
        }

        /// <summary>
        /// The ticket stores the size in tenths; the getter shows it with one decimal place, so a
        /// stored 125 becomes "12.5".
        /// </summary>
        public string TextWmSizeContent
        {
            get
            {
                var textWmSize = 0;
                var result = mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmSize, ref textWmSize);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}",result.ToString());
                }
                var textWmSizeRet = 0.0;
                if(textWmSize == 0)
                {
                    textWmSizeRet = 0.0;
                }
                else
                {
                    textWmSizeRet = textWmSize / 10.0;
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmSizeRet.ToString("F1"));
                return textWmSizeRet.ToString("F1");
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                long conflictedFlag = 0;
                double val = 0;
                // Unparseable text writes nothing, but the change notice below still makes the box
                // show the ticket's current size again.
                if(double.TryParse(value,out val))
                {
                    // The cast drops everything past one decimal place: "12.34" gives 123, and
                    // "12.39" also gives 123.
                    int textWmSize = (int)(val * 10);
                    var result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmSize, textWmSize, ref conflictedFlag, CheckTarget.DEFAULT);
                    if (result != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", textWmSize.ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.IDTicketOutputTextWmSize, textWmSize, result);
                        // After the error message, an out-of-range size is clamped to the matching
                        // TextWmSize limit, so the ticket ends up with a valid value.
                        if (result == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmSize, (int)TextWmSize.Min, ref conflictedFlag, CheckTarget.DEFAULT);
                        }
                        else if (result == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmSize, (int)TextWmSize.Max, ref conflictedFlag, CheckTarget.DEFAULT);
                        }
                    }
                }
                OnPropertyChanged("TextWmSizeContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// Slider bounds in display units, matching the one-decimal text shown by
        /// TextWmSizeContent.
        /// </summary>
        public double TextWmSizeSliderMin
        {
            get
            {
                var textWmSizeSliderMin = 1.0;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmSizeSliderMin.ToString());
                return textWmSizeSliderMin;
            }
        }

        public double TextWmSizeSliderMax
        {
            get
            {
                var textWmSizeSliderMax = 100.0;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmSizeSliderMax.ToString());
                return textWmSizeSliderMax;
            }
        }

        /// <summary>
        /// Length of the longer formatted bound: "1.0" has 3 characters and "100.0" has 5, so the
        /// limit is 5.
        /// </summary>
        public int TextWmSizeTextBoxMaxLen
        {
            get
            {
                var textWmSizeMin = (1.0).ToString("F1").Length;
                var textWmSizeMax = (100.0).ToString("F1").Length;
                var textWmSizeTextBoxMaxLen = (textWmSizeMin > textWmSizeMax) ? textWmSizeMin : textWmSizeMax;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmSizeTextBoxMaxLen.ToString());

                return textWmSizeTextBoxMaxLen;
            }
        }
        public string TextWmSizeUnit
        {
            get
            {
                var sizeUnitName = mContext.langMgr.LoadString(174);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", sizeUnitName);
                return sizeUnitName;
            }
        }

        public string TextWmColorLabel
        {
            get
            {
                var textWmColorName = mContext.langMgr.LoadString(193);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", textWmColorName);
                return textWmColorName;
            }
        }

        public string TextWmColorButtonContent
        {
            get
            {
                var btnColorSetName = mContext.langMgr.LoadString(485);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", btnColorSetName);
                return btnColorSetName;
            }
        }

        /// <summary>
        /// The ticket holds the color as an RGB integer; "X6" gives at least six hex digits, so
        /// 0xFF0000 becomes "#FF0000", which the converter reads as opaque red.
        /// </summary>
        public SolidColorBrush TextWmColorContent
        {
            get
            {
                var outputTextWmColor = 0;
                long result = 0;
                result = mContext.ticket.Get(SettingIdentifier.IDTicketOutputTextWmColor, ref outputTextWmColor);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                string colorCode = outputTextWmColor.ToString("X6");

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", colorCode);
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + colorCode));
            }
        }

        public System.Windows.Input.ICommand TextWmColorButtonContentCommand { get; private set; }
        /// <summary>
        /// Opens a Windows Forms color dialog seeded with the current ticket color and the saved
        /// custom swatches. On OK it writes the chosen color to the ticket; the swatches are kept
        /// and listeners are notified whether or not the dialog was confirmed.
        /// </summary>
        private void OnButtonColorSetting()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            var colorDialog = new System.Windows.Forms.ColorDialog();
            colorDialog.AllowFullOpen = true;
            colorDialog.SolidColorOnly = false;
            Color col =  TextWmColorContent.Color;
            // The WPF color from TextWmColorContent is converted channel by channel into the
            // System.Drawing color the dialog expects.
            colorDialog.Color = System.Drawing.Color.FromArgb(                              
                                        col.A,
                                        col.R,
                                        col.G,
                                        col.B);
            colorDialog.CustomColors = mCustomColors;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                int addColor = 0;

                long conflictedFlag = 0;
                // Packs the channels as RRGGBB: R=0x12, G=0x34, B=0x56 gives "123456", parsed as
                // 0x123456; alpha is dropped.
                addColor = Convert.ToInt32((colorDialog.Color.R.ToString("X2") +
                                                  colorDialog.Color.G.ToString("X2") +
                                                  colorDialog.Color.B.ToString("X2")), 16);

                var result = mContext.ticket.Set(SettingIdentifier.IDTicketOutputTextWmColor, addColor, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", addColor.ToString(), result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.IDTicketOutputTextWmColor, addColor, result);
                }

            }
            // Saved even after Cancel, so swatches the user edited survive to the next opening.
            mCustomColors = colorDialog.CustomColors;
            OnPropertyChanged("TextWmColorContent");
            UpdatePrintTicket();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

    }
}
