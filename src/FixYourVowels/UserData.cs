/*
 * Holds the program's display settings (colors, pen and line widths, fonts, flags, texts and a few
 * numbers) in static fields with defaults, most of them exposed through public static properties,
 * and overwrites them from a config.ini file when a UserData is constructed. The constructor reads
 * the file line by line, splits each line on '=', and passes the trimmed key and value to
 * LoadProperties. LoadProperties finds the public property with exactly that name by reflection
 * and converts the text to the property's type: colors through RGBFromString, fonts through
 * FontConverter, everything else through Convert.ChangeType. Because every target is static,
 * loading through one instance changes the values seen everywhere, and keys absent from the file
 * keep their defaults. A malformed line or an unusable key stops the load with an
 * ArgumentException, and settings from the lines read before it stay applied.
 */
using System;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

namespace FixYourVowels
{
    /// <summary>
    /// Only the constructor, fileName, RGBFromString and LoadProperties are instance members. The
    /// object itself carries no settings, so it can be dropped once the constructor returns.
    /// </summary>
    class UserData
    {
        /// <summary>
        /// The four welcome backgrounds share one default, red 0, green 206, blue 209 with full
        /// alpha. Because they are separate fields, config.ini can set each one on its own.
        /// </summary>
        private static Color welcomeBackColor = Color.FromArgb(0, 206, 209);
        private static Color welcomeHeaderBackColor = Color.FromArgb(0, 206, 209);
        private static Color welcomeLabel1BackColor = Color.FromArgb(0, 206, 209);
        private static Color welcomeLabel2BackColor = Color.FromArgb(0, 206, 209);
        /// <summary>
        /// Hex and decimal arguments are mixed here: 0xff, 0xf8 are 255 and 248, so the default is
        /// (255, 248, 220).
        /// </summary>
        private static Color welcomeButtonSubmitBackColor = Color.FromArgb(0xff, 0xf8, 220);
        /// <summary>
        /// Each property below is a plain static get/set pair with no checks, so a value from
        /// config.ini or from code is stored as given, a negative width included. Each property's
        /// name is also its key in config.ini, so renaming a property changes the key the file must
        /// use.
        /// </summary>
        public static Color WelcomeBackColor
        {
            set {welcomeBackColor = value;}
            get {return welcomeBackColor;}
        }
        public static Color WelcomeHeaderBackColor
        {
            set {welcomeHeaderBackColor = value;}
            get {return welcomeHeaderBackColor;}
        }

        public static Color WelcomeLabel1BackColor
        {
            set { welcomeLabel1BackColor = value; }
            get { return welcomeLabel1BackColor; }
        }
        public static Color WelcomeLabel2BackColor
        {
            set { welcomeLabel2BackColor = value; }
            get { return welcomeLabel2BackColor; }
        }
        
        public static Color WelcomeButtonSubmitBackColor
        {
            set { welcomeButtonSubmitBackColor = value; }
            get { return welcomeButtonSubmitBackColor; }
        }

        /// <summary>
        /// controlsBack and groupBoxText have no properties, so config.ini cannot set them; they
        /// only seed later field initializers. Static initializers run in the order written, so
        /// these two must stay above every field that copies them, or those fields get
        /// default(Color), which is Color.Empty.
        /// </summary>
        private static Color controlsBack = Color.FromArgb(118, 116, 108);
        private static Color groupBoxText = Color.FromArgb(0, 70, 213);
        /// <summary>
        /// 0xec is 236, so the default main background is (236, 233, 216), the same value written
        /// in decimal for the group box backgrounds further down.
        /// </summary>
        private static Color mainBackColor = Color.FromArgb(0xec, 233, 216);
        public static Color MainBackColor
        {
            set {mainBackColor = value;}
            get {return mainBackColor;}
        }

        /// <summary>
        /// Copies the value of controlsBack once, when the type initializes. Color is a struct, so
        /// setting VowelSpaceBackColor later leaves the wav graph and text grid backgrounds, which
        /// copied the same value, unchanged.
        /// </summary>
        private static Color vowelSpaceBackColor = controlsBack;
        public static Color VowelSpaceBackColor
        {
            set {vowelSpaceBackColor = value;}
            get {return vowelSpaceBackColor;}
        }
        private static bool vowelSpaceDrawBorder = true;
        public static bool VowelSpaceDrawBorder
        {
            set {vowelSpaceDrawBorder = value;}
            get {return vowelSpaceDrawBorder;}
        }
        private static Color vowelSpacePen = Color.FromArgb(0,0,0);
        public static Color VowelSpacePen
        {
            set {vowelSpacePen = value;}
            get {return vowelSpacePen;}
        }
        /// <summary>
        /// Read from config.ini through Convert.ChangeType, so "2" is accepted but "1.5" throws and
        /// is reported as an unknown property.
        /// </summary>
        private static int vowelSpaceLineWidth = 1;
        public static int VowelSpaceLineWidth
        {
            set {vowelSpaceLineWidth = value;}
            get {return vowelSpaceLineWidth;}
        }
        /// <summary>
        /// Colors in config.ini are written as a bracketed triple, such as VowelSpaceOrigBackColor
        /// = (127,127,0); see RGBFromString.
        /// </summary>
        private static Color vowelSpaceOrigBackColor = Color.FromArgb(127, 127, 0);
        public static Color VowelSpaceOrigBackColor
        {
            set {vowelSpaceOrigBackColor = value;}
            get {return vowelSpaceOrigBackColor;}
        }
        private static Color vowelSpaceOrigPen = Color.FromArgb(0,0,0);
        public static Color VowelSpaceOrigPen
        {
            set {vowelSpaceOrigPen = value;}
            get {return vowelSpaceOrigPen;}
        }
        private static int vowelSpaceOrigLineWidth = 1;
        public static int VowelSpaceOrigLineWidth
        {
            set {vowelSpaceOrigLineWidth = value;}
            get {return vowelSpaceOrigLineWidth;}
        }
        private static Color vowelSpaceUserBackColor = Color.FromArgb(102, 46, 46);
        public static Color VowelSpaceUserBackColor
        {
            set {vowelSpaceUserBackColor = value;}
            get {return vowelSpaceUserBackColor;}
        }
        private static Color vowelSpaceUserPen = Color.FromArgb(0,0,0);
        public static Color VowelSpaceUserPen
        {
            set {vowelSpaceUserPen = value;}
            get {return vowelSpaceUserPen;}
        }
        private static int vowelSpaceUserLineWidth = 1;
        public static int VowelSpaceUserLineWidth
        {
            set {vowelSpaceUserLineWidth = value;}
            get {return vowelSpaceUserLineWidth;}
        }
        private static Color vowelSpaceCornerVowelPen = Color.FromArgb(128, 0, 0);
        public static Color VowelSpaceCornerVowelPen
        {
            set {vowelSpaceCornerVowelPen = value;}
            get {return vowelSpaceCornerVowelPen;}
        }
        private static Color vowelSpaceCornerVowelColor = Color.FromArgb(128, 0, 0);
        public static Color VowelSpaceCornerVowelColor
        {
            set {vowelSpaceCornerVowelColor = value;}
            get {return vowelSpaceCornerVowelColor;}
        }
        private static int vowelSpaceCornerVowelWidth = 3;
        public static int VowelSpaceCornerVowelWidth
        {
            set {vowelSpaceCornerVowelWidth = value;}
            get {return vowelSpaceCornerVowelWidth;}
        }
        /// <summary>
        /// Font defaults are built once when the type initializes. A font from config.ini replaces
        /// the reference rather than changing this object, and its text must be in the form
        /// FontConverter parses, with style written as style:.
        /// </summary>
        private static Font vowelSpaceCornerVowelFont = new Font("Microsoft Sans Serif", 24);
        public static Font VowelSpaceCornerVowelFont
        {
            set {vowelSpaceCornerVowelFont = value;}
            get {return vowelSpaceCornerVowelFont;}
        }
        private static Color vowelSpaceOrigFormantColor = Color.FromArgb(0, 0, 127);
        public static Color VowelSpaceOrigFormantColor
        {
            set {vowelSpaceOrigFormantColor = value;}
            get {return vowelSpaceOrigFormantColor;}
        }
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private static int vowelSpaceOrigFormantWidth = 20;
        public static int VowelSpaceOrigFormantWidth
        {
            set {vowelSpaceOrigFormantWidth = value;}
            get {return vowelSpaceOrigFormantWidth;}
        }
        private static Color vowelSpaceOrigFormantInnerColor = Color.FromArgb(255, 255, 255);
        public static Color VowelSpaceOrigFormantInnerColor
        {
            set {vowelSpaceOrigFormantInnerColor = value;}
            get {return vowelSpaceOrigFormantInnerColor;}
        }
        private static Font vowelSpaceOrigFormantInnerFont = new Font("Times New Roman",8);
        public static Font VowelSpaceOrigFormantInnerFont
        {
            set {vowelSpaceOrigFormantInnerFont = value;}
            get {return vowelSpaceOrigFormantInnerFont;}
        }
        private static Color vowelSpaceUserFormantColor = Color.FromArgb(0,0,0);
        public static Color VowelSpaceUserFormantColor
        {
            set {vowelSpaceUserFormantColor = value;}
            get {return vowelSpaceUserFormantColor;}
        }
        private static int vowelSpaceUserFormantWidth = 20;
        public static int VowelSpaceUserFormantWidth
        {
            set {vowelSpaceUserFormantWidth = value;}
            get {return vowelSpaceUserFormantWidth;}
        }
        private static Color vowelSpaceUserFormantInnerColor = Color.FromArgb(255,255,255);
        public static Color VowelSpaceUserFormantInnerColor
        {
            set {vowelSpaceUserFormantInnerColor = value;}
            get {return vowelSpaceUserFormantInnerColor;}
        }
        private static Font vowelSpaceUserFormantInnerFont = new Font("Times New Roman",8);
        public static Font VowelSpaceUserFormantInnerFont
        {
            set {vowelSpaceUserFormantInnerFont = value;}
            get {return vowelSpaceUserFormantInnerFont;}
        }
        private static Color vowelSpaceFrontBackColor = Color.FromArgb(0,0,0);
        public static Color VowelSpaceFrontBackColor
        {
            set {vowelSpaceFrontBackColor = value;}
            get {return vowelSpaceFrontBackColor;}
        }
        private static Color vowelSpaceHighLowColor = Color.FromArgb(0,0,0);
        public static Color VowelSpaceHighLowColor
        {
            set {vowelSpaceHighLowColor = value;}
            get {return vowelSpaceHighLowColor;}
        }
        private static Color wavGraphOrigBackColor = controlsBack;
        public static Color WavGraphOrigBackColor
        {
            set {wavGraphOrigBackColor = value;}
            get {return wavGraphOrigBackColor;}
        }
        private static Color wavGraphOrigBorderPen = Color.FromArgb(0,0,0);
        public static Color WavGraphOrigBorderPen
        {
            set {wavGraphOrigBorderPen = value;}
            get {return wavGraphOrigBorderPen;}
        }
        private static int wavGraphOrigBorderWidth = 1;
        public static int WavGraphOrigBorderWidth
        {
            set {wavGraphOrigBorderWidth = value;}
            get {return wavGraphOrigBorderWidth;}
        }
        private static Color wavGraphOrigMidLinePen = Color.FromArgb(0,0,0);
        public static Color WavGraphOrigMidLinePen
        {
            set {wavGraphOrigMidLinePen = value;}
            get {return wavGraphOrigMidLinePen;}
        }
        private static int wavGraphOrigMidLineWidth = 1;
        public static int WavGraphOrigMidLineWidth
        {
            set {wavGraphOrigMidLineWidth = value;}
            get {return wavGraphOrigMidLineWidth;}
        }
        private static Color wavGraphOrigGraphPen = Color.FromArgb(0,0,0);
        public static Color WavGraphOrigGraphPen
        {
            set {wavGraphOrigGraphPen = value;}
            get {return wavGraphOrigGraphPen;}
        }
        private static int wavGraphOrigGraphLineWidth = 1;
        public static int WavGraphOrigGraphLineWidth
        {
            set {wavGraphOrigGraphLineWidth = value;}
            get {return wavGraphOrigGraphLineWidth;}
        }
        /// <summary>
        /// Booleans from config.ini go through Convert.ChangeType. Boolean parsing ignores case, so
        /// "true" and "False" both work, while "1" or "yes" throws.
        /// </summary>
        private static bool wavGraphOrigDrawBorder = false;
        public static bool WavGraphOrigDrawBorder
        {
            set {wavGraphOrigDrawBorder = value;}
            get {return wavGraphOrigDrawBorder;}
        }
        private static bool wavGraphOrigDrawXAxe = true;
        public static bool WavGraphOrigDrawXAxe
        {
            set {wavGraphOrigDrawXAxe = value;}
            get {return wavGraphOrigDrawXAxe;}
        }
        private static bool wavGraphOrigDrawMidLine = true;
        public static bool WavGraphOrigDrawMidLine
        {
            set {wavGraphOrigDrawMidLine = value;}
            get {return wavGraphOrigDrawMidLine;}
        }
        private static Color wavGraphUserBackColor = controlsBack;
        public static Color WavGraphUserBackColor
        {
            set {wavGraphUserBackColor = value;}
            get {return wavGraphUserBackColor;}
        }
        private static Color wavGraphUserBorderPen = Color.FromArgb(0,0,0);
        public static Color WavGraphUserBorderPen
        {
            set {wavGraphUserBorderPen = value;}
            get {return wavGraphUserBorderPen;}
        }
        private static int wavGraphUserBorderWidth = 1;
        public static int WavGraphUserBorderWidth
        {
            set {wavGraphUserBorderWidth = value;}
            get {return wavGraphUserBorderWidth;}
        }
        private static Color wavGraphUserMidLinePen = Color.FromArgb(0,0,0);
        public static Color WavGraphUserMidLinePen
        {
            set {wavGraphUserMidLinePen = value;}
            get {return wavGraphUserMidLinePen;}
        }
        private static int wavGraphUserMidLineWidth = 1;
        public static int WavGraphUserMidLineWidth
        {
            set {wavGraphUserMidLineWidth = value;}
            get {return wavGraphUserMidLineWidth;}
        }
        private static Color wavGraphUserGraphPen = Color.FromArgb(0,0,0);
        public static Color WavGraphUserGraphPen
        {
            set {wavGraphUserGraphPen = value;}
            get {return wavGraphUserGraphPen;}
        }
        private static int wavGraphUserGraphLineWidth = 1;
        public static int WavGraphUserGraphLineWidth
        {
            set {wavGraphUserGraphLineWidth = value;}
            get {return wavGraphUserGraphLineWidth;}
        }
        private static bool wavGraphUserDrawBorder = false;
        public static bool WavGraphUserDrawBorder
        {
            set {wavGraphUserDrawBorder = value;}
            get {return wavGraphUserDrawBorder;}
        }
        private static bool wavGraphUserDrawXAxe = true;
        public static bool WavGraphUserDrawXAxe
        {
            set {wavGraphUserDrawXAxe = value;}
            get {return wavGraphUserDrawXAxe;}
        }
        private static bool wavGraphUserDrawMidLine = true;
        public static bool WavGraphUserDrawMidLine
        {
            set {wavGraphUserDrawMidLine = value;}
            get {return wavGraphUserDrawMidLine;}
        }
        private static Color textGridOrigBackColor = controlsBack;
        public static Color TextGridOrigBackColor
        {
            set {textGridOrigBackColor = value;}
            get {return textGridOrigBackColor;}
        }
        private static Color textGridOrigBorderColor = Color.FromArgb(0,0,0);
        public static Color TextGridOrigBorderColor
        {
            set {textGridOrigBorderColor = value;}
            get {return textGridOrigBorderColor;}
        }
        /// <summary>
        /// Same int handling as the other widths; the default of 12 is wider than the other line
        /// widths in this class.
        /// </summary>
        private static int textGridOrigLineWidth = 12;
        public static int TextGridOrigLineWidth
        {
            set {textGridOrigLineWidth = value;}
            get {return textGridOrigLineWidth;}
        }
        private static Color textGridOrigTextColor = Color.FromArgb(0,0,0);
        public static Color TextGridOrigTextColor
        {
            set {textGridOrigTextColor = value;}
            get {return textGridOrigTextColor;}
        }
        private static int textGridOrigTextSize = 10;
        public static int TextGridOrigTextSize
        {
            set {textGridOrigTextSize = value;}
            get {return textGridOrigTextSize;}
        }
        private static Color textGridOrigSegmentColor = Color.FromArgb(0,0,0);
        public static Color TextGridOrigSegmentColor
        {
            set {textGridOrigSegmentColor = value;}
            get {return textGridOrigSegmentColor;}
        }
        private static bool textGridOrigDrawBorder = false;
        public static bool TextGridOrigDrawBorder
        {
            set {textGridOrigDrawBorder = value;}
            get {return textGridOrigDrawBorder;}
        }
        private static Color textGridUserBackColor = controlsBack;
        public static Color TextGridUserBackColor
        {
            set {textGridUserBackColor = value;}
            get {return textGridUserBackColor;}
        }
        private static Color textGridUserBorderColor = Color.FromArgb(0,0,0);
        public static Color TextGridUserBorderColor
        {
            set {textGridUserBorderColor = value;}
            get {return textGridUserBorderColor;}
        }
        private static int textGridUserLineWidth = 12;
        public static int TextGridUserLineWidth
        {
            set {textGridUserLineWidth = value;}
            get {return textGridUserLineWidth;}
        }
        private static Color textGridUserTextColor = Color.FromArgb(0,0,0);
        public static Color TextGridUserTextColor
        {
            set {textGridUserTextColor = value;}
            get {return textGridUserTextColor;}
        }
        private static int textGridUserTextSize = 10;
        public static int TextGridUserTextSize
        {
            set {textGridUserTextSize = value;}
            get {return textGridUserTextSize;}
        }
        private static Color textGridUserSegmentColor = Color.FromArgb(0,0,0);
        public static Color TextGridUserSegmentColor
        {
            set {textGridUserSegmentColor = value;}
            get {return textGridUserSegmentColor;}
        }
        private static bool textGridUserDrawBorder = false;
        public static bool TextGridUserDrawBorder
        {
            set {textGridUserDrawBorder = value;}
            get {return textGridUserDrawBorder;}
        }
        /// <summary>
        /// A config.ini value is everything after the '=' with surrounding spaces trimmed, so a
        /// title cannot contain '=' and cannot begin or end with spaces.
        /// </summary>
        private static string mainText = "Fix Your Vowels (Spanish)";
        public static string MainText
        {
            set {mainText = value;}
            get {return mainText;}
        }
        private static Color mainLabelNameBackColor = Color.FromArgb(0xec, 233, 216);
        public static Color MainLabelNameBackColor
        {
            set {mainLabelNameBackColor = value;}
            get {return mainLabelNameBackColor;}
        }
        private static Color mainLabelNameColor = Color.FromArgb(0,0,0);
        public static Color MainLabelNameColor
        {
            set {mainLabelNameColor = value;}
            get {return mainLabelNameColor;}
        }
        /// <summary>
        /// The navigation, playing and recording group box colors all start as copies of
        /// groupBoxText, (0, 70, 213), and can be changed one by one.
        /// </summary>
        private static Color navigationGroupBoxColor = groupBoxText;
        public static Color NavigationGroupBoxColor
        {
            set {navigationGroupBoxColor = value;}
            get {return navigationGroupBoxColor;}
        }
        private static Color navigationGroupBoxBackColor = Color.FromArgb(236, 233, 216);
        public static Color NavigationGroupBoxBackColor
        {
            set {navigationGroupBoxBackColor = value;}
            get {return navigationGroupBoxBackColor;}
        }
        private static Color navigationButtonBackColor = Color.FromArgb(243, 243, 239);
        public static Color NavigationButtonBackColor
        {
            set {navigationButtonBackColor = value;}
            get {return navigationButtonBackColor;}
        }
        private static Color navigationButtonForeColor = Color.FromArgb(0,0,0);
        public static Color NavigationButtonForeColor
        {
            set {navigationButtonForeColor = value;}
            get {return navigationButtonForeColor;}
        }
        private static Color navigationTextBoxBackColor = Color.FromArgb(255,255,255);
        public static Color NavigationTextBoxBackColor
        {
            set {navigationTextBoxBackColor = value;}
            get {return navigationTextBoxBackColor;}
        }
        private static Color navigationTextBoxColor = Color.FromArgb(0,0,0);
        public static Color NavigationTextBoxColor
        {
            set {navigationTextBoxColor = value;}
            get {return navigationTextBoxColor;}
        }
        private static Color playingGroupBoxColor = groupBoxText;
        public static Color PlayingGroupBoxColor
        {
            set {playingGroupBoxColor = value;}
            get {return playingGroupBoxColor;}
        }
        private static Color playingGroupBoxBackColor = Color.FromArgb(236, 233, 216);
        public static Color PlayingGroupBoxBackColor
        {
            set {playingGroupBoxBackColor = value;}
            get {return playingGroupBoxBackColor;}
        }
        private static Color playingButtonBackColor = Color.FromArgb(243, 243, 239);
        public static Color PlayingButtonBackColor
        {
            set {playingButtonBackColor = value;}
            get {return playingButtonBackColor;}
        }
        private static Color playingButtonForeColor = Color.FromArgb(0,0,0);
        public static Color PlayingButtonForeColor
        {
            set {playingButtonForeColor = value;}
            get {return playingButtonForeColor;}
        }

        private static Color recordingGroupBoxColor = groupBoxText;
        public static Color RecordingGroupBoxColor
        {
            set {recordingGroupBoxColor = value;}
            get {return recordingGroupBoxColor;}
        }
        private static Color recordingGroupBoxBackColor = Color.FromArgb(236, 233, 216);
        public static Color RecordingGroupBoxBackColor
        {
            set {recordingGroupBoxBackColor = value;}
            get {return recordingGroupBoxBackColor;}
        }
        /// <summary>
        /// The Active and Inactive pairs of the recording buttons default to (255, 0, 0) and (0,
        /// 128, 0). Each pair is a separate setting.
        /// </summary>
        private static Color recordingButtonRecActiveBackColor = Color.FromArgb(255,0,0);
        public static Color RecordingButtonRecActiveBackColor
        {
            set {recordingButtonRecActiveBackColor = value;}
            get {return recordingButtonRecActiveBackColor;}
        }
        private static Color recordingButtonRecInactiveBackColor = Color.FromArgb(0,128,0);
        public static Color RecordingButtonRecInactiveBackColor
        {
            set {recordingButtonRecInactiveBackColor = value;}
            get {return recordingButtonRecInactiveBackColor;}
        }
        private static Color recordingButtonRecForeColor = Color.FromArgb(0,0,0);
        public static Color RecordingButtonRecForeColor
        {
            set {recordingButtonRecForeColor = value;}
            get {return recordingButtonRecForeColor;}
        }
        private static Color recordingButtonRecPlayActiveBackColor = Color.FromArgb(255,0,0);
        public static Color RecordingButtonRecPlayActiveBackColor
        {
            set {recordingButtonRecPlayActiveBackColor = value;}
            get {return recordingButtonRecPlayActiveBackColor;}
        }
        private static Color recordingButtonRecPlayInactiveBackColor = Color.FromArgb(0,128,0);
        public static Color RecordingButtonRecPlayInactiveBackColor
        {
            set {recordingButtonRecPlayInactiveBackColor = value;}
            get {return recordingButtonRecPlayInactiveBackColor;}
        }
        private static Color recordingButtonRecPlayForeColor = Color.FromArgb(0,0,0);
        public static Color RecordingButtonRecPlayForeColor
        {
            set {recordingButtonRecPlayForeColor = value;}
            get {return recordingButtonRecPlayForeColor;}
        }
        private static Color recordingButtonPlayRecordingBackColor = Color.FromArgb(243, 243, 239);
        public static Color RecordingButtonPlayRecordingBackColor
        {
            set {recordingButtonPlayRecordingBackColor = value;}
            get {return recordingButtonPlayRecordingBackColor;}
        }
        private static Color recordingButtonPlayRecordingForeColor = Color.FromArgb(0,0,0);
        public static Color RecordingButtonPlayRecordingForeColor
        {
            set {recordingButtonPlayRecordingForeColor = value;}
            get {return recordingButtonPlayRecordingForeColor;}
        }
        private static Color recordingVolumePlayBackColor = Color.FromArgb(0,0,0);
        public static Color RecordingVolumePlayBackColor
        {
            set {recordingVolumePlayBackColor = value;}
            get {return recordingVolumePlayBackColor;}
        }

        private static Color recordingTrackBarBackColor = Color.FromArgb(236, 233, 216);
        public static Color RecordingTrackBarBackColor
        {
            set {recordingTrackBarBackColor = value;}
            get {return recordingTrackBarBackColor;}
        }
        private static Color recordingButtonMicOpenActiveBackColor = Color.FromArgb(255,0,0);
        public static Color RecordingButtonMicOpenActiveBackColor
        {
            set {recordingButtonMicOpenActiveBackColor = value;}
            get {return recordingButtonMicOpenActiveBackColor;}
        }
        private static Color recordingButtonMicOpenInactiveBackColor = Color.FromArgb(0,128,0);
        public static Color RecordingButtonMicOpenInactiveBackColor
        {
            set {recordingButtonMicOpenInactiveBackColor = value;}
            get {return recordingButtonMicOpenInactiveBackColor;}
        }
        private static Color recordingButtonMicOpenForeColor = Color.FromArgb(0,0,0);
        public static Color RecordingButtonMicOpenForeColor
        {
            set {recordingButtonMicOpenForeColor = value;}
            get {return recordingButtonMicOpenForeColor;}
        }

        /// <summary>
        /// MicOpenTime and lpcOrder are public fields, not properties. Type.GetProperty does not
        /// find fields, so a config.ini key with either name ends in the "Can't find property"
        /// error, and only code can change them.
        /// </summary>
        public static double MicOpenTime = 0.1;
        public static int lpcOrder = 14;

        /// <summary>
        /// Starts as the file name with a leading backslash and becomes the full path in the
        /// constructor. The path is joined by plain concatenation, not Path.Combine; for example,
        /// the path C:\App gives C:\App\config.ini.
        /// </summary>
        private string fileName = "\\config.ini";
        /// <summary>
        /// Throws if the file cannot be opened (File.OpenText raises FileNotFoundException or a
        /// similar error), on the first line that does not split into exactly two parts, or when
        /// LoadProperties rejects a key or value. In none of these cases are the defaults restored.
        /// </summary>
        public UserData(string path)
        {
          // fileName is an instance field, so each UserData builds and reads its own path.
          fileName = path+fileName;
          try
          {
            // 1-based count of lines read, blank lines included. It is used only in the error
            // message.
            int c = 1;
            // The reader is closed whether the file loads or a line throws.
            string input;
            // The using statement has no braces and governs the whole while loop below, so the
            // reader stays open until ReadLine returns null at the end of the file.
            using (StreamReader sr = File.OpenText(fileName))
            while((input = sr.ReadLine()) != null)
            {
              // Splitting on every '=' means a value that contains '=' gives three or more parts.
              // For example, "A=B=C" gives {A, B, C} and is rejected below.
              string[] lines = input.Split(new Char[] {'='});
              // Exactly one '=' is required. A blank line splits into a single empty part, so
              // blank lines and any line without '=' also fail.
              if(lines.Length == 2)
              {
                // Key and value are trimmed, so "MainText = Hello" sets MainText to "Hello". The
                // key must match the property name with the same case.
                LoadProperties(this, lines[0].Trim(), lines[1].Trim());
              }
              else
              {
                // Loading stops at the first bad line: settings from earlier lines stay applied
                // and later lines are not read. A bad third line, for example, reports "Line: 3".
                throw new ArgumentException("Error in ini file.\nLine: "+c);
              }
              // Incremented only after a line is handled, so when the exception is built, c equals
              // the number of the failing line.
              c++;
            }
          }
          catch(Exception e)
          {
            // Every failure goes to the caller, including the ArgumentExceptions raised by this
            // constructor and by LoadProperties and any error from opening or reading the file.
            throw e;
          }
        }

        /// <summary>
        /// Parses a color written as a bracketed triple such as (255,0,0). Any failure here throws,
        /// and LoadProperties turns it into its own error.
        /// </summary>
        private Color RGBFromString(string colStr)
        {
          // The first and last characters are dropped whatever they are, and the rest is split on
          // commas. For example, "(12, 34, 56)" becomes "12, 34, 56" and then {"12", " 34", "
          // 56"}; Convert.ToInt32 allows the surrounding spaces. Text shorter than two characters
          // makes Substring throw.
          string[] item = colStr.Substring(1,colStr.Length-2).Split(new Char[] {','});
          // Only the first three parts are used, and any extra parts are ignored. Fewer than three
          // parts, a part that is not a number, or a value outside 0 to 255 throws. The
          // three-argument FromArgb sets alpha to 255.
          return Color.FromArgb(Convert.ToInt32(item[0]), Convert.ToInt32(item[1]), Convert.ToInt32(item[2]));
        }

        /// <summary>
        /// Sets the property named name on obj's type from its text form, choosing the conversion
        /// by the property's type. It looks up obj.GetType(), so it works with any object that has
        /// a public property of that name.
        /// </summary>
        public void LoadProperties(Object obj, string name, string value)
        {
          try
          {
            Type t = obj.GetType();
            // Type.GetProperty with only a name finds public static properties as well as instance
            // ones, which is how the static settings here are reached; for a static property,
            // SetValue ignores obj. An unknown name returns null, the next line then throws, and
            // the catch below reports it.
            PropertyInfo pi = t.GetProperty(name);
            // Colors go through RGBFromString, not ColorConverter, so only the bracketed numeric
            // form works. A named color such as Red fails.
            if(pi.PropertyType == typeof(System.Drawing.Color))
            {
              pi.SetValue(obj,RGBFromString(value), null);
            }
            else if(pi.PropertyType == typeof(System.Drawing.Font))
            {
              // FontConverter reads text such as "Times New Roman, 8pt": a family name, then a
              // size, then an optional style.
              FontConverter fc = new System.Drawing.FontConverter();
              // A config.ini line cannot hold a second '=', because the constructor requires
              // exactly two parts. Styles are therefore written as style: and turned back here
              // into the style= form that FontConverter reads. For example, "Arial, 12pt,
              // style:Bold" becomes "Arial, 12pt, style=Bold".
              value = value.Replace("style:","style=");
              pi.SetValue(obj,(Font)fc.ConvertFromString(value), null);
            }
            else
            {
              // Handles the int, bool and string properties. "3" becomes 3 for an int, and a
              // string is kept as it is. "3.5" for an int or "1" for a bool throws.
              pi.SetValue(obj,Convert.ChangeType(value,pi.PropertyType), null);
            }
          }
          catch(Exception)
          {
            // Every failure in this method (unknown key, bad color text, bad font text or failed
            // conversion) is reported with this same message naming the key. The original
            // exception is not attached.
            throw new ArgumentException("Config.ini\nCan't find property: "+name);
          }
        }
    }
}
