/*
 * A WPF window that holds a printer name and three path strings; callers construct it, then call
 * Init to fill all four public properties at once.
 */
namespace SyvaVel
{
    using System.Windows;

    public partial class CommonWindow : Window
    {
        #region Public Properties

        public string PrinterName { get; set; }

        public string MapFile { get; set; }
        public string PTFilePath { get; set; }

        public string LangDllPath { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public CommonWindow()
        {
            // Loads the layout defined in the matching XAML; it has to run before any element
            // declared there is used.
            this.InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// 初始化各种路径
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="mapFile">设置映射文件</param>
        /// <param name="ptFilePath">纸张文件</param>
        /// <param name="langDllPath">当前语言dll所在目录</param>
        public void Init(string printerName, string mapFile, string ptFilePath, string langDllPath)
        {
            // Init only assigns the values: it opens no files and checks nothing, so null or empty
            // arguments are stored as given.
            this.PrinterName = printerName;
            this.MapFile = mapFile;
            this.PTFilePath = ptFilePath;
            this.LangDllPath = langDllPath;
        }

        #endregion Public Methods
    }
}
