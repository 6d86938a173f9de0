/*
 * Builds the main window in code: every control the rest of Form1 reads is created here, given its
 * caption, size and dock style, and wired to a Form1 handler, and SetControlsEnabled runs last.
 * The controls sit in docked panels. The ribbon is on top, the camera frames on the left and the
 * position fields on the right. The map sits over the profile graph in the middle, and the survey
 * charts, playback bar and status bar run along the bottom. The order of the Controls.Add calls at
 * the end, together with each panel's Dock, decides how the 1280 by 900 client area is shared out.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;

namespace NorreNo
{
    public partial class Form1
    {
        /// <summary>
        /// Creates the controls that the code reads, lays them out and wires their handlers.
        /// </summary>
        private void BuildMainLayout()
        {
            // The timer below is made with this container and adds itself to it, so the container
            // has to exist before that line.
            components = new System.ComponentModel.Container();
            Text = "GPR / GRIP Video Session";
            ClientSize = new Size(1280, 900);

            // Ribbon: the session buttons stay disabled until a session loads.
            openButton = new BarButtonItem { Caption = "Open" };
            openButton.ItemClick += OpenDataFileClick;
            saveButton = new BarButtonItem { Caption = "Save Image", Enabled = false };
            saveButton.ItemClick += SaveCurrentImage;
            exitButton = new BarButtonItem { Caption = "Exit" };
            exitButton.ItemClick += ExitMenuItemClick;
            printPreviewButton = new BarButtonItem { Caption = "Print Preview", Enabled = false };
            printPreviewButton.ItemClick += ShowPrintPreview;
            printButton = new BarButtonItem { Caption = "Print", Enabled = false };
            printButton.ItemClick += PrintImage;
            findCoordsButton = new BarButtonItem { Caption = "Find Coords" };
            // The lambda reads mainMap, shapeFeatures and photoCart when the button is clicked,
            // not now, so it sees the map made further down and whatever a later load puts in the
            // other two. Show is not modal and each click makes a new Form2, so several can be
            // open at once.
            findCoordsButton.ItemClick += (sender, e) => new Form2(this, mainMap, shapeFeatures, photoCart).Show(this);
            showGridCheck = new BarCheckItem();
            fileGroup = new RibbonPageGroup { Text = "Session" };
            fileGroup.ItemLinks.Add(openButton);
            fileGroup.ItemLinks.Add(saveButton);
            fileGroup.ItemLinks.Add(exitButton);
            exportGroup = new RibbonPageGroup { Text = "Print" };
            exportGroup.ItemLinks.Add(printPreviewButton);
            exportGroup.ItemLinks.Add(printButton);
            analysisGroup = new RibbonPageGroup { Text = "Analysis", Enabled = false };
            analysisGroup.ItemLinks.Add(findCoordsButton);
            mainPage = new RibbonPage { Text = "Home" };
            mainPage.Groups.Add(fileGroup);
            mainPage.Groups.Add(exportGroup);
            mainPage.Groups.Add(analysisGroup);
            ribbonControl = new RibbonControl { Dock = DockStyle.Top, Height = 100 };
            ribbonControl.Pages.Add(mainPage);

            // Status bar: the position file's name and the camera status.
            positionItem = new BarStaticItem();
            camStatus = new System.Windows.Forms.Label { AutoSize = true };
            statusBar = new RibbonStatusBar();
            statusBar.ItemLinks.Add(positionItem);
            statusBar.Controls.Add(camStatus);

            // Frames of each camera, the map and the profile graph.
            previewImage = new PictureEdit { Dock = DockStyle.Fill };
            videoPanel = new DockPanel { Text = "Camera 1", Dock = DockStyle.Fill };
            videoPanel.Controls.Add(previewImage);
            // Windows Forms docks children from the back of the z-order forward, so moving the
            // Fill child to the front makes it placed last, taking only the space any other docked
            // child leaves.
            previewImage.BringToFront();
            thumbnailImage = new PictureEdit { Dock = DockStyle.Fill };
            cam2Panel = new DockPanel { Text = "Camera 2", Dock = DockStyle.Bottom, Height = 300 };
            cam2Panel.Controls.Add(thumbnailImage);
            thumbnailImage.BringToFront();
            mainMap = new DotSpatial.Controls.Map { Dock = DockStyle.Fill };
            infoPanel = new DockPanel { Text = "Map", Dock = DockStyle.Fill };
            infoPanel.Controls.Add(mainMap);
            mainMap.BringToFront();
            profileGraph = new ZedGraph.ZedGraphControl { Dock = DockStyle.Fill };
            profilePanel = new DockPanel { Text = "Profile", Dock = DockStyle.Bottom, Height = 260 };
            profilePanel.Controls.Add(profileGraph);
            profileGraph.BringToFront();
            Panel frames = new Panel { Dock = DockStyle.Left, Width = 520 };
            frames.Controls.Add(videoPanel);
            // The add order matters: each Controls.Add puts the new control at the back, so
            // cam2Panel docks first and takes the bottom 300 pixels, and videoPanel fills the
            // rest; if frames is 600 pixels tall, each camera gets 300, while the reverse order
            // would let Camera 1 cover the whole panel.
            frames.Controls.Add(cam2Panel);
            Panel mapAndProfile = new Panel { Dock = DockStyle.Fill };
            mapAndProfile.Controls.Add(infoPanel);
            // Same rule as above: the profile graph keeps its 260 pixels at the bottom and the map
            // fills what is left.
            mapAndProfile.Controls.Add(profilePanel);
            // The load hides these two; they hold nothing here.
            mapPanel = new DockPanel { Visibility = DockVisibility.Hidden };
            dataPanel = new DockPanel { Visibility = DockVisibility.Hidden };

            // Survey charts: the seven series that RefreshGprCharts fills.
            chartControl2 = new ChartControl { Dock = DockStyle.Fill };
            // These names are the keys by which the series are found later, for example
            // Series["GPR Volts14"], and are used as they stand, so renaming one here breaks the
            // lookup that uses it; each series starts with no data source.
            foreach (string name in new[] { "GPR Volts14", "Volts28", "GPR CC", "GPR Pass_Count", "GPR Volts10", "GPR Volts120", "GPR Volts180" })
            {
                chartControl2.Series.Add(new Series(name, ViewType.Line));
            }
            graphPanel = new DockPanel { Text = "Survey charts", Dock = DockStyle.Bottom, Height = 200 };
            graphPanel.Controls.Add(chartControl2);
            chartControl2.BringToFront();

            // Position of the frame shown, the frame number and the session folder.
            xLabel = new System.Windows.Forms.Label { Text = "Easting" };
            eastingsTxt = new TextBox { ReadOnly = true };
            yLabel = new System.Windows.Forms.Label { Text = "Northing" };
            northingsTxt = new TextBox { ReadOnly = true };
            elevationLabel = new System.Windows.Forms.Label { Text = "Level" };
            elevationTxt = new TextBox { ReadOnly = true };
            chainageLabel = new System.Windows.Forms.Label { Text = "Chainage" };
            chainageTxt = new TextBox { ReadOnly = true };
            sectionCaption = new System.Windows.Forms.Label { Text = "Section" };
            sectionName = new TextBox { ReadOnly = true };
            frameLabel = new System.Windows.Forms.Label { Text = "Frame" };
            currentFrameNo = new TextBox { ReadOnly = true };
            frameCountLabel = new System.Windows.Forms.Label { Text = "Frames" };
            frameCountBox = new TextBox { ReadOnly = true };
            statusLabel = new System.Windows.Forms.Label { Text = "Session folder" };
            pathTextBox = new TextBox();
            browseButton = new System.Windows.Forms.Button { Text = "Browse..." };
            browseButton.Click += BrowseFolder;
            // TopDown flow stacks the controls in the order of the array below, so each label sits
            // directly above its box and reordering the array moves fields on screen; pathTextBox
            // is the one box that is not read-only.
            FlowLayoutPanel position = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(6) };
            position.Controls.AddRange(new Control[] { xLabel, eastingsTxt, yLabel, northingsTxt, elevationLabel, elevationTxt, chainageLabel, chainageTxt, sectionCaption, sectionName, frameLabel, currentFrameNo, frameCountLabel, frameCountBox, statusLabel, pathTextBox, browseButton });
            positionPanel = new DockPanel { Text = "Position", Dock = DockStyle.Right, Width = 200 };
            positionPanel.Controls.Add(position);
            position.BringToFront();

            // Playback: disabled until a session loads.
            hScrollBar1 = new DevExpress.XtraEditors.HScrollBar { Dock = DockStyle.Top, LargeChange = 1 };
            hScrollBar1.Scroll += OnSliderScroll;
            // Scroll is raised only by user moves, while ValueChanged is also raised when code
            // sets Value, so a drag reaches both handlers and a jump made in code reaches only
            // OnSliderValueChanged.
            hScrollBar1.ValueChanged += OnSliderValueChanged;
            playForwardButton = new SimpleButton { Text = "Play" };
            playForwardButton.Click += SetPlaybackSpeed;
            playBackwardButton = new SimpleButton { Text = "Reverse" };
            playBackwardButton.Click += PlayBackward;
            stopPlaybackButton = new SimpleButton { Text = "Stop" };
            stopPlaybackButton.Click += StopPlayback;
            showFrameButton = new SimpleButton { Text = "Show Frame", Width = 90 };
            showFrameButton.Click += OnManualControlClick;
            followCheck = new CheckButton { Text = "Follow" };
            followCheck.CheckedChanged += UpdatePlaybackState;
            // NumericUpDown keeps Value within 1 to 3; an entry outside that range is pulled back
            // to the nearer bound.
            speedUpDown = new NumericUpDown { Minimum = 1, Maximum = 3, Value = 1, Width = 50 };
            // No Mask is set, so the box takes any text, not only digits; it starts at 100.
            chartRowsBox = new MaskedTextBox { Text = "100", Width = 50 };
            refreshTimer = new System.Windows.Forms.Timer(components);
            FlowLayoutPanel playback = new FlowLayoutPanel { Dock = DockStyle.Fill };
            playback.Controls.AddRange(new Control[] { playForwardButton, playBackwardButton, stopPlaybackButton, showFrameButton, followCheck,
                new System.Windows.Forms.Label { Text = "Speed", AutoSize = true }, speedUpDown,
                new System.Windows.Forms.Label { Text = "Chart rows per page", AutoSize = true }, chartRowsBox });
            controlGroup = new GroupControl { Text = "Playback", Dock = DockStyle.Bottom, Height = 80 };
            controlGroup.Controls.Add(playback);
            // As with the panels above, the slider, added last, docks first along the top, and the
            // button row fills the space under it.
            controlGroup.Controls.Add(hScrollBar1);

            // Printing and the folder dialog.
            printDocument = new System.Drawing.Printing.PrintDocument();
            // Every page printed through printDocument is drawn by DrawImageOnPage; neither dialog
            // below is given a document here.
            printDocument.PrintPage += DrawImageOnPage;
            printPreview = new PrintPreviewDialog();
            printDialog = new PrintDialog();
            folderDialog = new FolderBrowserDialog();

            // Docked controls added later take the outer edges.
            Controls.Add(mapAndProfile);
            Controls.Add(frames);
            Controls.Add(positionPanel);
            Controls.Add(graphPanel);
            Controls.Add(controlGroup);
            Controls.Add(statusBar);
            Controls.Add(ribbonControl);
            // Called after every control exists, so whichever of them it sets has already been
            // made.
            SetControlsEnabled();
        }
    }
}
