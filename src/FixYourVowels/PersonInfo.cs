/*
 * Collects the user's name and gender into static fields the rest of the program reads. The
 * trimmed name picks the user's folder under Users beside the program, and the gender picks the
 * sample rate, 11000 for female and 10000 otherwise. Submit refuses a blank name and closes with
 * DialogResult.OK; LoadInfo fills the same fields from Settings instead. CreateFileName builds
 * each recording's path from the name, the current experiment item, the time and a running
 * counter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FixYourVowels
{
    /// <summary>
    /// Welcome dialog that asks for the user's name and gender. The name gives the user's folder,
    /// where the recordings and the calibration go; the gender gives the recording sample rate.
    /// </summary>
    public class PersonInfo : Form
    {
        /// <summary>
        /// Shared by the whole program once the dialog is submitted or LoadInfo has run.
        /// </summary>
        public static string userName;
        /// <summary>
        /// 10000 Hz until Submit or LoadInfo sets it.
        /// </summary>
        public static int sampleRate = 10000;

        #region Windows Forms Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelGender;
        private System.Windows.Forms.RadioButton radioButtonMale;
        private System.Windows.Forms.RadioButton radioButtonFemale;
        private System.Windows.Forms.Button buttonSubmit;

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
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelGender = new System.Windows.Forms.Label();
            this.radioButtonMale = new System.Windows.Forms.RadioButton();
            this.radioButtonFemale = new System.Windows.Forms.RadioButton();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(12, 9);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(310, 40);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "Welcome to Fix Your Vowels";
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(29, 70);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(100, 67);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(196, 20);
            this.textBoxName.TabIndex = 2;
            // 
            // labelGender
            // 
            this.labelGender.AutoSize = true;
            this.labelGender.Location = new System.Drawing.Point(29, 110);
            this.labelGender.Name = "labelGender";
            this.labelGender.Size = new System.Drawing.Size(42, 13);
            this.labelGender.TabIndex = 3;
            this.labelGender.Text = "Gender";
            // 
            // radioButtonMale
            // 
            this.radioButtonMale.AutoSize = true;
            this.radioButtonMale.Checked = true;
            this.radioButtonMale.Location = new System.Drawing.Point(100, 108);
            this.radioButtonMale.Name = "radioButtonMale";
            this.radioButtonMale.Size = new System.Drawing.Size(48, 17);
            this.radioButtonMale.TabIndex = 4;
            this.radioButtonMale.TabStop = true;
            this.radioButtonMale.Text = "Male";
            this.radioButtonMale.UseVisualStyleBackColor = true;
            // 
            // radioButtonFemale
            // 
            this.radioButtonFemale.AutoSize = true;
            this.radioButtonFemale.Location = new System.Drawing.Point(180, 108);
            this.radioButtonFemale.Name = "radioButtonFemale";
            this.radioButtonFemale.Size = new System.Drawing.Size(59, 17);
            this.radioButtonFemale.TabIndex = 5;
            this.radioButtonFemale.Text = "Female";
            this.radioButtonFemale.UseVisualStyleBackColor = true;
            // 
            // buttonSubmit
            // 
            this.buttonSubmit.Location = new System.Drawing.Point(130, 150);
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.Size = new System.Drawing.Size(75, 23);
            this.buttonSubmit.TabIndex = 6;
            this.buttonSubmit.Text = "Submit";
            this.buttonSubmit.UseVisualStyleBackColor = false;
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
            // 
            // PersonInfo
            // 
            this.AcceptButton = this.buttonSubmit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 195);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.radioButtonFemale);
            this.Controls.Add(this.radioButtonMale);
            this.Controls.Add(this.labelGender);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Welcome";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public PersonInfo()
        {
            InitializeComponent();
            // Set after InitializeComponent so these colours replace the designer's.
            BackColor = UserData.WelcomeBackColor;
            labelHeader.BackColor = UserData.WelcomeHeaderBackColor;
            labelName.BackColor = UserData.WelcomeLabel1BackColor;
            labelGender.BackColor = UserData.WelcomeLabel2BackColor;
            buttonSubmit.BackColor = UserData.WelcomeButtonSubmitBackColor;
        }

        /// <summary>
        /// Takes the name and sample rate from the settings when the dialog is not shown.
        /// </summary>
        public void LoadInfo(Settings settings)
        {
            userName = settings.fileName;
            sampleRate = settings.sampleRate;
        }

        /// <summary>
        /// Makes the user's folder, Users\name beside the program.
        /// </summary>
        public void CreateDirectory()
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so calling
            // this again is harmless.
            Directory.CreateDirectory(Application.StartupPath + @"\Users\" + userName);
        }

        /// <summary>
        /// A new WAV file name in the user's folder for each recording, named after the item.
        /// </summary>
        public static string CreateFileName()
        {
            // The counter is read and then incremented, so two recordings of one item in the same
            // second still get distinct names: a counter of 3 gives _3.wav and leaves 4 for the
            // next.
            return Application.StartupPath + @"\Users\" + userName + @"\" + Experiment.GetName() + "_" +
                DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + (StreamSound.wavIndex++).ToString() + ".wav";
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            // The name is the user's folder, so an empty one is refused.
            if (textBoxName.Text.Trim().Length == 0)
            {
                MessageBox.Show("Please enter your name", "Name missing", MessageBoxButtons.OK);
                return;
            }
            userName = textBoxName.Text.Trim();
            // Male and female use the same rates as the gender override in Settings.
            sampleRate = radioButtonFemale.Checked ? 11000 : 10000;
            // Setting DialogResult on a modal form already ends it; Close also covers a modeless
            // showing.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
