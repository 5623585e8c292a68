using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// 画面【レイアウトプレビュー】のビューモデル
    /// The page as the ticket holds it (paper size and orientation, margin, scale), fitted and centred in
    /// the size the view reports: the paper rectangle and, inside it, the printed image.
    /// </summary>
    public class LayoutPreviewViewModel : ViewModelBase
    {
        /// <summary>
        /// コンテキストオブジェクト
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// プレビュー領域の幅
        /// </summary>
        private double mControlWidth;
        /// <summary>
        /// プレビュー領域の高さ
        /// </summary>
        private double mControlHeight;

        /// <summary>
        /// 画面【レイアウトプレビュー】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        public LayoutPreviewViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プレビュー領域のサイズ通知
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        public void NotifyLayoutPreviewControlSize(double width, double height)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mControlWidth = width;
            mControlHeight = height;
            PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 用紙と印刷イメージの矩形 (left, top, width, height の順に用紙、イメージ)
        /// </summary>
        private double[] Measure()
        {
            double[] rect = new double[8];
            int width = 0;
            int height = 0;
            int orientation = 0;
            int margin = 0;
            int scale = 100;
            long result = mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref width)
                | mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref height)
                | mContext.ticket.Get(SettingIdentifier.PAGE_ORIENTATION, ref orientation)
                | mContext.ticket.Get(SettingIdentifier.MARGIN_DOUBLE, ref margin)
                | mContext.ticket.Get(SettingIdentifier.SCALING, ref scale);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
            }
            if (orientation == (int)PageOrientation.LANDSCAPE)
            {
                int swap = width;
                width = height;
                height = swap;
            }
            if (width <= 0 || height <= 0 || mControlWidth <= 0 || mControlHeight <= 0)
            {
                return rect;
            }

            // Sizes are in microns; the margin is in tenths of a millimetre (100 microns).
            double fit = Math.Min(mControlWidth / width, mControlHeight / height);
            rect[2] = width * fit;
            rect[3] = height * fit;
            rect[0] = (mControlWidth - rect[2]) / 2;
            rect[1] = (mControlHeight - rect[3]) / 2;
            double inset = margin * 100.0 * fit;
            rect[6] = Math.Max(0, rect[2] - 2 * inset) * scale / 100.0;
            rect[7] = Math.Max(0, rect[3] - 2 * inset) * scale / 100.0;
            rect[4] = rect[0] + (rect[2] - rect[6]) / 2;
            rect[5] = rect[1] + (rect[3] - rect[7]) / 2;
            return rect;
        }

        /// <summary>
        /// 用紙の左端
        /// </summary>
        public double PaperLeft { get { return Measure()[0]; } }

        /// <summary>
        /// 用紙の上端
        /// </summary>
        public double PaperTop { get { return Measure()[1]; } }

        /// <summary>
        /// 用紙の幅
        /// </summary>
        public double PaperWidth { get { return Measure()[2]; } }

        /// <summary>
        /// 用紙の高さ
        /// </summary>
        public double PaperHeight { get { return Measure()[3]; } }

        /// <summary>
        /// 印刷イメージの左端 (余白の内側を拡大/縮小率で縮めた領域、用紙の中央)
        /// </summary>
        public double ImageLeft { get { return Measure()[4]; } }

        /// <summary>
        /// 印刷イメージの上端
        /// </summary>
        public double ImageTop { get { return Measure()[5]; } }

        /// <summary>
        /// 印刷イメージの幅
        /// </summary>
        public double ImageWidth { get { return Measure()[6]; } }

        /// <summary>
        /// 印刷イメージの高さ
        /// </summary>
        public double ImageHeight { get { return Measure()[7]; } }
    }
}
