/*
 * Holds the state of the main ribbon window: two regular expressions built from string-table
 * patterns, survey data kept in DataTables and lists, a playback timer and a refresh timer, map,
 * chart and profile-graph objects, and references to the docked panels and ribbon buttons. The
 * constructor passes all construction to BuildMainLayout, so control fields without an initializer
 * stay null until that method assigns them. Fields with initializers, such as the coordinate
 * lists, ArrayLists, profile points, grid line and projection, already exist before
 * BuildMainLayout runs. The DataTables and file names start as null. Public fields and text boxes
 * can be read and set from other classes.
 */
#region Using Directives
using System;
using Launcher;
using NorreNo;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using ZedGraph;
using Microsoft.Win32;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Projections;
using DotSpatial.Topology;
using System.Text.RegularExpressions;
using System.Threading;
using DevExpress.XtraCharts;
using DevExpress.XtraMap;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using SkinManager = DevExpress.Skins.SkinManager;
using DevExpress.XtraEditors;
#endregion

namespace NorreNo
{
    public partial class Form1 : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Static initializers run in textual order, so each pattern string must stay declared
        /// above the Regex built from it. If the order were reversed, the Regex constructor would
        /// get null and throw during type initialization. That error surfaces as a
        /// TypeInitializationException on the first use of Form1.
        /// </summary>
        private static string firstPattern = Launcher.StringTable.Get(12699);
        /// <summary>
        /// Singleline lets "." match newline characters too, so one match may span several lines of
        /// input. The Regex is static, so it is built once and shared by every Form1 instance.
        /// </summary>
        private static Regex firstRegex = new Regex(firstPattern, RegexOptions.Singleline);
        private static string secondPattern = Launcher.StringTable.Get(12869);
        private static Regex secondRegex = new Regex(secondPattern, RegexOptions.Singleline);
        public string dir;
        /// <summary>
        /// Public, with a default of 100, so other code can change it after construction.
        /// </summary>
        public int rowsinTable = 100;
        /// <summary>
        /// Fully qualified because both System.Timers and System.Windows.Forms are imported and
        /// each defines a Timer; an unqualified Timer would not compile. Its Elapsed event fires on
        /// a thread-pool thread unless SynchronizingObject is set, so a handler that touches
        /// controls must marshal back to the UI thread.
        /// </summary>
        private System.Timers.Timer playbackTimer;
        /// <summary>
        /// Typed as Form1 itself, so it can hold another instance of this same window class.
        /// </summary>
        public Form1 calibrateVideoViewer;
        public int playDirection;
        public int noCamsUsed;
        public string[] camfiles;
        public string[] camfiles2;
        private string firstFramePath;
        private string firstFrameName;
        public string p2cDir;
        public DataTable photoCart;
        public DataTable gprdt;
        public List<DataTable> gprTables;
        public DataTable gripdt;
        public List<DataTable> gripTables;
        public DataTable rsedt;
        public List<DataTable> rseTables;
        public int lsefileVersion;
        private LineItem profileCurve;
        private GraphPane profilePane;
        /// <summary>
        /// Created at declaration, like the easting, northing, elevation and depth lists, so these
        /// collections are never null after construction and can be cleared and refilled in place.
        /// </summary>
        private PointPairList profilePoints = new PointPairList();
        private List<double> eastingValues = new List<double>();

        private List<double> northingValues = new List<double>();
        /// <summary>
        /// Non-generic ArrayLists hold items as object, so every read needs a cast, and a wrong
        /// cast fails only at run time.
        /// </summary>
        public ArrayList mapTiles = new System.Collections.ArrayList();
        public ArrayList shapeFileInfo = new System.Collections.ArrayList();
        private List<string> sectionNames = new List<string>();
        public ArrayList otherSurveyData = new ArrayList();
        public int initialSliderValue;
        public DataTable newChainageTable;
        public DataTable newgprTable;
        public DateTime currentLicenceDate;
        /// <summary>
        /// Taken from DotSpatial's predefined Geographic systems, so it is the OSGB 1936 datum in
        /// latitude and longitude, not the projected British National Grid in metres.
        /// </summary>
        public ProjectionInfo osgb36 = KnownCoordinateSystems.Geographic.Europe.OSGB1936;
        private LineObj gridLine = new LineObj();
        private List<double> elevationValues = new List<double>();
        private List<double> depthValues = new List<double>();
        private int frameCounter;
        public DataSet dsGPS;
        public DataTable dtGPS;
        public double currentX;
        public double currentY;
        private string framesFolder;
        private LinkLabel mapLinkLabel;
        private DevExpress.XtraMap.VectorItemsLayer vectorLayer;
        public string surveyFileName;
        private string gpsFileName;
        private string chainageFileName;
        private string gprFileName;
        private FileInfo surveyFileInfo;
        /// <summary>
        /// selectedRow and trackStart start at 0 explicitly. trackEnd has no initializer and also
        /// starts at 0, so the two bounds coincide until trackEnd is assigned.
        /// </summary>
        private int selectedRow = 0;
        private string videoFileName;
        private string outputPath;
        private FeatureSet shapeFeatures;
        private IMapPointLayer pointLayer;
		private int pointIndex;
        private Coordinate currentCoordinate;
        private int trackStart = 0;
        private int trackEnd;
        private DevExpress.XtraCharts.XYDiagram chartDiagram;
        private LineObj chainageLine;
        /// <summary>
        /// The four extent fields start at 0.0, not at positive or negative infinity, until
        /// something assigns them.
        /// </summary>
        private double minEasting;
        private double maxEasting;
        private double minNorthing;
        private double maxNorthing;
        private int sampleCount;
        private int frameStep;
        /// <summary>
        /// Each survey kind has a triple of fields: a file extension, a header row and a data start
        /// row. The strings start null and the ints start 0 until they are assigned.
        /// </summary>
        private string gprSurveyExtension;
        private int gprHeaderRow;
        private int gprDataStartRow;
        private string gpicSurveyExtension;
        private int gpicHeaderRow;
        private int gpicDataStartRow;
        private string lviiSurveyExtension;
        private int lviiHeaderRow;
        private int lviiDataStartRow;
        private string iprdSurveyExtension;
        private int iprdHeaderRow;
        private int iprdDataStartRow;
        private string bdsSurveyExtension;
        private int bdsHeaderRow;
        private int bdsDataStartRow;
        private string catSurveyExtension;
        private int catHeaderRow;
        private int catDataStartRow;
        /// <summary>
        /// The five extra-file slots repeat the same triple layout, so a new slot needs all three
        /// fields.
        /// </summary>
        private string extraFile1Extension;
        private int extraFile1HeaderRow;
        private int extraFile1DataStartRow;
        private string extraFile2Extension;
        private int extraFile2HeaderRow;
        private int extraFile2DataStartRow;
        private string extraFile3Extension;
        private int extraFile3HeaderRow;
        private int extraFile3DataStartRow;
        private string extraFile4Extension;
        private int extraFile4HeaderRow;
        private int extraFile4DataStartRow;
        private string extraFile5Extension;
        private int extraFile5HeaderRow;
        private int extraFile5DataStartRow;
        /// <summary>
        /// Null until something assigns a container, as with designer-generated forms.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup homeGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup viewGroup;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private System.Windows.Forms.Label xLabel;
        private System.Windows.Forms.Label yLabel;
        private System.Windows.Forms.Label chainageLabel;
        private System.Windows.Forms.Label elevationLabel;
        private System.Windows.Forms.Label northingLabel;
        private System.Windows.Forms.TextBox frameCountBox;
        private System.Windows.Forms.Label frameLabel;
        private System.Windows.Forms.Label sectionCaption;
        private System.Windows.Forms.NumericUpDown speedUpDown;
        public System.Windows.Forms.TextBox chainageTxt;
        private DevExpress.XtraBars.Ribbon.BackstageViewTabItem backstageTab;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar statusBar;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label frameCountLabel;
        private System.Windows.Forms.TextBox pathTextBox;
        public System.Windows.Forms.Label camStatus;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PrintPreviewDialog printPreview;
        private System.Windows.Forms.FolderBrowserDialog folderDialog;
        /// <summary>
        /// A Windows Forms timer, so its Tick event runs on the UI thread and can update controls
        /// directly, unlike playbackTimer.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        public System.Windows.Forms.Label activeCamera;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup documentGroup;
        private DotSpatial.Controls.Legend mapLegend;
        private AppManager appManager;
        private SpatialHeaderControl spatialHeader;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
        private DevExpress.XtraBars.BarButtonItem openButton;
        private DevExpress.XtraBars.BarButtonItem saveButton;
        private DevExpress.XtraBars.BarButtonItem printPreviewButton;
        private DevExpress.XtraBars.BarButtonItem zoomOutButton;
        private DevExpress.XtraBars.BarCheckItem showGridCheck;
        private DevExpress.XtraBars.BarCheckItem showLegendCheck;
        private DevExpress.XtraBars.BarButtonItem playButton;
        private DevExpress.XtraBars.BarButtonItem pauseButton;
        private DevExpress.XtraBars.BarButtonItem stopButton;
        private DevExpress.XtraBars.BarButtonItem nextFrameButton;
        private DevExpress.XtraBars.BarButtonItem prevFrameButton;
        private DevExpress.XtraBars.Ribbon.RibbonPage mainPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup fileGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup navigateGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup toolsGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup exportGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPage mapPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup mapGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPage analysisPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup analysisGroup;
        /// <summary>
        /// The DotSpatial map control. The DevExpress map objects, such as vectorLayer, are a
        /// separate map library, and features or layers from one are not interchangeable with the
        /// other.
        /// </summary>
        private DotSpatial.Controls.Map mainMap;
        private DevExpress.XtraBars.BarButtonItem findCoordsButton;
        private DevExpress.Utils.ToolTipController toolTips;
        private DevExpress.XtraBars.BarButtonItem helpButton;
        private DevExpress.XtraBars.Ribbon.RibbonPage reportPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup reportGroup;
        private DevExpress.XtraBars.BarButtonItem printButton;
        private DevExpress.XtraBars.Docking.DockPanel graphPanel;
        private DevExpress.XtraBars.Docking.ControlContainer graphContainer;
        /// <summary>
        /// Public, so other classes can reach the DevExpress chart, while the ZedGraph profile
        /// graph stays private.
        /// </summary>
        public DevExpress.XtraCharts.ChartControl chartControl2;
        private DevExpress.Utils.WorkspaceManager workspaceManager;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar bottomStatusBar;
        private DevExpress.XtraBars.BarStaticItem positionItem;
        private DevExpress.XtraBars.Docking.DockPanel profilePanel;
        private DevExpress.XtraBars.Docking.ControlContainer tableContainer;
        private DevExpress.XtraEditors.SplitContainerControl tableSplit;
        public System.Windows.Forms.Label label5;
        private System.Windows.Forms.MaskedTextBox chartRowsBox;
        private DevExpress.Utils.ToolTipController helpToolTips;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.Label statusLabel;
        private DevExpress.XtraBars.Docking.DockPanel videoPanel;
        private DevExpress.XtraBars.Docking.ControlContainer videoContainer;
        private DevExpress.XtraBars.BarButtonItem loadButton;
        private DevExpress.XtraBars.BarButtonItem closeButton;
        public System.Windows.Forms.TextBox elevationTxt;
        public System.Windows.Forms.TextBox northingsTxt;
        public System.Windows.Forms.TextBox eastingsTxt;
        public System.Windows.Forms.TextBox currentFrameNo;
        public System.Windows.Forms.TextBox sectionName;
        private DevExpress.XtraBars.BarButtonItem settingsButton;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager;
        private DevExpress.XtraBars.Docking.ControlContainer tabsContainer;
        private DevExpress.XtraBars.Docking.DockPanel tabsPanel;
        private DevExpress.XtraEditors.SplitContainerControl videoSplit;
        private DevExpress.XtraBars.Docking.DockPanel legendPanel;
        private DevExpress.XtraBars.Docking.ControlContainer legendContainer;
        private DevExpress.XtraBars.Docking.DockPanel cam2Panel;
        private DevExpress.XtraBars.Docking.ControlContainer profileContainer;
        private DevExpress.XtraBars.Docking.DockPanel mapPanel;
        private DevExpress.XtraBars.Docking.ControlContainer mapContainer;
        private DevExpress.XtraBars.Docking.DockPanel dataPanel;
        private DevExpress.XtraBars.Docking.ControlContainer dataContainer;
        private System.Windows.Forms.PictureBox framePicture;
        private DevExpress.XtraBars.Docking.DockPanel previewPanel;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.Document frameDocument;
        private DevExpress.XtraBars.BarButtonItem exitButton;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.SimpleButton playForwardButton;
        private DevExpress.XtraEditors.CheckButton followCheck;
        private DevExpress.XtraEditors.SimpleButton stopPlaybackButton;
        private DevExpress.XtraEditors.SimpleButton playBackwardButton;
        /// <summary>
        /// Public, so code outside this class can read or move the scroll position.
        /// </summary>
        public DevExpress.XtraEditors.HScrollBar hScrollBar1;
        private DevExpress.XtraEditors.GroupControl controlGroup;
        private DevExpress.XtraEditors.SimpleButton showFrameButton;
        private DevExpress.XtraBars.BarButtonItem aboutButton;
        private DevExpress.XtraBars.Docking.DockPanel infoPanel;
        private DevExpress.XtraBars.Docking.DockPanel positionPanel;
        private DevExpress.XtraBars.Docking.ControlContainer gridContainer;
        /// <summary>
        /// Renders through ZedGraph, the library that profilePane, profileCurve, profilePoints and
        /// the LineObj fields belong to.
        /// </summary>
        private ZedGraph.ZedGraphControl profileGraph;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItem;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup videoGroup;
        private DevExpress.XtraEditors.PictureEdit previewImage;
        private DevExpress.XtraEditors.PictureEdit thumbnailImage;
        private DevExpress.XtraEditors.PictureEdit mapImage;
        private DevExpress.XtraEditors.PictureEdit logoImage;
        
        
        
        /// <summary>
        /// Field initializers, including the static Regex fields on first use of the type, have
        /// already run before this body starts. The body only calls BuildMainLayout, so every
        /// control used later depends on that call completing without an exception.
        /// </summary>
        public Form1()
        {
            BuildMainLayout();
        }
    }
}
