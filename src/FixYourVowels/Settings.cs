/*
 * Windows Forms dialog that holds an LPC order, a sample rate, two display flags and a file name.
 * The constructor fills the order list, parses conf\Settings.ini under the startup folder into the
 * fields, then calls SetControls to copy the fields into the controls. The Load event can replace
 * some fields with PersonInfo values or defaults and calls SetControls again. While the dialog is
 * open, the change handlers keep the fields in step with the controls, and Submit writes the
 * fields back to the same file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace FixYourVowels
{
    /// <summary>
    /// Dialog that reads conf\Settings.ini when constructed, shows the values and writes them back
    /// on Submit.
    /// </summary>
    public class Settings : Form
    {
        private const int def_lpcOrder = 12;
        private const Boolean def_showPersonInfo = true;
        private const int def_sampleRate = 10000;
        private const Boolean def_showCalibration = true;
        private const string def_fileName = "User";

        /// <summary>
        /// Static, so one value is shared by every Settings instance; the constructor, Submit and
        /// Default all overwrite it.
        /// </summary>
        public static int lpcOrder = def_lpcOrder;
        public int sampleRate = def_sampleRate;
        public Boolean showPersonInfo = def_showPersonInfo;
        public Boolean showCalibration = def_showCalibration;
        public String fileName = def_fileName;

        /// <summary>
        /// Read only in Settings_Load, and nothing in this class sets them to true. While iniLoaded
        /// is false, Load replaces the sample rate, the personal-info flag and the file name; while
        /// calibrationLoaded is false, it resets the calibration flag.
        /// </summary>
        public Boolean iniLoaded = false;
        public Boolean calibrationLoaded = false;

        #region Windows Forms Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBoxLPCOrder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBoxGender;
        private System.Windows.Forms.RadioButton radioButtonGenderFemale;
        private System.Windows.Forms.RadioButton radioButtonGenderMale;
        private System.Windows.Forms.Button buttonSubmit;
        private System.Windows.Forms.Button buttonDefault;
        private System.Windows.Forms.CheckBox checkBoxUsePersonInfo;
        private System.Windows.Forms.CheckBox checkBoxCalibration;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.TextBox textBoxFileName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
            this.comboBoxLPCOrder = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxGender = new System.Windows.Forms.GroupBox();
            this.radioButtonGenderMale = new System.Windows.Forms.RadioButton();
            this.radioButtonGenderFemale = new System.Windows.Forms.RadioButton();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.checkBoxUsePersonInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxCalibration = new System.Windows.Forms.CheckBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.groupBoxGender.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxLPCOrder
            // 
            this.comboBoxLPCOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLPCOrder.FormattingEnabled = true;
            this.comboBoxLPCOrder.Location = new System.Drawing.Point(29, 48);
            this.comboBoxLPCOrder.Name = "comboBoxLPCOrder";
            this.comboBoxLPCOrder.Size = new System.Drawing.Size(80, 21);
            this.comboBoxLPCOrder.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "LPC order";
            // 
            // groupBoxGender
            // 
            this.groupBoxGender.Controls.Add(this.radioButtonGenderMale);
            this.groupBoxGender.Controls.Add(this.radioButtonGenderFemale);
            this.groupBoxGender.Location = new System.Drawing.Point(32, 100);
            this.groupBoxGender.Name = "groupBoxGender";
            this.groupBoxGender.Size = new System.Drawing.Size(194, 56);
            this.groupBoxGender.TabIndex = 2;
            this.groupBoxGender.TabStop = false;
            this.groupBoxGender.Text = " Gender override ";
            // 
            // radioButtonGenderMale
            // 
            this.radioButtonGenderMale.AutoSize = true;
            this.radioButtonGenderMale.Location = new System.Drawing.Point(121, 19);
            this.radioButtonGenderMale.Name = "radioButtonGenderMale";
            this.radioButtonGenderMale.Size = new System.Drawing.Size(48, 17);
            this.radioButtonGenderMale.TabIndex = 1;
            this.radioButtonGenderMale.TabStop = true;
            this.radioButtonGenderMale.Text = "Male";
            this.radioButtonGenderMale.UseVisualStyleBackColor = true;
            this.radioButtonGenderMale.CheckedChanged += new System.EventHandler(this.radioButtonGenderMale_CheckedChanged);
            // 
            // radioButtonGenderFemale
            // 
            this.radioButtonGenderFemale.AutoSize = true;
            this.radioButtonGenderFemale.Location = new System.Drawing.Point(18, 19);
            this.radioButtonGenderFemale.Name = "radioButtonGenderFemale";
            this.radioButtonGenderFemale.Size = new System.Drawing.Size(59, 17);
            this.radioButtonGenderFemale.TabIndex = 0;
            this.radioButtonGenderFemale.TabStop = true;
            this.radioButtonGenderFemale.Text = "Female";
            this.radioButtonGenderFemale.UseVisualStyleBackColor = true;
            this.radioButtonGenderFemale.CheckedChanged += new System.EventHandler(this.radioButtonGenderFemale_CheckedChanged);
            // 
            // buttonSubmit
            // 
            this.buttonSubmit.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonSubmit.Location = new System.Drawing.Point(153, 371);
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.Size = new System.Drawing.Size(75, 23);
            this.buttonSubmit.TabIndex = 3;
            this.buttonSubmit.Text = "Submit";
            this.buttonSubmit.UseVisualStyleBackColor = true;
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
            // 
            // buttonDefault
            // 
            this.buttonDefault.Location = new System.Drawing.Point(29, 371);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new System.Drawing.Size(75, 23);
            this.buttonDefault.TabIndex = 4;
            this.buttonDefault.Text = "Default";
            this.buttonDefault.UseVisualStyleBackColor = true;
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // checkBoxUsePersonInfo
            // 
            this.checkBoxUsePersonInfo.AutoSize = true;
            this.checkBoxUsePersonInfo.Location = new System.Drawing.Point(29, 180);
            this.checkBoxUsePersonInfo.Name = "checkBoxUsePersonInfo";
            this.checkBoxUsePersonInfo.Size = new System.Drawing.Size(116, 17);
            this.checkBoxUsePersonInfo.TabIndex = 5;
            this.checkBoxUsePersonInfo.Text = "Show personal info";
            this.checkBoxUsePersonInfo.UseVisualStyleBackColor = true;
            this.checkBoxUsePersonInfo.CheckedChanged += new System.EventHandler(this.checkBoxUsePersonInfo_CheckedChanged);
            // 
            // checkBoxCalibration
            // 
            this.checkBoxCalibration.AutoSize = true;
            this.checkBoxCalibration.Location = new System.Drawing.Point(29, 213);
            this.checkBoxCalibration.Name = "checkBoxCalibration";
            this.checkBoxCalibration.Size = new System.Drawing.Size(104, 17);
            this.checkBoxCalibration.TabIndex = 6;
            this.checkBoxCalibration.Text = "Show calibration";
            this.checkBoxCalibration.UseVisualStyleBackColor = true;
            this.checkBoxCalibration.CheckedChanged += new System.EventHandler(this.checkBoxCalibration_CheckedChanged);
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(26, 256);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(49, 13);
            this.labelFileName.TabIndex = 7;
            this.labelFileName.Text = "Filename";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(29, 273);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(196, 20);
            this.textBoxFileName.TabIndex = 8;
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 446);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.checkBoxCalibration);
            this.Controls.Add(this.checkBoxUsePersonInfo);
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.groupBoxGender);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxLPCOrder);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Settings";
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.groupBoxGender.ResumeLayout(false);
            this.groupBoxGender.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public Settings()
        {
            InitializeComponent();
            // Adds "10" through "16" in order, so an item's index is the order minus 10, which
            // SetControls relies on.
            for (int i = 10; i <= 16; i++)
            {
                comboBoxLPCOrder.Items.Add(i.ToString());
            }

            // Any failure lands in the catch: a missing file, a non-numeric Order or SampleRate,
            // or a line that does not split into exactly two parts. A blank line or "FileName =
            // a=b" counts as such a line. Fields parsed before the failing line keep their new
            // values.
            try
            {
                using (StreamReader sReader = new StreamReader(Application.StartupPath + @"\conf\Settings.ini"))
                {
                    String curLine;
                    while ((curLine = sReader.ReadLine()) != null)
                    {
                        String[] names = curLine.Split(new Char[] { '=' });
                        if (names.Length != 2)
                        {
                            throw new ArgumentException();
                        }
                        names[0] = names[0].Trim();
                        names[1] = names[1].Trim();
                        // Keys must match exactly after trimming. Unknown keys are skipped, and a
                        // repeated key keeps its last value.
                        if (names[0] == "Order")
                        {
                            lpcOrder = Convert.ToInt32(names[1]);
                        }
                        else if (names[0] == "SampleRate")
                        {
                            sampleRate = Convert.ToInt32(names[1]);
                        }
                        else if (names[0] == "ShowPersonalInfo")
                        {
                            // Only the exact text "1" means true; "true" or "yes" give false.
                            if (names[1] == "1")
                            {
                                showPersonInfo = true;
                            }
                            else
                            {
                                showPersonInfo = false;
                            }
                        }
                        else if (names[0] == "ShowCalibration")
                        {
                            if (names[1] == "1")
                            {
                                showCalibration = true;
                            }
                            else
                            {
                                showCalibration = false;
                            }
                        }
                        else if (names[0] == "FileName")
                        {
                            fileName = names[1];
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Can't read settings.ini");
            }
            // Runs after a failed read too, so the controls show the defaults plus whatever was
            // parsed.
            SetControls();
        }

        private void SetControls()
        {
            // Order 12 selects index 2. An order outside 10..16, which the list cannot show, is
            // taken as the default.
            if (lpcOrder < 10 || lpcOrder > 16)
            {
                lpcOrder = def_lpcOrder;
            }
            comboBoxLPCOrder.SelectedIndex = lpcOrder - 10;
            // A rate of 11000 checks Female and 10000 checks Male; any other rate leaves both
            // unchecked. Changing Checked here raises the CheckedChanged handlers, which store
            // matching values back into the fields.
            radioButtonGenderFemale.Checked = sampleRate == 11000;
            radioButtonGenderMale.Checked = sampleRate == def_sampleRate;
            checkBoxUsePersonInfo.Checked = showPersonInfo;
            checkBoxCalibration.Checked = showCalibration;
            textBoxFileName.Text = fileName;
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            // SelectedItem is one of the strings added in the constructor, e.g. "12", and it is
            // parsed back to 12.
            lpcOrder = Convert.ToInt32(comboBoxLPCOrder.SelectedItem);
            // Female gives 11000; anything else, including neither button checked, saves 10000.
            sampleRate = radioButtonGenderFemale.Checked ? 11000 : def_sampleRate;
            showPersonInfo = checkBoxUsePersonInfo.Checked;
            fileName = textBoxFileName.Text;
            // Rewrites the whole file as "Key = value" lines, which the constructor's trimming
            // reads back. showCalibration is not read from its checkbox here; that checkbox's
            // handler keeps it current.
            using (StreamWriter sWriter = new StreamWriter(Application.StartupPath + @"\conf\Settings.ini"))
            {
                sWriter.WriteLine("Order = " + lpcOrder.ToString());
                sWriter.WriteLine("SampleRate = " + sampleRate.ToString());
                if (showPersonInfo)
                {
                    sWriter.WriteLine("ShowPersonalInfo = 1");
                }
                else
                {
                    sWriter.WriteLine("ShowPersonalInfo = 0");
                }
                if (showCalibration)
                {
                    sWriter.WriteLine("ShowCalibration = 1");
                }
                else
                {
                    sWriter.WriteLine("ShowCalibration = 0");
                }
                sWriter.WriteLine("FileName = " + fileName);
            }
            // The button's DialogResult is OK, so a modal caller sees OK after this close.
            Close();
        }
        /// <summary>
        /// Resets only the order, the personal-info flag and the sample rate; the calibration flag
        /// and the file name keep their values. Nothing is saved until Submit.
        /// </summary>
        private void buttonDefault_Click(object sender, EventArgs e)
        {
            lpcOrder = def_lpcOrder;
            showPersonInfo = def_showPersonInfo;
            sampleRate = def_sampleRate;
            SetControls();
        }
        /// <summary>
        /// Runs when the form is first shown, after the constructor has read the file. With
        /// iniLoaded still false, the file's SampleRate and FileName are replaced by PersonInfo
        /// values.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            if (!iniLoaded)
            {
                sampleRate = PersonInfo.sampleRate;
                showPersonInfo = def_showPersonInfo;
                fileName = PersonInfo.userName;
            }

            if (! calibrationLoaded)
            {
                showCalibration = def_showCalibration;
            }
            SetControls();
        }

        private void checkBoxUsePersonInfo_CheckedChanged(object sender, EventArgs e)
        {
            showPersonInfo = checkBoxUsePersonInfo.Checked;
        }

        private void checkBoxCalibration_CheckedChanged(object sender, EventArgs e)
        {
            showCalibration = checkBoxCalibration.Checked;
        }

        /// <summary>
        /// Fires on both check and uncheck. When the selection moves to the other button, both
        /// handlers run and agree on the final rate.
        /// </summary>
        private void radioButtonGenderFemale_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonGenderFemale.Checked)
            {
                sampleRate = 11000;
            }
            else
            {
                sampleRate = def_sampleRate;
            }
        }

        private void radioButtonGenderMale_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonGenderMale.Checked)
            {
                sampleRate = def_sampleRate;
            }
            else
            {
                sampleRate = 11000;
            }
        }
    }
}
