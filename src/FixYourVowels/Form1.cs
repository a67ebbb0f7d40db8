/*
 * A Windows Forms window for vowel practice. It shows a native recording's waveform, text grid and
 * formant points on a vowel-space chart, then records the user and plots the user's formants next
 * to them. Navigation buttons and the goto box move the experiment's current item, and each move
 * ends in SetIndexControls, which reloads the native side. Record buttons start a single-shot
 * capture on a StreamSound. The static capture-done event brings the samples to
 * StreamSound_captureDoneEventHandler, which runs LPC and refreshes the user side.
 * recordButtonStatus is the shared guard that stops captures, the open microphone and playback
 * from overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Phonetic;
using System.Resources;



namespace FixYourVowels
{
    /// <summary>
    /// Nearly all setup happens in the constructor; Form1_Load only closes the window when the
    /// person-info dialog was cancelled during construction.
    /// </summary>
    public class Form1 : Form
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer container for components; Dispose releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonFirst;
        private System.Windows.Forms.Button buttonLast;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.TextBox textBoxGoto;
        private System.Windows.Forms.Button buttonExpNext;
        private System.Windows.Forms.Button buttonExpPlay;
        private System.Windows.Forms.Button buttonPlayRec;
        private System.Windows.Forms.Button buttonRecord;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.GroupBox groupBoxNavigation;
        private System.Windows.Forms.Label labelBezel;
        private System.Windows.Forms.GroupBox groupBoxPlaying;
        private System.Windows.Forms.TrackBar trackBarVolumeRecPlayback;
        private System.Windows.Forms.Label labelVolumeRecPlayback;
        private System.Windows.Forms.Button buttonExpPrev;
        private System.Windows.Forms.GroupBox groupBoxRecording;
        private System.Windows.Forms.Button buttonPlayCurRecording;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem experimentToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBoxRemoveBlanks;
        private System.Windows.Forms.CheckBox checkBoxShowUser;
        private System.Windows.Forms.Button buttonMicOpen;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.RadioButton radioButtonRandom;
        private System.Windows.Forms.RadioButton radioButtonName;
        private System.Windows.Forms.RadioButton radioButtonIndex;
        private System.Windows.Forms.Button buttonExpPlayAll;
        private System.Windows.Forms.ComboBox comboBoxOrigNumOfFormants;
        private System.Windows.Forms.Label labelNumNativeVowel;
        private System.Windows.Forms.Label labelNumUserVowel;
        private System.Windows.Forms.ComboBox comboBoxUserNumOfFormants;
        private System.Windows.Forms.Panel panelBottom;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose with a non-null container,
        /// then lets the base Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout with absolute form coordinates. The constructor later re-parents most of
        /// these controls into panelBottom and gives them new positions, so many Location values
        /// set here do not last. Every event handler is wired here except textBoxGoto.TextChanged,
        /// which the constructor attaches last.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.buttonFirst = new System.Windows.Forms.Button();
            this.buttonLast = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.textBoxGoto = new System.Windows.Forms.TextBox();
            this.buttonExpNext = new System.Windows.Forms.Button();
            this.buttonExpPlay = new System.Windows.Forms.Button();
            this.buttonPlayRec = new System.Windows.Forms.Button();
            this.buttonRecord = new System.Windows.Forms.Button();
            this.labelName = new System.Windows.Forms.Label();
            this.groupBoxNavigation = new System.Windows.Forms.GroupBox();
            this.radioButtonRandom = new System.Windows.Forms.RadioButton();
            this.radioButtonName = new System.Windows.Forms.RadioButton();
            this.radioButtonIndex = new System.Windows.Forms.RadioButton();
            this.labelBezel = new System.Windows.Forms.Label();
            this.groupBoxPlaying = new System.Windows.Forms.GroupBox();
            this.buttonExpPlayAll = new System.Windows.Forms.Button();
            this.buttonExpPrev = new System.Windows.Forms.Button();
            this.labelVolumeRecPlayback = new System.Windows.Forms.Label();
            this.trackBarVolumeRecPlayback = new System.Windows.Forms.TrackBar();
            this.groupBoxRecording = new System.Windows.Forms.GroupBox();
            this.buttonMicOpen = new System.Windows.Forms.Button();
            this.buttonPlayCurRecording = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.experimentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBoxRemoveBlanks = new System.Windows.Forms.CheckBox();
            this.checkBoxShowUser = new System.Windows.Forms.CheckBox();
            this.comboBoxOrigNumOfFormants = new System.Windows.Forms.ComboBox();
            this.labelNumNativeVowel = new System.Windows.Forms.Label();
            this.labelNumUserVowel = new System.Windows.Forms.Label();
            this.comboBoxUserNumOfFormants = new System.Windows.Forms.ComboBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.groupBoxNavigation.SuspendLayout();
            this.groupBoxPlaying.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolumeRecPlayback)).BeginInit();
            this.groupBoxRecording.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFirst
            // 
            this.buttonFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFirst.Location = new System.Drawing.Point(79, 105);
            this.buttonFirst.Name = "buttonFirst";
            this.buttonFirst.Size = new System.Drawing.Size(42, 23);
            this.buttonFirst.TabIndex = 1;
            this.buttonFirst.Text = "<<";
            this.buttonFirst.UseVisualStyleBackColor = true;
            this.buttonFirst.Click += new System.EventHandler(this.buttonFirst_Click);
            // 
            // buttonLast
            // 
            this.buttonLast.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLast.Location = new System.Drawing.Point(259, 105);
            this.buttonLast.Name = "buttonLast";
            this.buttonLast.Size = new System.Drawing.Size(42, 23);
            this.buttonLast.TabIndex = 2;
            this.buttonLast.Text = ">>";
            this.buttonLast.UseVisualStyleBackColor = true;
            this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonNext.Location = new System.Drawing.Point(199, 105);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(42, 23);
            this.buttonNext.TabIndex = 3;
            this.buttonNext.Text = ">";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPrev
            // 
            this.buttonPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPrev.Location = new System.Drawing.Point(139, 105);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(42, 23);
            this.buttonPrev.TabIndex = 4;
            this.buttonPrev.Text = "<";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // textBoxGoto
            // 
            this.textBoxGoto.Location = new System.Drawing.Point(152, 60);
            this.textBoxGoto.Name = "textBoxGoto";
            this.textBoxGoto.Size = new System.Drawing.Size(73, 20);
            this.textBoxGoto.TabIndex = 5;
            // 
            // buttonExpNext
            // 
            this.buttonExpNext.Location = new System.Drawing.Point(124, 105);
            this.buttonExpNext.Name = "buttonExpNext";
            this.buttonExpNext.Size = new System.Drawing.Size(75, 23);
            this.buttonExpNext.TabIndex = 7;
            this.buttonExpNext.Text = "Next";
            this.buttonExpNext.UseVisualStyleBackColor = true;
            this.buttonExpNext.Click += new System.EventHandler(this.buttonExpNext_Click);
            // 
            // buttonExpPlay
            // 
            this.buttonExpPlay.Location = new System.Drawing.Point(220, 105);
            this.buttonExpPlay.Name = "buttonExpPlay";
            this.buttonExpPlay.Size = new System.Drawing.Size(75, 23);
            this.buttonExpPlay.TabIndex = 8;
            this.buttonExpPlay.Text = "Play";
            this.buttonExpPlay.UseVisualStyleBackColor = true;
            this.buttonExpPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // buttonPlayRec
            // 
            this.buttonPlayRec.BackColor = System.Drawing.Color.Green;
            this.buttonPlayRec.Location = new System.Drawing.Point(25, 33);
            this.buttonPlayRec.Name = "buttonPlayRec";
            this.buttonPlayRec.Size = new System.Drawing.Size(75, 23);
            this.buttonPlayRec.TabIndex = 9;
            this.buttonPlayRec.Text = "Record play";
            this.buttonPlayRec.UseVisualStyleBackColor = false;
            this.buttonPlayRec.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonPlayRec_MouseDown);
            this.buttonPlayRec.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonPlayRec_MouseUp);
            // 
            // buttonRecord
            // 
            this.buttonRecord.BackColor = System.Drawing.Color.Green;
            this.buttonRecord.Location = new System.Drawing.Point(25, 76);
            this.buttonRecord.Name = "buttonRecord";
            this.buttonRecord.Size = new System.Drawing.Size(75, 23);
            this.buttonRecord.TabIndex = 10;
            this.buttonRecord.Text = "Record";
            this.buttonRecord.UseVisualStyleBackColor = false;
            this.buttonRecord.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonRecord_MouseDown);
            this.buttonRecord.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonRecord_MouseUp);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Font = new System.Drawing.Font("Calibri", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.Location = new System.Drawing.Point(86, 611);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(147, 59);
            this.labelName.TabIndex = 11;
            this.labelName.Text = "label1";
            // 
            // groupBoxNavigation
            // 
            this.groupBoxNavigation.Controls.Add(this.radioButtonRandom);
            this.groupBoxNavigation.Controls.Add(this.radioButtonName);
            this.groupBoxNavigation.Controls.Add(this.radioButtonIndex);
            this.groupBoxNavigation.Controls.Add(this.buttonFirst);
            this.groupBoxNavigation.Controls.Add(this.buttonPrev);
            this.groupBoxNavigation.Controls.Add(this.buttonNext);
            this.groupBoxNavigation.Controls.Add(this.buttonLast);
            this.groupBoxNavigation.Controls.Add(this.textBoxGoto);
            this.groupBoxNavigation.Location = new System.Drawing.Point(33, 720);
            this.groupBoxNavigation.Name = "groupBoxNavigation";
            this.groupBoxNavigation.Size = new System.Drawing.Size(385, 151);
            this.groupBoxNavigation.TabIndex = 12;
            this.groupBoxNavigation.TabStop = false;
            this.groupBoxNavigation.Text = " Navigation ";
            // 
            // radioButtonRandom
            // 
            this.radioButtonRandom.AutoSize = true;
            this.radioButtonRandom.Location = new System.Drawing.Point(294, 63);
            this.radioButtonRandom.Name = "radioButtonRandom";
            this.radioButtonRandom.Size = new System.Drawing.Size(78, 17);
            this.radioButtonRandom.TabIndex = 23;
            this.radioButtonRandom.TabStop = true;
            this.radioButtonRandom.Text = "Randomize";
            this.radioButtonRandom.UseVisualStyleBackColor = true;
            this.radioButtonRandom.CheckedChanged += new System.EventHandler(this.radioButtonRandom_CheckedChanged);
            // 
            // radioButtonName
            // 
            this.radioButtonName.AutoSize = true;
            this.radioButtonName.Location = new System.Drawing.Point(294, 39);
            this.radioButtonName.Name = "radioButtonName";
            this.radioButtonName.Size = new System.Drawing.Size(87, 17);
            this.radioButtonName.TabIndex = 22;
            this.radioButtonName.TabStop = true;
            this.radioButtonName.Text = "Sort by name";
            this.radioButtonName.UseVisualStyleBackColor = true;
            this.radioButtonName.CheckedChanged += new System.EventHandler(this.radioButtonName_CheckedChanged);
            // 
            // radioButtonIndex
            // 
            this.radioButtonIndex.AutoSize = true;
            this.radioButtonIndex.Location = new System.Drawing.Point(294, 16);
            this.radioButtonIndex.Name = "radioButtonIndex";
            this.radioButtonIndex.Size = new System.Drawing.Size(86, 17);
            this.radioButtonIndex.TabIndex = 21;
            this.radioButtonIndex.TabStop = true;
            this.radioButtonIndex.Text = "Sort by index";
            this.radioButtonIndex.UseVisualStyleBackColor = true;
            this.radioButtonIndex.CheckedChanged += new System.EventHandler(this.radioButtonIndex_CheckedChanged);
            // 
            // labelBezel
            // 
            this.labelBezel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBezel.Location = new System.Drawing.Point(33, 706);
            this.labelBezel.Name = "labelBezel";
            this.labelBezel.Size = new System.Drawing.Size(1160, 2);
            this.labelBezel.TabIndex = 13;
            // 
            // groupBoxPlaying
            // 
            this.groupBoxPlaying.Controls.Add(this.buttonExpPlayAll);
            this.groupBoxPlaying.Controls.Add(this.buttonExpPrev);
            this.groupBoxPlaying.Controls.Add(this.buttonExpNext);
            this.groupBoxPlaying.Controls.Add(this.buttonExpPlay);
            this.groupBoxPlaying.Location = new System.Drawing.Point(456, 720);
            this.groupBoxPlaying.Name = "groupBoxPlaying";
            this.groupBoxPlaying.Size = new System.Drawing.Size(326, 151);
            this.groupBoxPlaying.TabIndex = 14;
            this.groupBoxPlaying.TabStop = false;
            this.groupBoxPlaying.Text = " Playing ";
            // 
            // buttonExpPlayAll
            // 
            this.buttonExpPlayAll.Location = new System.Drawing.Point(220, 60);
            this.buttonExpPlayAll.Name = "buttonExpPlayAll";
            this.buttonExpPlayAll.Size = new System.Drawing.Size(75, 23);
            this.buttonExpPlayAll.TabIndex = 14;
            this.buttonExpPlayAll.Text = "Play all";
            this.buttonExpPlayAll.UseVisualStyleBackColor = true;
            this.buttonExpPlayAll.Click += new System.EventHandler(this.buttonPlayBoth_Click);
            // 
            // buttonExpPrev
            // 
            this.buttonExpPrev.Location = new System.Drawing.Point(28, 105);
            this.buttonExpPrev.Name = "buttonExpPrev";
            this.buttonExpPrev.Size = new System.Drawing.Size(75, 23);
            this.buttonExpPrev.TabIndex = 13;
            this.buttonExpPrev.Text = "Previous";
            this.buttonExpPrev.UseVisualStyleBackColor = true;
            this.buttonExpPrev.Click += new System.EventHandler(this.buttonExpPrev_Click);
            // 
            // labelVolumeRecPlayback
            // 
            this.labelVolumeRecPlayback.AutoSize = true;
            this.labelVolumeRecPlayback.Location = new System.Drawing.Point(216, 16);
            this.labelVolumeRecPlayback.Name = "labelVolumeRecPlayback";
            this.labelVolumeRecPlayback.Size = new System.Drawing.Size(121, 13);
            this.labelVolumeRecPlayback.TabIndex = 12;
            this.labelVolumeRecPlayback.Text = "Volume record playback";
            // 
            // trackBarVolumeRecPlayback
            // 
            this.trackBarVolumeRecPlayback.LargeChange = 30;
            this.trackBarVolumeRecPlayback.Location = new System.Drawing.Point(153, 35);
            this.trackBarVolumeRecPlayback.Maximum = 100;
            this.trackBarVolumeRecPlayback.Name = "trackBarVolumeRecPlayback";
            this.trackBarVolumeRecPlayback.Size = new System.Drawing.Size(193, 45);
            this.trackBarVolumeRecPlayback.SmallChange = 10;
            this.trackBarVolumeRecPlayback.TabIndex = 11;
            this.trackBarVolumeRecPlayback.TickFrequency = 10;
            this.trackBarVolumeRecPlayback.Value = 90;
            this.trackBarVolumeRecPlayback.ValueChanged += new System.EventHandler(this.trackBarVolumeRecPlayback_ValueChanged);
            // 
            // groupBoxRecording
            // 
            this.groupBoxRecording.Controls.Add(this.buttonMicOpen);
            this.groupBoxRecording.Controls.Add(this.buttonPlayCurRecording);
            this.groupBoxRecording.Controls.Add(this.trackBarVolumeRecPlayback);
            this.groupBoxRecording.Controls.Add(this.labelVolumeRecPlayback);
            this.groupBoxRecording.Controls.Add(this.buttonRecord);
            this.groupBoxRecording.Controls.Add(this.buttonPlayRec);
            this.groupBoxRecording.Location = new System.Drawing.Point(818, 720);
            this.groupBoxRecording.Name = "groupBoxRecording";
            this.groupBoxRecording.Size = new System.Drawing.Size(375, 151);
            this.groupBoxRecording.TabIndex = 16;
            this.groupBoxRecording.TabStop = false;
            this.groupBoxRecording.Text = " Recording ";
            // 
            // buttonMicOpen
            // 
            this.buttonMicOpen.Location = new System.Drawing.Point(208, 105);
            this.buttonMicOpen.Name = "buttonMicOpen";
            this.buttonMicOpen.Size = new System.Drawing.Size(138, 23);
            this.buttonMicOpen.TabIndex = 14;
            this.buttonMicOpen.Text = "Mic open (no recording)";
            this.buttonMicOpen.UseVisualStyleBackColor = true;
            this.buttonMicOpen.Click += new System.EventHandler(this.buttonMicOpen_Click);
            // 
            // buttonPlayCurRecording
            // 
            this.buttonPlayCurRecording.Location = new System.Drawing.Point(25, 114);
            this.buttonPlayCurRecording.Name = "buttonPlayCurRecording";
            this.buttonPlayCurRecording.Size = new System.Drawing.Size(94, 23);
            this.buttonPlayCurRecording.TabIndex = 13;
            this.buttonPlayCurRecording.Text = "Play recording";
            this.buttonPlayCurRecording.UseVisualStyleBackColor = true;
            this.buttonPlayCurRecording.Click += new System.EventHandler(this.buttonPlayCurRecording_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.experimentToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(1238, 24);
            this.menuStrip1.TabIndex = 17;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // experimentToolStripMenuItem
            // 
            this.experimentToolStripMenuItem.Name = "experimentToolStripMenuItem";
            this.experimentToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.experimentToolStripMenuItem.Text = "Experiment";
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.calibrationToolStripMenuItem.Text = "Calibration";
            this.calibrationToolStripMenuItem.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // checkBoxRemoveBlanks
            // 
            this.checkBoxRemoveBlanks.AutoSize = true;
            this.checkBoxRemoveBlanks.Location = new System.Drawing.Point(1084, 677);
            this.checkBoxRemoveBlanks.Name = "checkBoxRemoveBlanks";
            this.checkBoxRemoveBlanks.Size = new System.Drawing.Size(100, 17);
            this.checkBoxRemoveBlanks.TabIndex = 18;
            this.checkBoxRemoveBlanks.Text = "Remove blanks";
            this.checkBoxRemoveBlanks.UseVisualStyleBackColor = true;
            this.checkBoxRemoveBlanks.CheckedChanged += new System.EventHandler(this.checkBoxRemoveBlanks_CheckedChanged);
            // 
            // checkBoxShowUser
            // 
            this.checkBoxShowUser.AutoSize = true;
            this.checkBoxShowUser.Location = new System.Drawing.Point(445, 602);
            this.checkBoxShowUser.Name = "checkBoxShowUser";
            this.checkBoxShowUser.Size = new System.Drawing.Size(113, 17);
            this.checkBoxShowUser.TabIndex = 19;
            this.checkBoxShowUser.Text = "Show user triangle";
            this.checkBoxShowUser.UseVisualStyleBackColor = true;
            this.checkBoxShowUser.CheckedChanged += new System.EventHandler(this.checkBoxShowUser_CheckedChanged);
            // 
            // comboBoxOrigNumOfFormants
            // 
            this.comboBoxOrigNumOfFormants.FormattingEnabled = true;
            this.comboBoxOrigNumOfFormants.Location = new System.Drawing.Point(445, 637);
            this.comboBoxOrigNumOfFormants.MaxDropDownItems = 10;
            this.comboBoxOrigNumOfFormants.Name = "comboBoxOrigNumOfFormants";
            this.comboBoxOrigNumOfFormants.Size = new System.Drawing.Size(92, 21);
            this.comboBoxOrigNumOfFormants.TabIndex = 20;
            this.comboBoxOrigNumOfFormants.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrigNumOfFormants_SelectedIndexChanged);
            // 
            // labelNumNativeVowel
            // 
            this.labelNumNativeVowel.AutoSize = true;
            this.labelNumNativeVowel.Location = new System.Drawing.Point(442, 622);
            this.labelNumNativeVowel.Name = "labelNumNativeVowel";
            this.labelNumNativeVowel.Size = new System.Drawing.Size(98, 13);
            this.labelNumNativeVowel.TabIndex = 21;
            this.labelNumNativeVowel.Text = "No. native vowel(s)";
            // 
            // labelNumUserVowel
            // 
            this.labelNumUserVowel.AutoSize = true;
            this.labelNumUserVowel.Location = new System.Drawing.Point(442, 661);
            this.labelNumUserVowel.Name = "labelNumUserVowel";
            this.labelNumUserVowel.Size = new System.Drawing.Size(89, 13);
            this.labelNumUserVowel.TabIndex = 23;
            this.labelNumUserVowel.Text = "No. user vowel(s)";
            // 
            // comboBoxUserNumOfFormants
            // 
            this.comboBoxUserNumOfFormants.FormattingEnabled = true;
            this.comboBoxUserNumOfFormants.Location = new System.Drawing.Point(445, 677);
            this.comboBoxUserNumOfFormants.MaxDropDownItems = 10;
            this.comboBoxUserNumOfFormants.Name = "comboBoxUserNumOfFormants";
            this.comboBoxUserNumOfFormants.Size = new System.Drawing.Size(92, 21);
            this.comboBoxUserNumOfFormants.TabIndex = 22;
            this.comboBoxUserNumOfFormants.SelectedIndexChanged += new System.EventHandler(this.comboBoxUserNumOfFormants_SelectedIndexChanged);
            // 
            // panelBottom
            // 
            this.panelBottom.Location = new System.Drawing.Point(0, 596);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(1238, 293);
            this.panelBottom.TabIndex = 24;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(1238, 886);
            this.Controls.Add(this.labelNumUserVowel);
            this.Controls.Add(this.comboBoxUserNumOfFormants);
            this.Controls.Add(this.labelNumNativeVowel);
            this.Controls.Add(this.comboBoxOrigNumOfFormants);
            this.Controls.Add(this.checkBoxShowUser);
            this.Controls.Add(this.checkBoxRemoveBlanks);
            this.Controls.Add(this.groupBoxRecording);
            this.Controls.Add(this.groupBoxPlaying);
            this.Controls.Add(this.labelBezel);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.groupBoxNavigation);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "Fix Your Vowels (Spanish)";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.groupBoxNavigation.ResumeLayout(false);
            this.groupBoxNavigation.PerformLayout();
            this.groupBoxPlaying.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolumeRecPlayback)).EndInit();
            this.groupBoxRecording.ResumeLayout(false);
            this.groupBoxRecording.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Updated from the track bar as Value / 100 (track bar 90 gives 0.9); the playback calls
        /// in this form pass the raw 0–100 track bar value instead.
        /// </summary>
        private double volumeRecPlayback = 0.9;
        private double volumePlayback = 0.9;
        /// <summary>
        /// Factor applied to every captured sound before it is written to disk and analysed.
        /// </summary>
        private double recScaling = 0.9;

        private int maleSampling = 10000;
        private int femaleSampling = 11000;
        private int windowSize = 30;
        /// <summary>
        /// Scale passed to AudioData each time the native wave file is loaded.
        /// </summary>
        private double scaleFacGraphOrig = 0.9;
        private Label labelFrontBack = new Label();
        private Label labelNative = new Label();
        private Label labelUser = new Label();
        /// <summary>
        /// Nothing means the recorder is free; each other value means a capture or the open
        /// microphone holds it, and TestRecordingInProgress refuses new actions until the state is
        /// back to Nothing.
        /// </summary>
        enum RecordButtonStatus { Nothing, Rec, PlayRec, MicOpen };
        private RecordButtonStatus recordButtonStatus;

        private Phonetic.VowelSpace vowelSpace;

        private WavGraph wavGraphOrig;
        private WavGraph wavGraphUser;

        private Phonetic.TextGrid tgOrig;
        private Phonetic.TextGrid tgUser;

        /// <summary>
        /// Shared by the native and user sides: SetIndexControls fills it from the native file and
        /// the capture handler overwrites it with the user's sound.
        /// </summary>
        private AudioData audioData;
        private StreamSound streamSound;
        private int index;
        /// <summary>
        /// Handshake with the capture handler: PlayRec mouse-up sets Busy, the handler sets Done or
        /// Error, and checkForFileReady polls it.
        /// </summary>
        private RecordStatus recordStatus;
        /// <summary>
        /// Renewed on every capture, including open-mic captures that write no file; "Play
        /// recording" and PlayRec play whatever name is stored here.
        /// </summary>
        private string lastRecFileName;
        /// <summary>
        /// Mirrors the "Remove blanks" check box; when true the capture handler analyses only the
        /// part found by intensity instead of the whole recording.
        /// </summary>
        private bool ExtractIntBody;

        /// <summary>
        /// Layout values for the vowel chart, wave graphs and text grids, all computed in the
        /// constructor before the controls are placed.
        /// </summary>
        private int vowelGraphWidth;
        private int vowelGraphHeight;
        private int vowelGraphStartX;
        private int vowelGraphStartY;
        private int distanceBetweenVowelWav;

        private int distanceBetweenWavGraphs;
        private int distanceTextGrids;

        private int wavGraphOrigStartX;
        private int wavGraphOrigStartY;
        private int wavGraphOrigWidth;
        private int wavGraphOrigHeight;
        private int textGridOrigStartX;
        private int textGridOrigStartY;
        private int textGridOrigWidth;
        private int textGridOrigHeight;

        private int wavGraphUserStartX;
        private int wavGraphUserStartY;
        private int wavGraphUserWidth;
        private int wavGraphUserHeight;
        private int textGridUserStartX;
        private int textGridUserStartY;
        private int textGridUserWidth;
        private int textGridUserHeight;
        private int distanceBetweenLabelAndObject;
        private Experiment experiment;
        private FormantTable formantTable;

        /// <summary>
        /// Set when the person-info dialog does not return OK; the constructor then stops early and
        /// Form1_Load closes the form.
        /// </summary>
        private bool userClose;
        private Settings settings;
        private CalibrateUser calibrateUser;
        private CalibrateNative calibrateNative;
        private PersonInfo personInfo;
        /// <summary>
        /// How many formant points to draw for the native and the user; set from the two combo
        /// boxes.
        /// </summary>
        private int formantNumberOrigToShow;
        private int formantNumberUserToShow;

        private NumOfFormants numOfFormants;

        /// <summary>
        /// Exists only while the microphone is open; buttonMicOpen_Click creates and starts it,
        /// then stops it and sets it back to null.
        /// </summary>
        private DSound dSound;

        public Form1()
        {
            InitializeComponent();

            // Manual start position so the Location below is used instead of the system default.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(10, 10);

            // Each control moves into panelBottom with panel-relative coordinates, so moving the
            // panel moves the whole block; for example, navigation's designer Y of 720 equals the
            // panel top 596 plus the 124 set here.
            labelName.Location = new Point(86, 15);
            panelBottom.Controls.Add(labelName);
            checkBoxShowUser.Location = new Point(445, 6);
            panelBottom.Controls.Add(checkBoxShowUser);
            labelNumNativeVowel.Location = new Point(442, 026);
            panelBottom.Controls.Add(labelNumNativeVowel);
            comboBoxOrigNumOfFormants.Location = new Point(445, 041);
            panelBottom.Controls.Add(comboBoxOrigNumOfFormants);
            labelNumUserVowel.Location = new Point(442, 065);
            panelBottom.Controls.Add(labelNumUserVowel);
            comboBoxUserNumOfFormants.Location = new Point(445, 081);
            panelBottom.Controls.Add(comboBoxUserNumOfFormants);
            labelBezel.Location = new Point(33, 110);
            panelBottom.Controls.Add(labelBezel);
            checkBoxRemoveBlanks.Location = new Point(1084, 081);
            panelBottom.Controls.Add(checkBoxRemoveBlanks);
            groupBoxNavigation.Location = new Point(33, 124);
            panelBottom.Controls.Add(groupBoxNavigation);
            groupBoxPlaying.Location = new Point(456, 124);
            panelBottom.Controls.Add(groupBoxPlaying);
            groupBoxRecording.Location = new Point(818, 124);
            panelBottom.Controls.Add(groupBoxRecording);


            int heightNavigationBar = this.Bottom;             //This obtains height of navigation bar. 
            int heightPanelBottom = panelBottom.Bottom;        //This obtains height of panel bottom. 

            // Default chart geometry; both branches below replace vowelGraphHeight, and the
            // small-screen branch also replaces the width.
            vowelGraphWidth = 500; vowelGraphHeight = 525; vowelGraphStartX = 50; vowelGraphStartY = 70;
            distanceBetweenVowelWav = 100;

            distanceBetweenWavGraphs = 55; distanceTextGrids = 5;
            distanceBetweenLabelAndObject = 25;


            textGridOrigHeight = 30;
            wavGraphOrigWidth = 500;

            int heightMonitor = Screen.PrimaryScreen.WorkingArea.Height;
            bool forceSmall = false;
            // Small-screen branch: used when the screen's working area is less than 10 px taller
            // than the form.
            if ((heightMonitor < this.Height + 10) || (forceSmall == true))
            {
                // Fits the form to the screen and keeps the panel's bottom 25 px above the form's
                // bottom.
                this.Height = heightMonitor - 10;
                panelBottom.Location = new Point(panelBottom.Left, this.Height - panelBottom.Height - 25);

                // Chart height fills what the panel and top margin leave; for example, a 768 px
                // working area gives 768 − 293 − 70 − 40 = 365.
                vowelGraphHeight = heightMonitor - panelBottom.Height - vowelGraphStartY - 40;
                // Navigation controls shift 70 px left and their group box narrows by the same 70
                // px.
                int xx = 70;
                buttonFirst.Location = new Point(buttonFirst.Location.X - xx, buttonFirst.Location.Y);
                buttonPrev.Location = new Point(buttonPrev.Location.X - xx, buttonPrev.Location.Y);
                buttonNext.Location = new Point(buttonNext.Location.X - xx, buttonNext.Location.Y);
                buttonLast.Location = new Point(buttonLast.Location.X - xx, buttonLast.Location.Y);
                textBoxGoto.Location = new Point(textBoxGoto.Location.X - xx, textBoxGoto.Location.Y);
                radioButtonIndex.Location = new Point(radioButtonIndex.Location.X - xx, radioButtonIndex.Location.Y);
                radioButtonName.Location = new Point(radioButtonName.Location.X - xx, radioButtonName.Location.Y);
                radioButtonRandom.Location = new Point(radioButtonRandom.Location.X - xx, radioButtonRandom.Location.Y);
                groupBoxNavigation.Size = new Size(groupBoxNavigation.Size.Width - xx, groupBoxNavigation.Size.Height);
                
                int yy = 20;
                buttonExpPrev.Location = new Point(buttonExpPrev.Location.X - yy, buttonExpPrev.Location.Y);
                buttonExpNext.Location = new Point(buttonExpNext.Location.X - yy, buttonExpNext.Location.Y);
                buttonExpPlay.Location = new Point(buttonExpPlay.Location.X - yy, buttonExpPlay.Location.Y);
                buttonExpPlayAll.Location = new Point(buttonExpPlayAll.Location.X - yy, buttonExpPlayAll.Location.Y);
                // The playing group narrows by 40 px and sits 5 px right of the navigation group;
                // the recording group below then follows it the same way.
                groupBoxPlaying.Size = new Size(groupBoxPlaying.Size.Width - yy - 20, groupBoxPlaying.Size.Height);
                groupBoxPlaying.Location = new Point(groupBoxNavigation.Right + 5, groupBoxPlaying.Location.Y);



                int zz = 20;
                buttonPlayRec.Location = new Point(buttonPlayRec.Location.X - zz, buttonPlayRec.Location.Y);
                buttonRecord.Location = new Point(buttonRecord.Location.X - zz, buttonRecord.Location.Y);
                buttonPlayCurRecording.Location = new Point(buttonPlayCurRecording.Location.X - zz, buttonPlayCurRecording.Location.Y);
                buttonMicOpen.Location = new Point(buttonMicOpen.Location.X - 55, buttonMicOpen.Location.Y);
                trackBarVolumeRecPlayback.Location = new Point(trackBarVolumeRecPlayback.Location.X - 50, trackBarVolumeRecPlayback.Location.Y);
                labelVolumeRecPlayback.Location = new Point(labelVolumeRecPlayback.Location.X - 50, labelVolumeRecPlayback.Location.Y);
                groupBoxRecording.Size = new Size(groupBoxRecording.Size.Width - 75, groupBoxRecording.Size.Height);
                groupBoxRecording.Location = new Point(groupBoxPlaying.Right + 5, groupBoxRecording.Location.Y);

                // The bezel line spans from the navigation group's left edge to the recording
                // group's right edge.
                labelBezel.Size = new Size(groupBoxRecording.Right - groupBoxNavigation.Left + 1, labelBezel.Size.Height);


                checkBoxRemoveBlanks.Location = new Point(checkBoxRemoveBlanks.Location.X - 235, checkBoxRemoveBlanks.Location.Y);

                // Keeps the default 500 by 525 aspect ratio (500 / 525 ≈ 0.952); a height of 365
                // gives a width of 347.
                vowelGraphWidth = (int)(vowelGraphHeight * 0.95238096f);
                distanceBetweenVowelWav = 65;


                // The formant combos, their labels and the user-triangle check box line up with
                // the left edge of the wave graphs, one pixel further left.
                comboBoxOrigNumOfFormants.Location = new Point(vowelGraphStartX + vowelGraphWidth + distanceBetweenVowelWav -1, comboBoxOrigNumOfFormants.Location.Y);
                comboBoxUserNumOfFormants.Location = new Point(comboBoxOrigNumOfFormants.Left, comboBoxUserNumOfFormants.Location.Y);
                labelNumNativeVowel.Location = new Point(comboBoxOrigNumOfFormants.Left-1, labelNumNativeVowel.Location.Y);
                labelNumUserVowel.Location = new Point(comboBoxOrigNumOfFormants.Left-1, labelNumUserVowel.Location.Y);
                checkBoxShowUser.Location = new Point(comboBoxOrigNumOfFormants.Left, checkBoxShowUser.Location.Y);



                // Form width is the left margin, the chart, the gap, the 500 px wave graphs and
                // the same margin again on the right.
                this.Width = vowelGraphStartX + vowelGraphWidth + distanceBetweenVowelWav + wavGraphOrigWidth + vowelGraphStartX;



            }
            else
            {
                // Normal screens: the chart fills the form height left over after the panel, the
                // top offset and a 30 px margin.
                vowelGraphHeight = this.Height - panelBottom.Height - vowelGraphStartY - 30;
            }



            // Wave graphs sit to the right of the chart. The native graph is at the top with its
            // text grid 5 px below it, and the user text grid ends level with the chart bottom.
            // Each wave graph gets half the height left after the gap and the two grids: with 525,
            // (525 − 55 − 60) / 2 = 205.
            wavGraphOrigStartX = vowelGraphStartX + vowelGraphWidth + distanceBetweenVowelWav;
            wavGraphOrigStartY = vowelGraphStartY;
            wavGraphOrigHeight = (vowelGraphHeight - distanceBetweenWavGraphs -
                                        2 * textGridOrigHeight) / 2;

            textGridOrigStartX = wavGraphOrigStartX;
            textGridOrigStartY = wavGraphOrigStartY + wavGraphOrigHeight + distanceTextGrids;
            textGridOrigWidth = wavGraphOrigWidth;

            wavGraphUserWidth = wavGraphOrigWidth;
            wavGraphUserHeight = wavGraphOrigHeight;

            textGridUserHeight = textGridOrigHeight;
            textGridUserStartX = wavGraphOrigStartX;
            // With the default sizes the user grid starts at 70 + 525 − 30 = 565 and the user wave
            // graph at 565 − 5 − 205 = 355.
            textGridUserStartY = vowelGraphStartY + vowelGraphHeight - textGridUserHeight;
            textGridUserWidth = wavGraphUserWidth;

            wavGraphUserStartX = wavGraphOrigStartX;
            wavGraphUserStartY = textGridUserStartY - distanceTextGrids - wavGraphUserHeight;

            labelFrontBack.Font = new Font("Times New Roman", 12, FontStyle.Bold);
            // SpecLabel.ExtendString receives the graph width to build the front/back caption, and
            // its measured size centres the label above the chart.
            Graphics graphics = this.CreateGraphics();
            labelFrontBack.Text = SpecLabel.ExtendString(graphics, "Front <=", "=", "=> Back (Hz)", vowelGraphWidth, 19, labelFrontBack.Font, StringFormatFlags.NoWrap);
            System.Drawing.RectangleF rect = (SpecLabel.MeasureStringWidth(graphics, labelFrontBack.Text, labelFrontBack.Font, StringFormatFlags.NoWrap));
            graphics.Dispose();
            labelFrontBack.Size = new Size((int)rect.Width,(int)rect.Height);
            int x = vowelGraphStartX + ((int)((vowelGraphWidth - rect.Width) / 2));
            int y = 45;
            labelFrontBack.Location = new System.Drawing.Point(x, y);
            Controls.Add(labelFrontBack);


            labelNative.Font = new Font("Times New Roman", 14, FontStyle.Bold);
            labelNative.Text = "Native";
            labelNative.Size = new Size(68, 24);            
            // Centres the caption over the wave graph: (500 − 68) / 2 = 216 px in from its left
            // edge.
            x = wavGraphOrigStartX + (((int)wavGraphOrigWidth - labelNative.Size.Width) / 2);
            y = wavGraphOrigStartY - distanceBetweenLabelAndObject;
            labelNative.Location = new System.Drawing.Point(x, y);
            Controls.Add(labelNative);


            labelUser.Font = new Font("Times New Roman", 14, FontStyle.Bold);
            labelUser.Text = "User"; 
            labelUser.Size = new Size(53,24);
            x = wavGraphUserStartX + (((int)wavGraphUserWidth - labelUser.Size.Width) / 2);
            y = wavGraphUserStartY - distanceBetweenLabelAndObject;
            labelUser.Location = new System.Drawing.Point(x, y);            
            Controls.Add(labelUser);

        
            // Any failure while loading configuration, dialogs or experiment files shows its
            // message, and construction stops at that point.
            try
            {
                // UserData is built from the conf folder before any of its static colours and
                // flags are read below.
                UserData userData = new UserData(Application.StartupPath + @"\conf\");

                BackColor = UserData.MainBackColor;
                Text = UserData.MainText;
                labelName.BackColor = UserData.MainLabelNameBackColor;
                labelName.ForeColor = UserData.MainLabelNameColor;

                groupBoxNavigation.ForeColor = UserData.NavigationGroupBoxColor;
                groupBoxNavigation.BackColor = UserData.NavigationGroupBoxBackColor;
                buttonFirst.BackColor = UserData.NavigationButtonBackColor;
                buttonFirst.ForeColor = UserData.NavigationButtonForeColor;
                buttonLast.BackColor = UserData.NavigationButtonBackColor;
                buttonLast.ForeColor = UserData.NavigationButtonForeColor;
                buttonPrev.BackColor = UserData.NavigationButtonBackColor;
                buttonPrev.ForeColor = UserData.NavigationButtonForeColor;
                buttonNext.BackColor = UserData.NavigationButtonBackColor;
                buttonNext.ForeColor = UserData.NavigationButtonForeColor;
                textBoxGoto.BackColor = UserData.NavigationTextBoxBackColor;
                textBoxGoto.ForeColor = UserData.NavigationTextBoxColor;

                groupBoxPlaying.ForeColor = UserData.PlayingGroupBoxColor;
                groupBoxPlaying.BackColor = UserData.PlayingGroupBoxBackColor;
                buttonExpPrev.BackColor = UserData.PlayingButtonBackColor;
                buttonExpPrev.ForeColor = UserData.PlayingButtonForeColor;
                buttonExpNext.BackColor = UserData.PlayingButtonBackColor;
                buttonExpNext.ForeColor = UserData.PlayingButtonForeColor;
                buttonExpPlay.BackColor = UserData.PlayingButtonBackColor;
                buttonExpPlay.ForeColor = UserData.PlayingButtonForeColor;
                buttonExpPlayAll.BackColor = UserData.PlayingButtonBackColor;
                buttonExpPlayAll.ForeColor = UserData.PlayingButtonForeColor;

                groupBoxRecording.ForeColor = UserData.RecordingGroupBoxColor;
                groupBoxRecording.BackColor = UserData.RecordingGroupBoxBackColor;
                buttonRecord.BackColor = UserData.RecordingButtonRecInactiveBackColor;
                buttonRecord.ForeColor = UserData.RecordingButtonRecForeColor;
                buttonPlayRec.BackColor = UserData.RecordingButtonRecPlayInactiveBackColor;
                buttonPlayRec.ForeColor = UserData.RecordingButtonRecPlayForeColor;
                buttonPlayCurRecording.BackColor = UserData.RecordingButtonPlayRecordingBackColor;
                buttonPlayCurRecording.ForeColor = UserData.RecordingButtonPlayRecordingForeColor;
                buttonMicOpen.BackColor = UserData.RecordingButtonMicOpenInactiveBackColor;
                buttonMicOpen.ForeColor = UserData.RecordingButtonMicOpenForeColor;
                labelVolumeRecPlayback.ForeColor = UserData.RecordingVolumePlayBackColor;
                trackBarVolumeRecPlayback.BackColor = UserData.RecordingTrackBarBackColor;


                settings = new Settings();
                personInfo = new PersonInfo();
                // Either asks for person information, where a cancel ends construction and makes
                // Form1_Load close the form, or loads the stored information without a dialog.
                if (settings.showPersonInfo)
                {


                    DialogResult result = personInfo.ShowDialog();
                    if (result != DialogResult.OK) { userClose = true; return; }
                }
                else
                {

                    personInfo.LoadInfo(settings);
                    settings.iniLoaded = true;
                }

                // Runs after the person information is known, whichever branch supplied it.
                personInfo.CreateDirectory();
                experiment = new Experiment(Application.StartupPath + @"\Experiments");
                calibrateUser = new CalibrateUser(Application.StartupPath + @"\conf\CornerVowels.table");
                // Either shows the calibration dialog or loads the saved calibration for
                // PersonInfo.userName; both paths then call LoadToNormRec.
                if (settings.showCalibration == true)
                {
                    calibrateUser.ShowDialog();
                }
                else
                {
                    calibrateUser.LoadCalibrationFile(PersonInfo.userName);
                    settings.calibrationLoaded = true;
                }
                calibrateUser.calibration.LoadToNormRec();
                // Native calibration combines the shared corner-vowel table with the current
                // experiment's own table.
                calibrateNative = new CalibrateNative(Application.StartupPath + @"\conf\CornerVowels.table", experiment.expMainFolder + "cornerVowels.table");

                // One menu item for each experiment, in array order; MenuExperimentItem_Click
                // turns the clicked item's position back into the experiment index, so both orders
                // must match.
                ToolStripMenuItem[] nam = new ToolStripMenuItem[experiment.experiments.Length];
                for (int i = 0; i < experiment.experiments.Length; i++)
                {
                    nam[i] = new ToolStripMenuItem();
                    nam[i].Name = "Name" + i.ToString();
                    nam[i].Text = experiment.experiments[i];                    
                    nam[i].Click += new System.EventHandler(this.MenuExperimentItem_Click);
                }
                experimentToolStripMenuItem.DropDownItems.AddRange(nam);

                SetTextCaption();

                formantTable = new FormantTable(experiment.expMainFolder + "formants.table");
                LoadComboOrigNumOfFormants(formantTable);
                LoadComboUserNumOfFormants(formantTable);

                vowelSpace = new VowelSpace();
                wavGraphOrig = new WavGraph(WavControls.SkipWavControls);
                wavGraphUser = new WavGraph(WavControls.SkipWavControls);

                tgOrig = new TextGrid();
                tgUser = new TextGrid();

                // Checking radioButtonIndex fires its CheckedChanged, which sorts by index and
                // runs SetIndexControls once already; the call further down repeats it after every
                // graph is configured.
                checkBoxRemoveBlanks.Checked = ExtractIntBody;
                checkBoxShowUser.Checked = false;
                radioButtonIndex.Checked = true;

                //********** For VowelSpace graph *********
                vowelSpace.Location = new Point(vowelGraphStartX, vowelGraphStartY);
                vowelSpace.Size = new Size(vowelGraphWidth, vowelGraphHeight);
                vowelSpace.isDrawBorder = UserData.VowelSpaceDrawBorder;
                Controls.Add(vowelSpace);
                SpecLabel spec = new SpecLabel("High <=", "=", "=> Low (Hz)");
                spec.RotateAngle = 90;
                spec.Font = new Font("Times new Roman", 12, FontStyle.Bold);
                spec.NewText = "";
                spec.Size = new Size(45, vowelSpace.Height - 20);
                spec.Location = new Point(vowelSpace.Right + 10, vowelSpace.Top + 10);
                spec.AutoSize = false;
                spec.ForeColor = UserData.VowelSpaceHighLowColor;
                Controls.Add(spec);
                labelFrontBack.ForeColor = UserData.VowelSpaceFrontBackColor;

                //********** For wavGraphOrig *************
                wavGraphOrig.Location = new Point(wavGraphOrigStartX, wavGraphOrigStartY);
                wavGraphOrig.Size = new Size(wavGraphOrigWidth, wavGraphOrigHeight);
                Controls.Add(wavGraphOrig);


                //********** For wavGraphUser *************
                wavGraphUser.Location = new Point(wavGraphUserStartX, wavGraphUserStartY);
                wavGraphUser.Size = new Size(wavGraphUserWidth, wavGraphUserHeight);
                Controls.Add(wavGraphUser);

                //********** For tgOrig *******************
                tgOrig.Location = new Point(textGridOrigStartX, textGridOrigStartY);
                tgOrig.Size = new Size(textGridOrigWidth, textGridOrigHeight);
                tgOrig.SetColors(UserData.TextGridOrigBackColor,
                    UserData.TextGridOrigSegmentColor, UserData.TextGridOrigTextColor,
                    UserData.TextGridOrigTextSize, UserData.TextGridOrigBorderColor,
                    UserData.TextGridOrigLineWidth);
                tgOrig.isDrawBorder = UserData.TextGridOrigDrawBorder;
                Controls.Add(tgOrig);

                //********** For tgUser *******************
                tgUser.Location = new Point(textGridUserStartX, textGridUserStartY);
                tgUser.Size = new Size(textGridUserWidth, textGridUserHeight);
                tgUser.SetColors(UserData.TextGridUserBackColor,
                    UserData.TextGridUserSegmentColor, UserData.TextGridUserTextColor,
                    UserData.TextGridUserTextSize, UserData.TextGridUserBorderColor,
                    UserData.TextGridUserLineWidth);
                tgUser.isDrawBorder = UserData.TextGridUserDrawBorder;
                Controls.Add(tgUser);


                //*****  Load wav-file in wavGraphOrig ********
                audioData = new AudioData(experiment.expMainFolder + Experiment.GetFileName(), AudioData.FromZero, scaleFacGraphOrig);

                //*****  Set attributes for wavGraphOrig *****
                wavGraphOrig.SetGraphAttr(UserData.WavGraphOrigBackColor, UserData.WavGraphOrigGraphPen, UserData.WavGraphOrigGraphLineWidth);
                wavGraphOrig.SetBorderAttr(UserData.WavGraphOrigBorderPen, UserData.WavGraphOrigBorderWidth);
                wavGraphOrig.SetMidLineAttr(UserData.WavGraphOrigMidLinePen, UserData.WavGraphOrigMidLineWidth);
                wavGraphOrig.SetBorderDistance(0, 10);
                wavGraphOrig.isDrawBorder = UserData.WavGraphOrigDrawBorder;
                wavGraphOrig.isDrawXAxe = UserData.WavGraphOrigDrawMidLine;
                wavGraphOrig.isDrawMidLine = UserData.WavGraphOrigDrawMidLine;
                wavGraphOrig.isDrawGraph = true;
                wavGraphOrig.SetAudioData(audioData);
                wavGraphOrig.Invalidate();

                //*****  Set attributes for wavGraphUser *****
                wavGraphUser.SetGraphAttr(UserData.WavGraphUserBackColor, UserData.WavGraphUserGraphPen, UserData.WavGraphUserGraphLineWidth);
                wavGraphUser.SetBorderAttr(UserData.WavGraphUserBorderPen, UserData.WavGraphUserBorderWidth);
                wavGraphUser.SetMidLineAttr(UserData.WavGraphUserMidLinePen, UserData.WavGraphUserMidLineWidth);
                wavGraphUser.SetBorderDistance(0, 10);
                wavGraphUser.isDrawBorder = UserData.WavGraphUserDrawBorder;
                wavGraphUser.isDrawXAxe = UserData.WavGraphUserDrawMidLine;
                wavGraphUser.isDrawMidLine = UserData.WavGraphUserDrawMidLine;
                wavGraphUser.isDrawGraph = true;


                // Set variables and attributes for Vowelspace
                vowelSpace.isDrawVowelTriangle = true;
                vowelSpace.isDrawAxes = true;
                vowelSpace.useNormalization = true;
                vowelSpace.SetGraphAttr(40, 40, UserData.VowelSpaceBackColor, UserData.VowelSpacePen, UserData.VowelSpaceLineWidth);
                vowelSpace.SetOrigFormant(UserData.VowelSpaceOrigFormantColor, UserData.VowelSpaceCornerVowelWidth,
                                                  UserData.VowelSpaceOrigFormantWidth, UserData.VowelSpaceOrigFormantInnerColor,
                                                  UserData.VowelSpaceOrigFormantInnerFont);
                vowelSpace.SetUserFormant(UserData.VowelSpaceUserFormantColor, UserData.VowelSpaceCornerVowelWidth,
                                                  UserData.VowelSpaceUserFormantWidth, UserData.VowelSpaceUserFormantInnerColor,
                                                  UserData.VowelSpaceUserFormantInnerFont);
                vowelSpace.SetOrigGraph(UserData.VowelSpaceOrigBackColor, UserData.VowelSpaceOrigPen, UserData.VowelSpaceOrigLineWidth,
                    UserData.VowelSpaceCornerVowelColor, UserData.VowelSpaceCornerVowelPen, UserData.VowelSpaceCornerVowelWidth,
                    UserData.VowelSpaceCornerVowelFont);
                vowelSpace.SetUserGraph(UserData.VowelSpaceUserBackColor, UserData.VowelSpaceUserPen, UserData.VowelSpaceUserLineWidth);
                // Axes at startup come from the user's calibrated corner vowels; choosing an
                // experiment from the menu replaces them with the native calibration's axes.
                vowelSpace.SetAxes(calibrateUser.GetAllCornerVowels(), VowelSpace.yAxeOnTop, VowelSpace.axeHideMinus);
                vowelSpace.SetAxeAttr(Color.Black, 1F, Color.Black, new Font("Times New Roman", 8, FontStyle.Regular));
                vowelSpace.SetAxesDivider(0.25, 0.25);
                vowelSpace.isDrawGraph = true;
                // The native triangle uses five corner vowels and the user triangle uses three (a,
                // i, u), all taken from the user calibration.
                vowelSpace.SetVowelCorners(calibrateUser.GetCornerVowel('a'), calibrateUser.GetCornerVowel('i'), calibrateUser.GetCornerVowel('u'), calibrateUser.GetCornerVowel('e'), calibrateUser.GetCornerVowel('o'));
                vowelSpace.isDrawUserVowelTriangle = checkBoxShowUser.Checked;
                vowelSpace.SetUserVowelCorners(calibrateUser.GetUserCornerVowel('a'),
                    calibrateUser.GetUserCornerVowel('i'), calibrateUser.GetUserCornerVowel('u'));
                vowelSpace.Invalidate();

                // Create sound recording instance
                streamSound = new StreamSound(this.Handle, PersonInfo.sampleRate);
                StreamSound.captureDoneEventHandler += new StreamSound.CaptureDoneEventHandler(this.StreamSound_captureDoneEventHandler);


                SetIndexControls();

                // Attached after SetIndexControls has written the first index, so that write does
                // not trigger a jump. Later navigation rewrites the box, and when the text changes
                // this handler repeats SetIndexControls for the same item.
                textBoxGoto.TextChanged += new EventHandler(textBoxGoto_TextChanged);


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Fills the combo from the formant table's maximum. Setting SelectedIndex to extraItems
        /// fires SelectedIndexChanged, which turns it into (extraItems − extraItems) + 1 = 1, so
        /// one native formant is shown by default.
        /// </summary>
        private void LoadComboOrigNumOfFormants(FormantTable formantTable)
        {
            comboBoxOrigNumOfFormants.Items.Clear();
            NumOfFormants numOfFormants = new NumOfFormants(formantTable.maxFormants);
            comboBoxOrigNumOfFormants.Items.AddRange(numOfFormants.CreateComboList());
            comboBoxOrigNumOfFormants.SelectedIndex = 1 + (NumOfFormants.extraItems - 1);     // Index number of default item


        }
        /// <summary>
        /// Same as the native combo: the default selection makes formantNumberUserToShow 1.
        /// </summary>
        private void LoadComboUserNumOfFormants(FormantTable formantTable)
        {
            comboBoxUserNumOfFormants.Items.Clear();
            NumOfFormants numOfFormants = new NumOfFormants(formantTable.maxFormants);
            comboBoxUserNumOfFormants.Items.AddRange(numOfFormants.CreateComboList());
            comboBoxUserNumOfFormants.SelectedIndex = 1 + (NumOfFormants.extraItems - 1);     // Index number of default item


        }
        private void DrawFormant()
        {
            Script script = new Script();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            streamSound.CreateRecordSoundThread(StreamSound.SingleShot);
        }
        /// <summary>
        /// Runs when a single-shot capture ends. It turns the samples into a Sound, saves it unless
        /// the microphone is only open, finds the formants, and refreshes the vowel chart, user
        /// text grid and user wave graph. It finishes by setting recordStatus for
        /// checkForFileReady.
        /// </summary>
        public void StreamSound_captureDoneEventHandler(object o, CaptureDoneEventArgs e)
        {
            try
            {
                // *** Prepare sound and write to wav-file

                double[] bufferDouble = new double[e.devBuf.Length + 1];

                // Slot 0 stays zero and sample i goes to slot i + 1. Dividing by 32768 maps 16-bit
                // values into −1 to 1, so 16384 becomes 0.5.
                for (int i = 0; i < e.devBuf.Length; i++)
                {
                    bufferDouble[i + 1] = (double)e.devBuf[i] / 32768;
                }
                Sound userSound = new Sound(bufferDouble, PersonInfo.sampleRate, 0);

                lastRecFileName = PersonInfo.CreateFileName();

                userSound.Scale(recScaling);  // For playing record

                Sound body = null;
                // In open-mic mode nothing is written and no body is cut out; the whole capture is
                // analysed only for display.
                if (recordButtonStatus != RecordButtonStatus.MicOpen)
                {
                    userSound.Write(lastRecFileName, MonoStereo.Stereo);

                    // *** Extract body from sound
                    if (ExtractIntBody)
                    {
                        // The result can be null, for instance when no part passes the intensity
                        // test; the code below then falls back to the whole sound.
                        body = userSound.ExtractBodyByIntensity(0, 0, 1);
                    }
                }
                if (body == null)
                {
                    body = userSound;
                }

                // *** Get formants for body
                LPC lpc = new LPC();
                // Formants come from LPC of the chosen samples at the current sample rate and the
                // configured order. A null result skips the chart and text grid update, but the
                // wave graph below still shows the sound.
                FormantsRec[] formantsRec = lpc.GetLPCFormantsLength(body.x, PersonInfo.sampleRate, Settings.lpcOrder, false, 0.2);
                if (formantsRec != null)
                {
                    // Normalised user formants are plotted when the chart is in normalised mode,
                    // raw ones otherwise, so they stay comparable with the native points.
                    if (vowelSpace.useNormalization)
                    {
                        NormRec normRec = NormRec.GetNormalization(formantsRec);                    
                        vowelSpace.ShowUserFormants(normRec, UserData.VowelSpaceUserFormantColor, formantNumberUserToShow);
                    }
                    else
                    {
                        FormantTableRec formantTableRec = new FormantTableRec(formantsRec);                    
                        vowelSpace.ShowUserFormants(formantTableRec, UserData.VowelSpaceUserFormantColor, formantNumberUserToShow);
                    }
                        vowelSpace.Invalidate();

                    // The expected vowel of the native item currently shown labels the user's
                    // interval; in open-mic mode the grid is only reset to the new duration.
                    FormantTableRec expFormantTableRec = FormantTable.Find(Experiment.GetFileName());
                    tgUser.Reset(body.duration);
                    if (recordButtonStatus != RecordButtonStatus.MicOpen)
                    {
                        tgUser.AddInterval(formantsRec, expFormantTableRec.vowel);
                    }
                    tgUser.Invalidate();
                }

                // *** Get audio data
                audioData = new AudioData(e.audioFormat, body.x);
                wavGraphUser.SetAudioData(audioData);
                wavGraphUser.Reset();
                wavGraphUser.Invalidate();
                
                // Done lets checkForFileReady look for the file; Error in the catch makes it give
                // up at once.
                recordStatus = RecordStatus.Done;
            }
            catch (Exception e2)
            {
                recordStatus = RecordStatus.Error;
                MessageBox.Show("Record Error\n" + e2.ToString(), "Error", MessageBoxButtons.OK);
            }

        }

        private void ShowFormants(FormantTableRec ftRec)
        {
        }

        /// <summary>
        /// Refreshes every native view for the experiment's current item and clears the user views.
        /// Each navigation path, the goto box, the sort radios and the experiment menu end here.
        /// </summary>
        private void SetIndexControls()
        {
            labelName.Text = Experiment.GetName();
            textBoxGoto.Text = experiment.GetIndex();

            //*****  Load wav-file in wavGraphOrig ********
            audioData = new AudioData(experiment.expMainFolder + Experiment.GetFileName(), AudioData.FromZero, scaleFacGraphOrig);
            wavGraphOrig.SetAudioData(audioData);
            wavGraphOrig.Reset();
            wavGraphOrig.Invalidate();

            //*****  Clear graph wavGraphUser  ********
            wavGraphUser.Clear();


            // The native grid spans the native file's duration, and the user grid resets to zero
            // length until the next capture.
            FormantTableRec ftRec = FormantTable.Find(Experiment.GetFileName());
            tgOrig.Reset(audioData.duration);
            tgOrig.AddInterval(ftRec);
            tgOrig.Invalidate();
            tgUser.Reset(0);
            tgUser.Invalidate();

            // The speaker ID must be set before GetNormalization so the native formants are
            // normalised with that speaker's calibration.
            calibrateNative.SetSpeakerID(ftRec.speakerID);
            if (vowelSpace.useNormalization)
            {
                NormRec nRec = calibrateNative.GetNormalization(ftRec);
                vowelSpace.ShowOrigFormants(nRec, UserData.VowelSpaceOrigFormantColor, formantNumberOrigToShow);
            }
            else
            {
                vowelSpace.ShowOrigFormants(ftRec, UserData.VowelSpaceOrigFormantColor, formantNumberOrigToShow);
            }
            
            // Old user points are cleared because they belonged to the previous item.
            vowelSpace.ClearUserFormants();
            vowelSpace.Invalidate();
        }
        /// <summary>
        /// Each navigation button moves the experiment index, then redraws through
        /// SetIndexControls.
        /// </summary>
        private void buttonFirst_Click(object sender, EventArgs e)
        {
            experiment.FirstIndex();
            SetIndexControls();
        }

        private void buttonPrev_Click(object sender, EventArgs e)
        {
            experiment.DecIndex();
            SetIndexControls();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            experiment.IncIndex();
            SetIndexControls();
        }

        private void buttonLast_Click(object sender, EventArgs e)
        {
            experiment.LastIndex();
            SetIndexControls();
        }

        private void buttonGoto_Click(object sender, EventArgs e)
        {
            try
            {
                int index = Convert.ToInt32(textBoxGoto.Text);
                experiment.GotoIndex(index);
                SetIndexControls();
            }
            catch (Exception)
            {
                MessageBox.Show("Can't convert number", "Conversion error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// The index moves before the recording test, so a refused playback still leaves the next
        /// item on screen; playback opens at 44100 Hz with the track bar's 0–100 value.
        /// </summary>
        private void buttonExpNext_Click(object sender, EventArgs e)
        {
            buttonNext_Click(null, null);
            if (TestRecordingInProgress()) { return; }

            PlayStreamSound playStreamSound = new PlayStreamSound(this.Handle, 44100);

            playStreamSound.PlaySound(experiment.expMainFolder + Experiment.GetFileName() , (double)trackBarVolumeRecPlayback.Value);
        }
        private void buttonExpPrev_Click(object sender, EventArgs e)
        {
            buttonPrev_Click(null, null);
            if (TestRecordingInProgress()) { return; }

            PlayStreamSound playStreamSound = new PlayStreamSound(this.Handle, 44100);
            playStreamSound.PlaySound(experiment.expMainFolder + Experiment.GetFileName(), (double)trackBarVolumeRecPlayback.Value);
        }
        /// <summary>
        /// Plays the current native file unless a capture or the open microphone holds the
        /// recorder.
        /// </summary>
        private void buttonPlay_Click(object sender, EventArgs e)
        {
            if (TestRecordingInProgress()) { return; }

            PlayStreamSound playStreamSound = new PlayStreamSound(this.Handle, 44100);
            
            playStreamSound.PlaySound(experiment.expMainFolder + Experiment.GetFileName(), (double)trackBarVolumeRecPlayback.Value);
        }

        /// <summary>
        /// Native sound, a 500 ms pause on the UI thread, then the last recording; each play checks
        /// the recorder state on its own.
        /// </summary>
        private void buttonPlayBoth_Click(object sender, EventArgs e)
        {
            buttonPlay_Click(null, null);
            Thread.Sleep(500);
            buttonPlayCurRecording_Click(null, null);
        }
        /// <summary>
        /// An empty box is ignored so clearing it raises no error. Text such as "abc", or a number
        /// too large for Int32, makes Convert throw, and a message is shown.
        /// </summary>
        private void textBoxGoto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (textBoxGoto.Text.Length > 0)
                {
                    int index = Convert.ToInt32(textBoxGoto.Text);
                    experiment.GotoIndex(index);
                    SetIndexControls();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Can't convert number", "Conversion error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Shared guard for recording and playing: true, with a message, whenever
        /// recordButtonStatus is anything but Nothing.
        /// </summary>
        private bool TestRecordingInProgress()
        {
            if (recordButtonStatus != RecordButtonStatus.Nothing)
            {
                MessageBox.Show("Another recording is open. Make sure all recording buttons are green", "Recording in progress", MessageBoxButtons.OK);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Press and hold to record: the state, colour and recordBusy flag are set before the
        /// capture thread starts, and mouse-up clears them.
        /// </summary>
        private void buttonRecord_MouseDown(object sender, MouseEventArgs e)
        {
            if (TestRecordingInProgress()) { return;  }
            recordButtonStatus = RecordButtonStatus.Rec; 
            buttonRecord.BackColor = UserData.RecordingButtonRecActiveBackColor;
            streamSound.recordBusy = true;
            streamSound.CreateRecordSoundThread(StreamSound.SingleShot);
        }

        private void buttonRecord_MouseUp(object sender, MouseEventArgs e)
        {
            // A press that MouseDown refused started nothing to end.
            if (recordButtonStatus != RecordButtonStatus.Rec) { return; }
            // The state returns to Nothing at once, without waiting for the capture handler to
            // finish.
            buttonRecord.BackColor = UserData.RecordingButtonRecInactiveBackColor;
            streamSound.recordBusy = false;
            recordButtonStatus = RecordButtonStatus.Nothing;
        }

        private void trackBarVolumeRecPlayback_ValueChanged(object sender, EventArgs e)
        {
            volumeRecPlayback = ((double)trackBarVolumeRecPlayback.Value) / 100;
        }

        /// <summary>
        /// Like Record, but mouse-up also waits for the saved file and plays it back.
        /// </summary>
        private void buttonPlayRec_MouseDown(object sender, MouseEventArgs e)
        {
            if (TestRecordingInProgress()) { return; }
            recordButtonStatus = RecordButtonStatus.PlayRec;
            buttonPlayRec.BackColor = UserData.RecordingButtonRecPlayActiveBackColor;
            streamSound.recordBusy = true;
            streamSound.CreateRecordSoundThread(StreamSound.SingleShot);
        }

        private void buttonPlayRec_MouseUp(object sender, MouseEventArgs e)
        {
            if (recordButtonStatus != RecordButtonStatus.PlayRec) { return; }
            // recordStatus is set to Busy before recordBusy is cleared, so a Done left over from
            // an earlier capture, whose file already exists, is not taken as this capture's
            // result.
            Thread.Sleep(100);
            recordStatus = RecordStatus.Busy;
            buttonPlayRec.BackColor = UserData.RecordingButtonRecPlayInactiveBackColor;
            streamSound.recordBusy = false;
            // Processes pending window messages before the blocking wait below.
            Application.DoEvents();

            // Plays only if the capture produced its file in time; the playback stream opens at
            // 10000 Hz.
            if (checkForFileReady())
            {
                PlayStreamSound playStreamSound = new PlayStreamSound(this.Handle, 10000);
                playStreamSound.PlaySound(lastRecFileName, (double)trackBarVolumeRecPlayback.Value);
            }

            recordButtonStatus = RecordButtonStatus.Nothing;
        }

        /// <summary>
        /// Polls every 10 ms until the handler reports Done and the file exists. It gives up on
        /// Error, or when Elapsed.Seconds exceeds 5, which first happens at 6 s. Exceptions in a
        /// pass are ignored and polling goes on.
        /// </summary>
        private bool checkForFileReady()
        {
            bool fileIsReady = false;
            bool giveUp = false;
            long ticksStart = DateTime.Now.Ticks;
            Stopwatch stopwatch = Stopwatch.StartNew();
            while ((fileIsReady == false) && (giveUp == false))
            {
                try
                {
                    if (recordStatus == RecordStatus.Error)
                    {
                        giveUp = true;
                    }
                    else if (recordStatus == RecordStatus.Done)
                    {
                        fileIsReady = File.Exists(lastRecFileName);
                    }

                    if (fileIsReady == false)
                    {
                        if (stopwatch.Elapsed.Seconds > 5)
                        {
                            giveUp = true;
                        }
                    }

                    Thread.Sleep(10);
                }
                catch (Exception)
                {

                }
            }
            stopwatch.Stop();

            return fileIsReady;
        }

        /// <summary>
        /// Replays lastRecFileName, the file of the latest capture, through a 10000 Hz playback
        /// stream.
        /// </summary>
        private void buttonPlayCurRecording_Click(object sender, EventArgs e)
        {
            if (TestRecordingInProgress()) { return; }
            PlayStreamSound playStreamSound = new PlayStreamSound(this.Handle, 10000);
            playStreamSound.PlaySound(lastRecFileName, (double)trackBarVolumeRecPlayback.Value);
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // Closing from Load ends the application when the person-info dialog was cancelled in
            // the constructor.
            if (userClose == true) { Close(); }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void checkBoxRemoveBlanks_CheckedChanged(object sender, EventArgs e)
        {
            ExtractIntBody = checkBoxRemoveBlanks.Checked;
        }

        private void checkBoxShowUser_CheckedChanged(object sender, EventArgs e)
        {
            vowelSpace.isDrawUserVowelTriangle = checkBoxShowUser.Checked;
            vowelSpace.Invalidate();
        }

        /// <summary>
        /// Toggles the open microphone. The first click starts a DSound at the current sample rate
        /// and claims the recorder; the second click skips the guard, because the state is MicOpen,
        /// then stops and releases it.
        /// </summary>
        private void buttonMicOpen_Click(object sender, EventArgs e)
        {
            if (recordButtonStatus != RecordButtonStatus.MicOpen)
            {
                if (TestRecordingInProgress()) { return; }

                dSound = new DSound(Handle, PersonInfo.sampleRate);
                dSound.Start();
                buttonMicOpen.BackColor = UserData.RecordingButtonMicOpenActiveBackColor;
                recordButtonStatus = RecordButtonStatus.MicOpen;
            }
            else
            {
                dSound.Stop();
                buttonMicOpen.BackColor = UserData.RecordingButtonMicOpenInactiveBackColor;
                dSound = null;
                recordButtonStatus = RecordButtonStatus.Nothing;
            }


        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (settings.ShowDialog() == DialogResult.OK)
            {
                // The new rate is read by the capture handler and by DSound when the microphone is
                // next opened; the recorder is made anew to capture at it.
                PersonInfo.sampleRate = settings.sampleRate;
                streamSound = new StreamSound(this.Handle, PersonInfo.sampleRate);

            }
        }

        /// <summary>
        /// After the dialog the user triangle is rebuilt from the new calibration. A freshly built
        /// delegate can be removed because delegates with the same target and method compare equal.
        /// </summary>
        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The capture event is static: while the dialog is open, its recordings reach it alone.
            StreamSound.captureDoneEventHandler -= new StreamSound.CaptureDoneEventHandler(this.StreamSound_captureDoneEventHandler);
            calibrateUser.ShowDialog();
            StreamSound.captureDoneEventHandler += new StreamSound.CaptureDoneEventHandler(this.StreamSound_captureDoneEventHandler);
            vowelSpace.SetUserVowelCorners(calibrateUser.GetUserCornerVowel('a'),
                calibrateUser.GetUserCornerVowel('i'), calibrateUser.GetUserCornerVowel('u'));
            vowelSpace.Invalidate();


        }
        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void mixedToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void SetTextCaption()
        {
            // The caption joins the configured main text with the current experiment's name.
            this.Text = UserData.MainText + " --- " + experiment.GetExperiment();
        }
        /// <summary>
        /// The experiment index is the clicked item's position in the Experiment menu. The method
        /// reloads the formant table, caption and native calibration and resets both combos to one
        /// formant. It sets native axes with the user's corner vowels, then goes to the first item,
        /// which redraws everything. A failure only shows a message.
        /// </summary>
        private void MenuExperimentItem_Click(Object sender, EventArgs e)
        {
            ToolStripMenuItem sub = (ToolStripMenuItem)sender;

            try
            {
                if (sub != null)
                {
                    int index = ((ToolStripMenuItem)sub.OwnerItem).DropDownItems.IndexOf(sub);
                    experiment.LoadExp(index);
                    formantTable = new FormantTable(experiment.expMainFolder + "formants.table");
                    SetTextCaption();

                    calibrateNative = new CalibrateNative(Application.StartupPath + @"\conf\CornerVowels.table", experiment.expMainFolder + "cornerVowels.table");
                    FormantTableRec ftRec = FormantTable.Find(Experiment.GetFileName());


                    LoadComboOrigNumOfFormants(formantTable);
                    LoadComboUserNumOfFormants(formantTable);

                    // Uses the speaker of the current item after loading, so the axes match that
                    // speaker's calibration.
                    calibrateNative.SetSpeakerID(ftRec.speakerID);
                    vowelSpace.SetAxes(calibrateNative.CreateAxes(), VowelSpace.yAxeOnTop, VowelSpace.axeHideMinus);
                    vowelSpace.SetAxesDivider(0.25, 0.25);
                    vowelSpace.SetVowelCorners(calibrateUser.GetCornerVowel('a'), calibrateUser.GetCornerVowel('i'), calibrateUser.GetCornerVowel('u'), calibrateUser.GetCornerVowel('e'), calibrateUser.GetCornerVowel('o'));


                    buttonFirst_Click(null, null);
                    
                }
            }
            catch (Exception e2)
            {
                MessageBox.Show("Can't load experiment\n\n" + e2.Message);

            }
        }
         
        private void checkBoxRandomize_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// CheckedChanged fires for the button that lost its check as well as the one that gained
        /// it; checking Checked means only the new choice reorders the list and jumps to the first
        /// item.
        /// </summary>
        private void radioButtonIndex_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonIndex.Checked == true)
            {
                experiment.Randomize(Experiment.RandomizeCategory.Index);
                buttonFirst_Click(null, null);
            }
        }
        
        private void radioButtonName_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonName.Checked == true)
            {
                experiment.Randomize(Experiment.RandomizeCategory.Name);
                buttonFirst_Click(null, null);
            }
        }
        
        private void radioButtonRandom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRandom.Checked == true)
            {
                experiment.Randomize(Experiment.RandomizeCategory.Random);
                buttonFirst_Click(null, null);
            }

        }
        private void Form1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The item at index extraItems maps to 1 and each later item adds one; earlier items give
        /// 0 or less.
        /// </summary>
        private void comboBoxOrigNumOfFormants_SelectedIndexChanged(object sender, EventArgs e)
        {
            formantNumberOrigToShow = (comboBoxOrigNumOfFormants.SelectedIndex - NumOfFormants.extraItems) + 1;
        }

        private void comboBoxUserNumOfFormants_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same mapping for the user: SelectedIndex − extraItems + 1.
            formantNumberUserToShow = (comboBoxUserNumOfFormants.SelectedIndex - NumOfFormants.extraItems) + 1;
        }
    }
}
