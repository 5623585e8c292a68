using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace SPDUILib.PrintTicket
{
    /// <summary>
    /// One Print Schema PrintTicket and the PrintCapabilities it was initialised with. Every value lives in
    /// the ticket XML:
    /// - a setting is a psf:ParameterInit named after its SettingIdentifier member in the library's own
    ///   namespace (prefix "spd"), holding one psf:Value of type xsd:integer or xsd:string;
    /// - the document security values are ScoredProperties of Feature spd:DocumentSecurity, Option
    ///   spd:Password (UserPasswordString, SL) or spd:PKI (Recipients); the option (or spd:None) is ENCRYPTION;
    /// - the paper is the Print Schema psk:PageMediaSize (sizes in microns), the orientation psk:PageOrientation.
    /// The capabilities decide what is allowed: a psf:ParameterDef gives data type, default, minimum and
    /// maximum, a psf:Feature lists its options (the first one is the default).
    /// </summary>
    public class SPDPrintTicket
    {
        #region Constants

        private static readonly XNamespace mPsf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        private static readonly XNamespace mPsk = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";
        private static readonly XNamespace mXsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace mXsd = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// The library's own keywords, written with the prefix "spd".
        /// </summary>
        private static readonly XNamespace mSpd = "urn:syvavel:printing:settings";

        private const long RC_NOERROR = 0;
        /// <summary>No ticket loaded, not a Print Schema document, or an exception.</summary>
        private const long RC_FAILURE = 0x80000000;
        private const long RC_OVER_MAX = 0x80000101;
        private const long RC_LESS_MIN = 0x80000102;
        /// <summary>The capabilities do not offer the option.</summary>
        private const long RC_NOT_OFFERED = 0x80000103;
        /// <summary>Text given for an integer setting.</summary>
        private const long RC_WRONG_TYPE = 0x80000104;
        /// <summary>Neither the ticket nor the capabilities hold the setting.</summary>
        private const long RC_NOT_HELD = 0x80000201;

        private static readonly XName mPageMediaSize = mPsk + "PageMediaSize";
        private static readonly XName mPageOrientation = mPsk + "PageOrientation";
        private static readonly XName mDocumentSecurity = mSpd + "DocumentSecurity";
        private const string CUSTOM_MEDIA_SIZE = "CustomMediaSize";

        /// <summary>
        /// psk:PageOrientation options by the value of SettingIdentifier.PAGE_ORIENTATION (PageOrientation).
        /// </summary>
        private static readonly string[] mOrientations = { "Portrait", "Landscape", "ReversePortrait", "ReverseLandscape" };

        /// <summary>
        /// spd:DocumentSecurity options by the value of SettingIdentifier.ENCRYPTION, the security type
        /// (0 none, 1 password, 2 PKI: PKIRecipientsPassword).
        /// </summary>
        private static readonly string[] mSecurityTypes = { "None", "Password", "PKI" };

        /// <summary>
        /// Highest encryption level each PDF version allows: the level SPDUtility.GetEncryptLevelByPDFVersion
        /// gives the version (2 for any other version, as there).
        /// </summary>
        private static readonly Dictionary<string, int> mEncryptLevelByPDFVersion = new Dictionary<string, int>
        {
            { "1.3", 0 }, { "1.4", 0 }, { "1.5", 0 }, { "1.6", 1 }, { "1.7", 2 }, { "2.0", 2 }
        };

        /// <summary>
        /// Bit of each setting in the conflict flag: the lowest bit of the range that
        /// SPDPtErrMessage.GetConflictedSettingList reads as that setting.
        /// </summary>
        private static readonly Dictionary<SettingIdentifier, long> mConflictBits = new Dictionary<SettingIdentifier, long>
        {
            { SettingIdentifier.PageSelect, 1L },
            { SettingIdentifier.LogOutputInformation, 1L << 6 },
            { SettingIdentifier.TempOutputPath, 1L << 7 },
            { SettingIdentifier.BrightnessAdjustment, 1L << 8 },
            { SettingIdentifier.OutputSheetSelection, 1L << 9 },
            { SettingIdentifier.DocumentPaperSize, 1L << 10 },
            { SettingIdentifier.SheetSelection, 1L << 12 },
            { SettingIdentifier.BindingType, 1L << 15 },
            { SettingIdentifier.TextWatermark, 1L << 16 },
            { SettingIdentifier.RotationStamp, 1L << 17 },
            { SettingIdentifier.FoldingType, 1L << 21 },
            { SettingIdentifier.ProductType, 1L << 23 },
            { SettingIdentifier.DocumentSettings, 1L << 26 },
            { SettingIdentifier.PrintPosition, 1L << 28 },
            { SettingIdentifier.CutLength, 1L << 30 },
            { SettingIdentifier.PosterType, 1L << 31 },
            { SettingIdentifier.RewriteSave, 1L << 32 },
            { SettingIdentifier.WatermarkMode, 1L << 33 },
            { SettingIdentifier.JobResourceInformation, 1L << 39 },
            { SettingIdentifier.CenteringType, 1L << 46 },
            { SettingIdentifier.LogCreationType, 1L << 47 },
            { SettingIdentifier.NumberingFlg, 1L << 48 },
            { SettingIdentifier.Impose, 1L << 49 },
        };

        /// <summary>
        /// Settings the program reads and writes as strings.
        /// </summary>
        private static readonly HashSet<SettingIdentifier> mStringSettings = new HashSet<SettingIdentifier>
        {
            SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS,
            SettingIdentifier.DocumentProperty, SettingIdentifier.Gd_PreferredLanguage, SettingIdentifier.IccFileName,
            SettingIdentifier.IDTicketOutputTextWmFontname, SettingIdentifier.IDTicketOutputTextWmText,
            SettingIdentifier.IMAGING_RANGE, SettingIdentifier.OutputDestDirection, SettingIdentifier.PAGE_MEDIA_SIZE,
            SettingIdentifier.PAPER_NAME, SettingIdentifier.PDFVersion, SettingIdentifier.RewriteSave,
            SettingIdentifier.SettingIdentifier_EmbedFontList, SettingIdentifier.SI_DOCINFO_AUTHOR,
            SettingIdentifier.SI_DOCINFO_KEYWORD, SettingIdentifier.SI_DOCINFO_SUBJECT, SettingIdentifier.SI_DOCINFO_TITLE,
            SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE, SettingIdentifier.TIMESTAMPLICENSEFILE,
            SettingIdentifier.TIMESTAMPLICENSEPASSWORD, SettingIdentifier.TIMESTAMPLOGPATH, SettingIdentifier.TIMESTAMPSERVER,
            SettingIdentifier.OWNER_PASSWORD,
            // advanced page
            SettingIdentifier.PostProcessing, SettingIdentifier.TempOutputPath,
            SettingIdentifier.WATERMARK_IMAGE_PATH, SettingIdentifier.WATERMARK_PDF_PASSWORD, SettingIdentifier.WATERMARK_PDF_PATH,
        };

        /// <summary>
        /// Name each setting is stored under: the first member declared with its value (fields come in
        /// declaration order).
        /// </summary>
        private static readonly Dictionary<SettingIdentifier, string> mNames = typeof(SettingIdentifier)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .GroupBy(field => (SettingIdentifier)field.GetValue(null))
            .ToDictionary(group => group.Key, group => group.First().Name);

        #endregion

        private XDocument mTicket = null;
        private XDocument mCapabilities = null;
        private long mConflictFlag = 0;

        #region Public methods

        /// <summary>
        /// Loads the ticket and the capabilities from the streams' current positions and validates the
        /// conflicts. flag is true at every call site; its meaning is not visible, and it changes nothing.
        /// </summary>
        /// <returns>0, or RC_FAILURE (also in err) when a stream is no Print Schema document; the previous
        /// ticket then stays.</returns>
        public long Initialize(Stream printTicket, Stream printCapabilities, bool flag, ref long err)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long rc = RC_FAILURE;
            try
            {
                XDocument ticket = XDocument.Load(printTicket);
                XDocument capabilities = XDocument.Load(printCapabilities);
                if (ticket.Root.Name == mPsf + "PrintTicket" && capabilities.Root.Name == mPsf + "PrintCapabilities")
                {
                    mTicket = ticket;
                    mCapabilities = capabilities;
                    mConflictFlag = ComputeConflictFlag();
                    rc = RC_NOERROR;
                }
                else
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not a PrintTicket/PrintCapabilities pair,{0},{1}", ticket.Root.Name, capabilities.Root.Name);
                }
            }
            catch (Exception e)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
            }
            err = rc;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return rc;
        }

        /// <summary>
        /// Reinitialises from a saved ticket and the capabilities, which are read again from their start.
        /// </summary>
        /// <param name="elemNum">Number of settings (Feature and ParameterInit) in the imported ticket.</param>
        public long Import(Stream printTicket, Stream printCapabilities, ref long elemNum)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long err = 0;
            if (printCapabilities != null && printCapabilities.CanSeek)
            {
                printCapabilities.Seek(0, SeekOrigin.Begin);
            }
            long rc = Initialize(printTicket, printCapabilities, true, ref err);
            if (rc == RC_NOERROR)
            {
                elemNum = mTicket.Root.Elements().Count(e => e.Name == mPsf + "Feature" || e.Name == mPsf + "ParameterInit");
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return rc;
        }

        /// <summary>
        /// Writes the ticket XML to the stream (a new MemoryStream when it is null) and leaves the position
        /// at its end.
        /// </summary>
        public long Save(ref Stream stream)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            if (mTicket == null)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not initialized");
                return RC_FAILURE;
            }
            if (stream == null)
            {
                stream = new MemoryStream();
            }
            mTicket.Save(stream);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return RC_NOERROR;
        }

        /// <summary>
        /// The library states no "not recommended" rule, so there is nothing to ignore or report.
        /// </summary>
        public void SetIgonoreNotRecommendConflict(bool ignore)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ignore);
        }

        /// <summary>
        /// The ticket's value, else the capabilities' default.
        /// </summary>
        /// <returns>0; RC_NOT_HELD when neither holds it, RC_WRONG_TYPE when it is no integer; value is then
        /// left as it was.</returns>
        public long Get(SettingIdentifier id, ref int value)
        {
            string text;
            long rc = Read(id, out text);
            if (rc == RC_NOERROR)
            {
                int number;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    value = number;
                }
                else
                {
                    rc = RC_WRONG_TYPE;
                }
            }
            if (rc != RC_NOERROR)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1:X}", id, rc);
            }
            return rc;
        }

        /// <summary>
        /// The ticket's value, else the capabilities' default; an integer setting gives its decimal text.
        /// </summary>
        public long Get(SettingIdentifier id, ref string value)
        {
            string text;
            long rc = Read(id, out text);
            if (rc == RC_NOERROR)
            {
                value = text;
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1:X}", id, rc);
            }
            return rc;
        }

        /// <summary>
        /// Checks the value against the capabilities and writes it when allowed.
        /// </summary>
        /// <param name="err">The conflict flag of the ticket after the write.</param>
        /// <returns>0, 0x80000101 over the maximum, 0x80000102 under the minimum, 0x80000103 an option the
        /// capabilities do not offer, 0x80000104 no integer, 0x80000201 a setting the capabilities do not hold.</returns>
        public long Set(SettingIdentifier id, int value, ref long err, CheckTarget target = CheckTarget.ALL)
        {
            return Apply(id, value.ToString(CultureInfo.InvariantCulture), target, true, ref err);
        }

        /// <summary>
        /// Checks the value against the capabilities and writes it when allowed (codes as the int form).
        /// </summary>
        public long Set(SettingIdentifier id, string value, ref long err, CheckTarget target = CheckTarget.ALL)
        {
            return Apply(id, value, target, true, ref err);
        }

        /// <summary>
        /// Set without writing: the code Set would return, and in conflicted the conflict flag the ticket
        /// would have.
        /// </summary>
        public long Check(SettingIdentifier id, int value, CheckTarget target, ref long conflicted)
        {
            return Apply(id, value.ToString(CultureInfo.InvariantCulture), target, false, ref conflicted);
        }

        /// <summary>
        /// Set without writing (see the int form).
        /// </summary>
        public long Check(SettingIdentifier id, string value, CheckTarget target, ref long conflicted)
        {
            return Apply(id, value, target, false, ref conflicted);
        }

        /// <summary>
        /// Computes the conflict flag of the whole ticket and keeps it for GetConflictFlag.
        /// </summary>
        public long ValidateConflict(ref long flag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            if (mTicket == null)
            {
                return RC_FAILURE;
            }
            mConflictFlag = ComputeConflictFlag();
            flag = mConflictFlag;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0:X}", flag);
            return RC_NOERROR;
        }

        /// <summary>
        /// The conflict flag of the last validation (Initialize, Import or ValidateConflict).
        /// </summary>
        public long GetConflictFlag(ref long flag)
        {
            if (mTicket == null)
            {
                return RC_FAILURE;
            }
            flag = mConflictFlag;
            return RC_NOERROR;
        }

        /// <summary>
        /// The capabilities' psk:PageMediaSize options; an empty list when there are none.
        /// </summary>
        public void GetPageMediaSizeList(out List<SkyPageMediaSize> list)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            list = new List<SkyPageMediaSize>();
            foreach (XElement option in Options(CapabilitiesFeature(mPageMediaSize)))
            {
                string name = NameOf(option).LocalName;
                list.Add(new SkyPageMediaSize()
                {
                    name = name,
                    displayName = PropertyValue(option, mPsk + "DisplayName") ?? name,
                    width = FixedSize(option, mPsk + "MediaSizeWidth"),
                    height = FixedSize(option, mPsk + "MediaSizeHeight"),
                });
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", list.Count);
        }

        /// <summary>
        /// Sets the paper: the option whose display name or name is name, else the custom size, with the
        /// size checked against the capabilities' psk:PageMediaSizeMediaSizeWidth/Height; name becomes PAPER_NAME.
        /// </summary>
        /// <returns>PrintTicketReturnValue (NO_ERROR, PAGE_MEDIA_SIZE_SIZE_ERROR_MAX/MIN), or 0x80000103 when
        /// the capabilities offer no such option.</returns>
        public long SetPageMediaSize(string name, int width, int height, CheckTarget target)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long rc = RC_FAILURE;
            try
            {
                if (mTicket != null)
                {
                    XElement option = Options(CapabilitiesFeature(mPageMediaSize)).FirstOrDefault(o => PropertyValue(o, mPsk + "DisplayName") == name || NameOf(o).LocalName == name);
                    rc = WriteMediaSize(option != null ? NameOf(option) : mPsk + CUSTOM_MEDIA_SIZE, width, height);
                    if (rc == RC_NOERROR)
                    {
                        WriteInit(KeywordName(SettingIdentifier.PAPER_NAME), name, true);
                    }
                }
            }
            catch (Exception e)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
                rc = RC_FAILURE;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0:X}", rc);
            return rc;
        }

        /// <summary>
        /// Whether the setting holds a string.
        /// </summary>
        public static bool IsStringSettingIdentifier(SettingIdentifier id)
        {
            return mStringSettings.Contains(id);
        }

        #endregion

        #region Reading and writing settings

        /// <summary>
        /// Checks the value and writes it into the ticket; without write, or on failure, the ticket is put
        /// back as it was. Every target checks the same way (one ticket).
        /// </summary>
        private long Apply(SettingIdentifier id, string value, CheckTarget target, bool write, ref long conflicted)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START {0},{1}", id, target);
            long rc = RC_FAILURE;
            try
            {
                if (mTicket != null)
                {
                    XDocument before = new XDocument(mTicket);
                    rc = Write(id, value);
                    if (rc == RC_NOERROR)
                    {
                        conflicted = ComputeConflictFlag();
                    }
                    if (!write || rc != RC_NOERROR)
                    {
                        mTicket = before;
                    }
                }
            }
            catch (Exception e)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
                rc = RC_FAILURE;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0:X}", rc);
            return rc;
        }

        private long Read(SettingIdentifier id, out string text)
        {
            text = null;
            if (mTicket == null)
            {
                return RC_FAILURE;
            }
            XElement option;
            switch (id)
            {
                case SettingIdentifier.PAGE_ORIENTATION:
                    option = SelectedOption(mPageOrientation);
                    int index = option == null ? -1 : Array.IndexOf(mOrientations, NameOf(option).LocalName);
                    if (index < 0)
                    {
                        return RC_NOT_HELD;
                    }
                    text = index.ToString(CultureInfo.InvariantCulture);
                    return RC_NOERROR;
                case SettingIdentifier.PAGE_MEDIA_SIZE:
                    option = SelectedOption(mPageMediaSize);
                    if (option == null)
                    {
                        return RC_NOT_HELD;
                    }
                    text = NameOf(option).LocalName;
                    return RC_NOERROR;
                case SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH:
                    return ReadScored(SelectedOption(mPageMediaSize), mPsk + "MediaSizeWidth", out text);
                case SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT:
                    return ReadScored(SelectedOption(mPageMediaSize), mPsk + "MediaSizeHeight", out text);
                case SettingIdentifier.ENCRYPTION:
                    option = SelectedOption(mDocumentSecurity);
                    index = option == null ? -1 : Array.IndexOf(mSecurityTypes, NameOf(option).LocalName);
                    if (index < 0)
                    {
                        return RC_NOT_HELD;
                    }
                    text = index.ToString(CultureInfo.InvariantCulture);
                    return RC_NOERROR;
                case SettingIdentifier.DOCUMENT_SECURITY_PASSWORD:
                    return ReadScored(SecurityOption("Password"), mSpd + "UserPasswordString", out text);
                case SettingIdentifier.DOCUMENT_SECURITY_LEVEL:
                    return ReadScored(SecurityOption("Password"), mSpd + "SL", out text);
                case SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS:
                    return ReadScored(SecurityOption("PKI"), mSpd + "Recipients", out text);
                default:
                    return ReadParameter(KeywordName(id), out text);
            }
        }

        private long Write(SettingIdentifier id, string text)
        {
            int number;
            bool isNumber = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            string current;
            switch (id)
            {
                case SettingIdentifier.PAGE_ORIENTATION:
                    if (!isNumber)
                    {
                        return RC_WRONG_TYPE;
                    }
                    if (number < 0 || number >= mOrientations.Length || CapabilitiesOption(mPageOrientation, mPsk + mOrientations[number]) == null)
                    {
                        return RC_NOT_OFFERED;
                    }
                    TicketOption(mPageOrientation, mPsk + mOrientations[number]);
                    return RC_NOERROR;
                case SettingIdentifier.PAGE_MEDIA_SIZE:
                    XElement option = Options(CapabilitiesFeature(mPageMediaSize)).FirstOrDefault(o => NameOf(o).LocalName == text);
                    if (option == null)
                    {
                        return RC_NOT_OFFERED;
                    }
                    return WriteMediaSize(NameOf(option), SizeOf(option, mPsk + "MediaSizeWidth"), SizeOf(option, mPsk + "MediaSizeHeight"));
                case SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH:
                case SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT:
                    if (!isNumber)
                    {
                        return RC_WRONG_TYPE;
                    }
                    option = SelectedOption(mPageMediaSize);
                    if (option == null || Read(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, out current) != RC_NOERROR)
                    {
                        return RC_NOT_HELD;
                    }
                    int width = int.Parse(current, CultureInfo.InvariantCulture);
                    if (Read(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, out current) != RC_NOERROR)
                    {
                        return RC_NOT_HELD;
                    }
                    int height = int.Parse(current, CultureInfo.InvariantCulture);
                    return id == SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH
                        ? WriteMediaSize(NameOf(option), number, height)
                        : WriteMediaSize(NameOf(option), width, number);
                case SettingIdentifier.ENCRYPTION:
                    if (!isNumber)
                    {
                        return RC_WRONG_TYPE;
                    }
                    if (number < 0 || number >= mSecurityTypes.Length || CapabilitiesOption(mDocumentSecurity, mSpd + mSecurityTypes[number]) == null)
                    {
                        return RC_NOT_OFFERED;
                    }
                    TicketOption(mDocumentSecurity, mSpd + mSecurityTypes[number]);
                    return RC_NOERROR;
                case SettingIdentifier.DOCUMENT_SECURITY_PASSWORD:
                    return WriteSecurity("Password", "UserPasswordString", text, true);
                case SettingIdentifier.DOCUMENT_SECURITY_LEVEL:
                    return isNumber ? WriteSecurity("Password", "SL", text, false) : RC_WRONG_TYPE;
                case SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS:
                    return WriteSecurity("PKI", "Recipients", text, true);
                default:
                    XName name = KeywordName(id);
                    bool isString;
                    long rc = CheckParameter(name, ref text, out isString);
                    if (rc == RC_NOERROR)
                    {
                        WriteInit(name, text, isString);
                    }
                    return rc;
            }
        }

        /// <summary>
        /// The ticket's psf:ParameterInit, else the capabilities' psf:DefaultValue of the psf:ParameterDef.
        /// </summary>
        private long ReadParameter(XName name, out string text)
        {
            text = ValueOf(Child(mTicket.Root, "ParameterInit", name))
                ?? PropertyValue(Child(mCapabilities.Root, "ParameterDef", name), mPsf + "DefaultValue");
            return text != null ? RC_NOERROR : RC_NOT_HELD;
        }

        /// <summary>
        /// Checks text against the psf:ParameterDef: data type, psf:MinValue and psf:MaxValue. An integer is
        /// rewritten in invariant form.
        /// </summary>
        private long CheckParameter(XName name, ref string text, out bool isString)
        {
            isString = false;
            XElement definition = Child(mCapabilities.Root, "ParameterDef", name);
            if (definition == null)
            {
                return RC_NOT_HELD;
            }
            string type = PropertyValue(definition, mPsf + "DataType") ?? "";
            isString = type.Substring(type.IndexOf(':') + 1) == "string";
            if (isString)
            {
                return RC_NOERROR;
            }
            long number;
            if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return RC_WRONG_TYPE;
            }
            string max = PropertyValue(definition, mPsf + "MaxValue");
            string min = PropertyValue(definition, mPsf + "MinValue");
            if (max != null && number > long.Parse(max, CultureInfo.InvariantCulture))
            {
                return RC_OVER_MAX;
            }
            if (min != null && number < long.Parse(min, CultureInfo.InvariantCulture))
            {
                return RC_LESS_MIN;
            }
            text = number.ToString(CultureInfo.InvariantCulture);
            return RC_NOERROR;
        }

        private void WriteInit(XName name, string text, bool isString)
        {
            XElement init = Child(mTicket.Root, "ParameterInit", name);
            if (init == null)
            {
                init = new XElement(mPsf + "ParameterInit", new XAttribute("name", Prefixed(name)));
                mTicket.Root.Add(init);
            }
            init.ReplaceNodes(NewValue(text, isString));
        }

        /// <summary>
        /// Selects the paper option with the size, both dimensions checked first. A dimension the option
        /// takes from a parameter (psf:ParameterRef, the custom size) goes into that parameter's ParameterInit.
        /// </summary>
        private long WriteMediaSize(XName optionName, int width, int height)
        {
            XElement capabilitiesOption = CapabilitiesOption(mPageMediaSize, optionName);
            if (capabilitiesOption == null)
            {
                return RC_NOT_OFFERED;
            }
            XName[] dimensions = { mPsk + "MediaSizeWidth", mPsk + "MediaSizeHeight" };
            string[] values = { width.ToString(CultureInfo.InvariantCulture), height.ToString(CultureInfo.InvariantCulture) };
            for (int i = 0; i < dimensions.Length; i++)
            {
                bool isString;
                long rc = CheckParameter(mPsk + ("PageMediaSize" + dimensions[i].LocalName), ref values[i], out isString);
                if (rc != RC_NOERROR && rc != RC_NOT_HELD)
                {
                    return rc;
                }
            }
            XElement option = TicketOption(mPageMediaSize, optionName);
            option.RemoveNodes();
            for (int i = 0; i < dimensions.Length; i++)
            {
                XElement property = new XElement(mPsf + "ScoredProperty", new XAttribute("name", Prefixed(dimensions[i])));
                XName parameter = NameOf(Child(capabilitiesOption, "ScoredProperty", dimensions[i])?.Element(mPsf + "ParameterRef"));
                if (parameter != null)
                {
                    property.Add(new XElement(mPsf + "ParameterRef", new XAttribute("name", Prefixed(parameter))));
                    WriteInit(parameter, values[i], false);
                }
                else
                {
                    property.Add(NewValue(values[i], false));
                }
                option.Add(property);
            }
            return RC_NOERROR;
        }

        /// <summary>
        /// Selects the spd:DocumentSecurity option (when the capabilities offer it) and sets one of its
        /// ScoredProperties.
        /// </summary>
        private long WriteSecurity(string optionName, string propertyName, string text, bool isString)
        {
            if (CapabilitiesOption(mDocumentSecurity, mSpd + optionName) == null)
            {
                return RC_NOT_OFFERED;
            }
            XElement option = TicketOption(mDocumentSecurity, mSpd + optionName);
            XElement property = Child(option, "ScoredProperty", mSpd + propertyName);
            if (property == null)
            {
                property = new XElement(mPsf + "ScoredProperty", new XAttribute("name", Prefixed(mSpd + propertyName)));
                option.Add(property);
            }
            property.ReplaceNodes(NewValue(text, isString));
            return RC_NOERROR;
        }

        /// <summary>
        /// The conflict flag: the bit of each setting of mConflictBits whose value the capabilities do not
        /// allow, and the PDF version's bit when the encryption level is above the one the version allows.
        /// </summary>
        private long ComputeConflictFlag()
        {
            long flag = 0;
            foreach (KeyValuePair<SettingIdentifier, long> bit in mConflictBits)
            {
                string text;
                bool isString;
                XName name = KeywordName(bit.Key);
                if (ReadParameter(name, out text) == RC_NOERROR && CheckParameter(name, ref text, out isString) != RC_NOERROR)
                {
                    flag |= bit.Value;
                }
            }
            string version;
            string level;
            int allowed;
            int number;
            if (Read(SettingIdentifier.PDFVersion, out version) == RC_NOERROR && Read(SettingIdentifier.EncryptLevel, out level) == RC_NOERROR
                && int.TryParse(level, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                if (!mEncryptLevelByPDFVersion.TryGetValue(version, out allowed))
                {
                    allowed = 2;
                }
                if (number > allowed)
                {
                    flag |= mConflictBits[SettingIdentifier.PageSelect];
                }
            }
            return flag;
        }

        #endregion

        #region XML helpers

        private static XName KeywordName(SettingIdentifier id)
        {
            string name;
            return mNames.TryGetValue(id, out name) ? mSpd + name : null;
        }

        /// <summary>
        /// The name attribute of a Print Schema element, a QName resolved against the element's namespaces.
        /// </summary>
        private static XName NameOf(XElement element)
        {
            string qname = (string)element?.Attribute("name");
            if (qname == null)
            {
                return null;
            }
            int colon = qname.IndexOf(':');
            if (colon < 0)
            {
                return XName.Get(qname);
            }
            XNamespace ns = element.GetNamespaceOfPrefix(qname.Substring(0, colon));
            return ns == null ? null : ns + qname.Substring(colon + 1);
        }

        /// <summary>
        /// The first psf child of that kind (Feature, Option, ParameterInit ...) named name.
        /// </summary>
        private static XElement Child(XElement parent, string kind, XName name)
        {
            if (parent == null || name == null)
            {
                return null;
            }
            return parent.Elements(mPsf + kind).FirstOrDefault(e => NameOf(e) == name);
        }

        private static IEnumerable<XElement> Options(XElement feature)
        {
            return feature == null ? Enumerable.Empty<XElement>() : feature.Elements(mPsf + "Option");
        }

        private static string ValueOf(XElement element)
        {
            return element?.Element(mPsf + "Value")?.Value;
        }

        private static string PropertyValue(XElement parent, XName name)
        {
            return ValueOf(Child(parent, "Property", name));
        }

        /// <summary>
        /// A size the option states as a value; 0 when it takes it from a parameter.
        /// </summary>
        private static int FixedSize(XElement option, XName dimension)
        {
            int size;
            return int.TryParse(ValueOf(Child(option, "ScoredProperty", dimension)), NumberStyles.Integer, CultureInfo.InvariantCulture, out size) ? size : 0;
        }

        /// <summary>
        /// The option's size: its value, else the default of the parameter it refers to.
        /// </summary>
        private int SizeOf(XElement option, XName dimension)
        {
            string text;
            int size;
            ReadScored(option, dimension, out text);
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out size) ? size : 0;
        }

        private XElement CapabilitiesFeature(XName feature)
        {
            return Child(mCapabilities.Root, "Feature", feature);
        }

        private XElement CapabilitiesOption(XName feature, XName option)
        {
            return Child(CapabilitiesFeature(feature), "Option", option);
        }

        /// <summary>
        /// The ticket's option of the feature, else the capabilities' first (default) option.
        /// </summary>
        private XElement SelectedOption(XName feature)
        {
            return Options(Child(mTicket.Root, "Feature", feature)).FirstOrDefault() ?? Options(CapabilitiesFeature(feature)).FirstOrDefault();
        }

        /// <summary>
        /// The spd:DocumentSecurity option of that name: the ticket's when selected, else the capabilities'.
        /// </summary>
        private XElement SecurityOption(string optionName)
        {
            XElement option = SelectedOption(mDocumentSecurity);
            return NameOf(option) == mSpd + optionName ? option : CapabilitiesOption(mDocumentSecurity, mSpd + optionName);
        }

        /// <summary>
        /// A ScoredProperty's psf:Value, or the value of the parameter its psf:ParameterRef names.
        /// </summary>
        private long ReadScored(XElement option, XName propertyName, out string text)
        {
            text = null;
            XElement property = Child(option, "ScoredProperty", propertyName);
            if (property == null)
            {
                return RC_NOT_HELD;
            }
            XElement reference = property.Element(mPsf + "ParameterRef");
            if (reference != null)
            {
                return ReadParameter(NameOf(reference), out text);
            }
            text = ValueOf(property);
            return text != null ? RC_NOERROR : RC_NOT_HELD;
        }

        /// <summary>
        /// Selects the option in the ticket's feature (adding the feature), keeping it when already selected.
        /// </summary>
        private XElement TicketOption(XName feature, XName optionName)
        {
            XElement ticketFeature = Child(mTicket.Root, "Feature", feature);
            if (ticketFeature == null)
            {
                ticketFeature = new XElement(mPsf + "Feature", new XAttribute("name", Prefixed(feature)));
                mTicket.Root.Add(ticketFeature);
            }
            XElement option = Child(ticketFeature, "Option", optionName);
            if (option == null)
            {
                ticketFeature.Elements(mPsf + "Option").Remove();
                option = new XElement(mPsf + "Option", new XAttribute("name", Prefixed(optionName)));
                ticketFeature.Add(option);
            }
            return option;
        }

        private XElement NewValue(string text, bool isString)
        {
            Prefixed(mXsi + "type");
            return new XElement(mPsf + "Value", new XAttribute(mXsi + "type", Prefixed(mXsd + (isString ? "string" : "integer"))), text);
        }

        /// <summary>
        /// The name as a QName of the ticket, declaring its namespace on the root when missing.
        /// </summary>
        private string Prefixed(XName name)
        {
            XElement root = mTicket.Root;
            string prefix = root.GetPrefixOfNamespace(name.Namespace);
            if (prefix == null)
            {
                prefix = name.Namespace == mPsk ? "psk" : name.Namespace == mXsi ? "xsi" : name.Namespace == mXsd ? "xsd" : "spd";
                root.SetAttributeValue(XNamespace.Xmlns + prefix, name.NamespaceName);
            }
            return prefix + ":" + name.LocalName;
        }

        #endregion
    }
}
