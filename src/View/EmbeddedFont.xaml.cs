/*
 * Lets the user move fonts between two lists bound to an EmbeddedFontViewModel: an available-font
 * list and an embedded-font list. For each list, a selection handler keeps a running set of
 * selected fonts and hands it to the view model. The add and remove buttons read that set back,
 * rebuild both lists through MoveSelectedFont and write the new collections to the view model.
 * SetEmbeddedFontList, Imported and PropertyUpdate delegate to the view model, and the
 * print-ticket change event is relayed from the view model to the control's subscribers. Init must
 * run first, because the handlers, buttons, public methods and event accessors all use the view
 * model it creates.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// EmbeddedFont.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class EmbeddedFont : UserControl
    {
        /// <summary>
        /// Created by Init; every handler below goes through it.
        /// </summary>
        private EmbeddedFontViewModel mViewModel;

        // FontList選択フォント
        private ObservableCollection<FontDisplayName> mSelectedFonts = new ObservableCollection<FontDisplayName>();

        // EmbeddedFontList選択フォント
        private ObservableCollection<FontDisplayName> mSelectedEmbedFonts = new ObservableCollection<FontDisplayName>();

        public EmbeddedFont()
        {
            InitializeComponent();
        }

        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mViewModel = new EmbeddedFontViewModel(context);
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// ドライバから取得する埋め込みフォント情報を反映し、チケット情報に設定する
        /// 　埋め込みフォントか、ドキュメントシステムフォント埋め込みを使用するかをチェックし、
        /// 　埋め込みフォント（リスト）にフォントを追加する
        /// </summary>
        /// <returns></returns>
        public bool SetEmbeddedFontList()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            
            // The font list is rebuilt before the ticket is written, so the ticket gets the
            // refreshed contents. The return value is whatever the view model's ticket update
            // reports.
            mViewModel.InitFontList();
            bool ans = mViewModel.SetPrintTicetFontList();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            return ans;
        }

        /// <summary>
        /// FontList選択フォント変更イベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

                // 前回選択の反映
                foreach (FontDisplayName added in e.AddedItems)
                {
                    // Only the delta WPF reports is applied, so the set follows the list box as
                    // long as every selection change passes through here. Each item is cast to
                    // FontDisplayName, and any other type throws into the catch below.
                    mSelectedFonts.Add(added);
                }

                foreach (FontDisplayName removed in e.RemovedItems)
                {
                    // Remove drops the first equal item and ignores one that is not present, so a
                    // removal the set never saw does no harm.
                    mSelectedFonts.Remove(removed);
                }
                // The same collection instance is assigned on every change, so after the first
                // change the view model's SelectedFonts refers to this field.
                mViewModel.SelectedFonts = mSelectedFonts;

                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed so they do not leave the WPF event handler.
                // The selection set may then be only partly updated.
                Log.FATAL(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// EmbeddedFontList選択フォント変更イベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmbedFontList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

                // 前回選択の反映
                foreach (FontDisplayName added in e.AddedItems)
                {
                    // This mirrors the available-list handler, but for the embedded list and its
                    // own set.
                    mSelectedEmbedFonts.Add(added);
                }

                foreach (FontDisplayName removed in e.RemovedItems)
                {
                    mSelectedEmbedFonts.Remove(removed);
                }
                // The same instance is handed over on every change, as for the available list.
                mViewModel.SelectedEmbedFonts = mSelectedEmbedFonts;

                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                Log.FATAL(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }
        
        /// <summary>
        /// 左側　→
        /// FontList　－＞　EmbeddedFontList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // リストデータ生成
            ObservableCollection<FontDisplayName> baseContent = mViewModel.FontListContent;
            ObservableCollection<FontDisplayName> destinationContent = mViewModel.EmbeddedFontListContent;

            // 選択フォントを移動する
            MoveSelectedFont(ref baseContent, ref destinationContent, mViewModel.SelectedFonts);

            // These are the new collections produced by MoveSelectedFont. If the move failed, they
            // are still the originals, so the view model gets back the lists it already held.
            mViewModel.FontListContent = baseContent;
            mViewModel.EmbeddedFontListContent = destinationContent;

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 右側　→
        /// EmbeddedFontList　－＞　FontList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            
            // リストデータ生成
            ObservableCollection<FontDisplayName> followingContent = mViewModel.EmbeddedFontListContent;
            // Here the embedded list is the source and the available list the destination, and the
            // embedded-list selection decides what moves.
            ObservableCollection<FontDisplayName> leadingContent = mViewModel.FontListContent;

            // 選択フォントを移動する
            MoveSelectedFont(ref followingContent, ref leadingContent, mViewModel.SelectedEmbedFonts);

            // Each result goes back to its own property, reversing the roles the add button uses.
            mViewModel.FontListContent = leadingContent;
            mViewModel.EmbeddedFontListContent = followingContent;

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 選択フォントをリストに移動する
        /// </summary>
        /// <param name="baseFontList"></param>
        /// <param name="destinationFontList"></param>
        /// <param name="selectedFontList"></param>
        private void MoveSelectedFont(ref ObservableCollection<FontDisplayName> baseFontList, ref ObservableCollection<FontDisplayName> destinationFontList,
                                    ObservableCollection<FontDisplayName> selectedFontList)
        {
            try
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                // Works on copies so the view model's current collections are not touched, and
                // fresh instances go back through the ref parameters. With an empty selection,
                // both results are plain copies of the inputs.
                ObservableCollection<FontDisplayName> newBaseFontList = new ObservableCollection<FontDisplayName>();
                ObservableCollection<FontDisplayName> newDestinationFontList = new ObservableCollection<FontDisplayName>();

                // リストデータ生成
                foreach (var baseList in baseFontList)
                {
                    newBaseFontList.Add(baseList);
                }

                foreach (var destinationList in destinationFontList)
                {
                    newDestinationFontList.Add(destinationList);
                }

                // Selected fonts are taken out of the source copy first and then appended to the
                // destination copy in selection order. Example: source [A, B, C], destination [D]
                // and selection [B] give source [A, C] and destination [D, B].
                foreach (var selectList in selectedFontList)
                {
                    newBaseFontList.Remove(selectList);
                }

                foreach (var selectList in selectedFontList)
                {
                    newDestinationFontList.Add(selectList);
                }

                // These are assigned only after every step succeeds. On an exception the ref
                // arguments keep the caller's original collections.
                baseFontList = newBaseFontList;
                destinationFontList = newDestinationFontList;

                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                // The exception is logged and swallowed, and the caller then writes back unchanged
                // lists.
                Log.FATAL(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// INCLUDE SPDファイル読み込み後における設定値の入力及び反映を行う
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            // Delegates entirely to the view model; the control's two selection sets are left as
            // they are.
            mViewModel.Imported();
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プロパティの更新を行う
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // The font list is rebuilt before the property refresh, so the refresh and the
            // child-view update run against the rebuilt lists.
            mViewModel.InitFontList();

            mViewModel.PropertyUpdate();

            mViewModel.PropertyUpdateChildView();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// イベント定義
        /// 　設定値が変更されたことを上位に通知する
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        public event Action<Int64> OnEventChangedPrintTicket
        {
            // The receiver is attached to the view model only for the first subscriber, while the
            // field is still null.
            add
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            // The view model link is dropped only when removal leaves no subscriber.
            remove
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// INCLDUE SPD FILE情報変更通知
        /// </summary>
        /// <param name="conflictedFlag"></param>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            // Forwards the view model's flag unchanged, and does nothing when the control has no
            // subscribers.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
