/*
 * Groups setting identifiers by the print-settings screen's tabs, which the summary comments name
 * as large (top-level) and small (sub) tabs. Each sub-tab owns one fixed static set.
 * GetLocalManageList hands back that shared set directly. GetGlobalManageList builds a fresh set
 * by copying and merging the sets of the sub-tabs under one top-level tab. Neither method changes
 * state, so the two can be called in any order. An unmatched navigation value yields null from
 * either method.
 */
using SPDUILib.PrintTicket;
using System.Collections.Generic;
using System.Reflection;

namespace SyvaVel.Model
{
    /// <summary>
    /// The static set fields are declared below the methods but are still initialized when the type
    /// is first used, before either method runs, so no switch case can hand out a null set.
    /// </summary>
    public static class ManageSettingItems
    {
        /// <summary>
        /// 大タブに付属するアイテムを取得
        /// </summary>
        public static HashSet<SettingIdentifier> GetGlobalManageList(GLOBAL_NAVIGATION global)
        {
            // START is traced on every call, but END is traced only on the default branch; matched
            // cases return straight out of the switch.
            Log.TRACE("ManageSettingItems", MethodBase.GetCurrentMethod().Name, "START");

            // Each top-level tab maps to the union of its sub-tabs' sets; for example, LAYOUT
            // yields the 7 page-setting items plus the 17 watermark items, 24 in all.
            switch (global)
            {
                case GLOBAL_NAVIGATION.BASE:
                    // A new set is built even when a tab has a single source, so the caller may
                    // add or remove items without altering the shared static set.
                    return new HashSet<SettingIdentifier>(LOCALITEM_BASESETTING);
                case GLOBAL_NAVIGATION.LAYOUT:
                    var h1 = new HashSet<SettingIdentifier>(LOCALITEM_PAGESETTING);
                    // UnionWith keeps one copy of any identifier found in both sets; as listed,
                    // the page-setting and watermark sets share none, so the count is the plain
                    // sum.
                    h1.UnionWith(LOCALITEM_WATERMARK);
                    return h1;
                case GLOBAL_NAVIGATION.QUALITY:
                    // QUALITY merges 5 image-compression items with 3 object-compression items,
                    // giving 8.
                    var h2 = new HashSet<SettingIdentifier>(LOCALITEM_IMAGECOMPRESSION);
                    h2.UnionWith(LOCALITEM_PDFOBJECTCOMPRESSION);
                    return h2;
                case GLOBAL_NAVIGATION.EMBEDDEDFONT:
                    return new HashSet<SettingIdentifier>(LOCALITEM_EMBEDDEDFONT);
                case GLOBAL_NAVIGATION.SECURITY:
                    return new HashSet<SettingIdentifier>(LOCALITEM_SECURITY);
                case GLOBAL_NAVIGATION.DOCUMENTINFO:
                    // DOCUMENTINFO merges three sub-tabs: 5 document-info, 3 standard and 10
                    // viewer items, giving 18. The order of the unions has no effect on
                    // membership.
                    var h3 = new HashSet<SettingIdentifier>(LOCALITEM_DOCUMENTINFO);
                    h3.UnionWith(LOCALITEM_STANDARD);
                    h3.UnionWith(LOCALITEM_VIEWPREFERENCE);
                    return h3;
                case GLOBAL_NAVIGATION.TIMESTAMP:
                    return new HashSet<SettingIdentifier>(LOCALITEM_TIMESTAMP);
                // Any unmatched value, including an integer cast to the enum that names no member,
                // returns null rather than an empty set, so callers must null-check before
                // enumerating.
                default:
                    Log.TRACE("ManageSettingItems", MethodBase.GetCurrentMethod().Name, "END");
                    return null;
            }
        }

        /// <summary>
        /// 小タブに付属するアイテムを取得
        /// </summary>
        public static HashSet<SettingIdentifier> GetLocalManageList(LOCAL_NAVIGATION local)
        {
            Log.TRACE("ManageSettingItems", MethodBase.GetCurrentMethod().Name, "START");

            // Each sub-tab maps one-to-one to a single set. Unlike the global method, the returned
            // reference is the static set itself, shared by every caller and by
            // GetGlobalManageList's copies. A caller that modifies it changes what both methods
            // return from then on.
            switch (local)
            {
                case LOCAL_NAVIGATION.BASESETTING:
                    return LOCALITEM_BASESETTING;
                case LOCAL_NAVIGATION.PAGESETTING:
                    return LOCALITEM_PAGESETTING;
                case LOCAL_NAVIGATION.WATERMARK:
                    return LOCALITEM_WATERMARK;
                case LOCAL_NAVIGATION.IMAGECOMPRESSION:
                    return LOCALITEM_IMAGECOMPRESSION;
                case LOCAL_NAVIGATION.PDFOBJECTCOMPRESSION:
                    return LOCALITEM_PDFOBJECTCOMPRESSION;
                case LOCAL_NAVIGATION.EMBEDDEDFONT:
                    return LOCALITEM_EMBEDDEDFONT;
                case LOCAL_NAVIGATION.SECURITY:
                    return LOCALITEM_SECURITY;
                case LOCAL_NAVIGATION.DOCUMENTINFO:
                    return LOCALITEM_DOCUMENTINFO;
                case LOCAL_NAVIGATION.STANDARD:
                    return LOCALITEM_STANDARD;
                case LOCAL_NAVIGATION.VIEWPREFERENCE:
                    return LOCALITEM_VIEWPREFERENCE;
                case LOCAL_NAVIGATION.TIMESTAMP:
                    return LOCALITEM_TIMESTAMP;
                // As in the global method, an unlisted sub-tab yields null, and this is the only
                // path that traces END.
                default:
                    Log.TRACE("ManageSettingItems", MethodBase.GetCurrentMethod().Name, "END");
                    return null;
            }
        }

        /// <summary>
        /// 基本
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_BASESETTING = new HashSet<SettingIdentifier>{
            SettingIdentifier.COLOR,
            SettingIdentifier.DUPLEX,
            SettingIdentifier.SCALETOFIT,
            SettingIdentifier.PAGEROTATION,
            SettingIdentifier.ZOOMPERCENTAGE,
            SettingIdentifier.FRONTPAGEDIRECTION,
            SettingIdentifier.USE_ADOBE_READER,
            SettingIdentifier.ADOBE_READER_EXE,
            SettingIdentifier.OVERWRITE_MODE ,
            // the PDF version's conflict bit (SPDPtErrMessage.GetConflictedSettingList)
            SettingIdentifier.PageSelect,
            SettingIdentifier.THREADS
        };

        /// <summary>
        /// ページ設定
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_PAGESETTING = new HashSet<SettingIdentifier>{
            SettingIdentifier.BINDING,
            SettingIdentifier.STARTINGPAGENUMBER,
            SettingIdentifier.NUP_ORIENTATION,
            SettingIdentifier.NUP_PAGEORDER_HORIZONTAL,
            SettingIdentifier.NUP_PAGEORDER_VERTICAL,
            SettingIdentifier.PAGEMARGIN,
            SettingIdentifier.ACCURACY
        };

        /// <summary>
        /// 透かし
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_WATERMARK = new HashSet<SettingIdentifier>{
            SettingIdentifier.WATERMARK_TYPE,
            SettingIdentifier.WATERMARK_LAYER,
            SettingIdentifier.WATERMARK_OPACITY,
            SettingIdentifier.WATERMARK_ROTATION,
            SettingIdentifier.WATERMARK_PAGES,
            SettingIdentifier.WATERMARK_TEXT,
            SettingIdentifier.WATERMARK_COLOR,
            SettingIdentifier.WATERMARK_FONT,
            SettingIdentifier.WATERMARK_FONT_SIZE,
            SettingIdentifier.WATERMARK_POSITION,
            SettingIdentifier.WATERMARK_OFFSETX,
            SettingIdentifier.WATERMARK_OFFSETY,
            SettingIdentifier.WATERMARK_LOCK_TO_EDGE,
            SettingIdentifier.WATERMARK_IMAGE_PATH,
            SettingIdentifier.WATERMARK_IMAGE_SCALE,
            SettingIdentifier.WATERMARK_USE_LETTERBOX,
            SettingIdentifier.WATERMARK_OUTLINE
        };

        /// <summary>
        /// 画像圧縮
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_IMAGECOMPRESSION = new HashSet<SettingIdentifier>{
            SettingIdentifier.COMPRESSIONIMAGEDOWNSAMPLE,
            SettingIdentifier.COMPRESSIONIMAGEMAXDPI,
            SettingIdentifier.COMPRESSIONIMAGEMINDPI,
            SettingIdentifier.COMPRESSIONIMAGESMOOTHING ,
            SettingIdentifier.COMPRESSIONCOLORIMAGE
         };

        /// <summary>
        /// PDFオブジェクト圧縮
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_PDFOBJECTCOMPRESSION = new HashSet<SettingIdentifier>{
            SettingIdentifier.COMPRESSIONCONTENTSTREAMS,
            SettingIdentifier.COMPRESSIONCOMPRESSDOCSTRUCTURE,
            SettingIdentifier.COMPRESSIONREMOVEDOCTEMPLATES
        };

        /// <summary>
        /// 埋め込みフォント
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_EMBEDDEDFONT = new HashSet<SettingIdentifier>{
            SettingIdentifier.DOWNSAMPLE_DPI,
            SettingIdentifier.EMBED_FONT,
            SettingIdentifier.SUBSET_EMBEDDED_FONTS_SIZE_LIMIT,
            SettingIdentifier.SUBSET_EMBEDDED_FONTS_SYMBOLS,
            SettingIdentifier.SUBSET_EMBEDDED_FONTS_PERCENTAGE
        };

        /// <summary>
        /// セキュリティ
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_SECURITY = new HashSet<SettingIdentifier>{
            SettingIdentifier.DO_NOT_OVERWRITE,
            SettingIdentifier.ENCRYPTION,
            SettingIdentifier.ENCRYPTION_LEVEL,
            SettingIdentifier.OWNER_PASSWORD,
            SettingIdentifier.USER_PASSWORD,
            SettingIdentifier.ALLOW_PRINTING,
            SettingIdentifier.ALLOW_DEGRADED_PRINTING,
            SettingIdentifier.ALLOW_MODIFY_CONTENTS,
            SettingIdentifier.ALLOW_MODIFY_ANNOTATIONS,
            SettingIdentifier.ALLOW_COPY,
            SettingIdentifier.ALLOW_SCREEN_READERS,
            SettingIdentifier.ALLOW_ASSEMBLY
        };

        /// <summary>
        /// 文書情報
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_DOCUMENTINFO = new HashSet<SettingIdentifier>{
            SettingIdentifier.DOCINFO_AUTHOR,
            SettingIdentifier.DOCINFO_CREATOR,
            SettingIdentifier.DOCINFO_KEYWORDS,
            SettingIdentifier.DOCINFO_SUBJECT,
            SettingIdentifier.DOCINFO_TITLE
        };

        /// <summary>
        /// 標準
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_STANDARD = new HashSet<SettingIdentifier>{
            SettingIdentifier.STANDARD_PDFX,
            SettingIdentifier.STANDARD_OUTPUTPROFILE,
            SettingIdentifier.STANDARD_OUTPUTCONDITION
        };

        /// <summary>
        /// ビューアーの設定
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_VIEWPREFERENCE = new HashSet<SettingIdentifier>{
            SettingIdentifier.VIEW_PAGELAYOUT,
            SettingIdentifier.VIEW_CENTERONSCREEN,
            SettingIdentifier.VIEW_DOCUMENTTITLE,
            SettingIdentifier.VIEW_FITTOWINDOW,
            SettingIdentifier.VIEW_HIDEMENUBAR,
            SettingIdentifier.VIEW_HIDEWINDOWUI,
            SettingIdentifier.VIEW_HIDETOOLBAR,
            SettingIdentifier.VIEW_NONFULLSCREEN,
            SettingIdentifier.VIEW_FULLSCREENBEHAVIOR,
            SettingIdentifier.VIEW_OPENFULLSCREEN
        };

        /// <summary>
        /// タイムスタンプ
        /// </summary>
        private static readonly HashSet<SettingIdentifier> LOCALITEM_TIMESTAMP = new HashSet<SettingIdentifier>{
            SettingIdentifier.TS_USE_CUSTOM_SIGNATURE,
            SettingIdentifier.TS_USE_TIMESTAMP_SERVER,
            SettingIdentifier.TS_SERVER_NAME,
            SettingIdentifier.TS_SERVER_PORT,
            SettingIdentifier.TS_USE_PROXY,
            SettingIdentifier.TS_USE_PROXY_SERVER,
            SettingIdentifier.TS_PROXY_SERVER_NAME,
            SettingIdentifier.TS_PROXY_SERVER_PORT,
            SettingIdentifier.TS_USE_PROXY_AUTHTYPE,
            SettingIdentifier.TS_PROXY_AUTHTYPE,
            SettingIdentifier.TS_PROXY_AUTH_USER_NAME,
            SettingIdentifier.TS_PROXY_AUTH_PASSWORD,
            SettingIdentifier.TS_PROXY_AUTH_DOMAIN,
            SettingIdentifier.TS_USE_SERVER_AUTHENTICATION,
            SettingIdentifier.TS_SERVER_USER_NAME,
            SettingIdentifier.TS_SERVER_PASSWORD,
            SettingIdentifier.TS_SERVER_AUTH_DOMAIN,
            SettingIdentifier.TS_SIGNATURE_REASON,
            SettingIdentifier.TS_SIGNATURE_CONTACT,
            SettingIdentifier.TS_SIGNATURE_LOCATION
        };
    }
}
