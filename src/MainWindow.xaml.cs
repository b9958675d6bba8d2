/*
 * A WPF window drives a card reader through the native hc_icrf32 library and edits the reader's
 * list of 16-byte output-configuration records. Connect opens a device handle kept in icdev, which
 * every later device call uses; connect also reads the reader's mode and disables the settings
 * controls when that mode is 0. Control change handlers write their bytes into the shared
 * btConfiguration buffer and echo it as hex in tbSettingData. Add copies that hex into
 * cbAllSettingData, Write packs the list behind an 0xAA marker and a count into EEPROM, and Read
 * reverses that. Selecting a listed record runs ParseSettingData with isSelect set, so handlers
 * fired by the controls it sets leave btConfiguration alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace fenreFen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Every native entry point below is loaded from this library name at its first call, using
        /// the usual DLL search order.
        /// </summary>
        public const string dllPath = "hc_icrf32.dll";
        /// <summary>
        /// Device handle returned by hc_init in btnConnectDevice_Click; every later device call
        /// passes it, and it keeps its last value after hc_exit.
        /// </summary>
        private IntPtr icdev = IntPtr.Zero;
        /// <summary>
        /// Port code passed to hc_init: 100 selects USB per hc_init's parameter comment, while
        /// CombxPort_SelectionChanged sets 0–15 for a serial port, for example COM3 gives 2.
        /// </summary>
        private short port = 100;
        /// <summary>
        /// Rate used by hc_init for serial connections and by set_baud; CombxBaud_SelectionChanged
        /// replaces it with the chosen item's number.
        /// </summary>
        private UInt32 baud = 9600;
        /// <summary>
        /// Reader mode as last read or set through dv_convert: 0 is passive and anything else
        /// active. BtnReaderMode_Click branches on it to decide which way to switch.
        /// </summary>
        private byte ap;
        /// <summary>
        /// The 16-byte record being edited. Bytes 0–1 hold E8 02, byte 9 is the record's type code,
        /// and the other bytes change meaning with the type, as the handlers below show. Each
        /// handler re-renders it as 32 hex digits in tbSettingData, which is what
        /// BtnAddSetting_Click stores.
        /// </summary>
        private byte[] btConfiguration = new byte[16];      // 设置暂存数据
        /// <summary>
        /// Format code chosen in rbFormat_Checked; when no radio there matches, the value from the
        /// previous call is kept.
        /// </summary>
        private byte outTypeInt;                            // 设置输出类型默认为十字卡
        /// <summary>
        /// Set only around ParseSettingData in CbAllSettingData_SelectionChanged; handlers that
        /// return early on it leave btConfiguration as it was.
        /// </summary>
        private bool isSelect = false;                      // 解析设置数据时，选择输出格式不触发控件事件
        /// <summary>
        /// Set by BtnAddSetting_Click just before it selects the new item and cleared by the next
        /// selection change, so that one change skips re-parsing.
        /// </summary>
        private bool isAdd = false;                         // 增加设置数据时，选中设置数据不触发控件事件
        /// <summary>
        /// Fixed in Window_Loaded from the current culture; rbChinese_Checked shows the bank-number
        /// tab only when it is true.
        /// </summary>
        private bool isChinese = true;                      // 判断当前语种是否为中文
        /// <summary>
        /// 0 after the Chinese dictionary loads, 1 after the English one; passed as the language
        /// argument to GetErrMsg.
        /// </summary>
        private short language;                             // 调用不同语种对应的动态库返回值
        /// <summary>
        /// True while the list holds a record whose byte 9 is 0x40; btnWriteSetting_Click then also
        /// writes setQRData to the device.
        /// </summary>
        private bool isSetQR = false;
        /// <summary>
        /// QR mode settings: ParseSettingData reads them with dv_read_config type 0, the active and
        /// passive radios set byte 0, and btnWriteSetting_Click writes all four bytes back with
        /// dv_write_config.
        /// </summary>
        private byte[] setQRData = new byte[4];

        /// <summary>
        /// 获取动态库操作的错误信息中英文
        /// </summary>
        /// <param name="st">错误代码</param>
        /// <param name="lan">0中文，1英文</param>
        /// <returns>错误信息</returns>
        [DllImport(dllPath,CallingConvention= CallingConvention.StdCall)]
        private static extern UInt16 getErrMsg(Int16 st, Int16 lg, byte[] byMsg);
        /// <summary>
        /// Asks the library for the text of an error code in a 128-byte buffer and decodes it with
        /// the system default encoding. The wrapper takes the language first (the language field, 0
        /// or 1) and passes the code first, in the library's order.
        /// </summary>
        public static string GetErrMsg(Int16 lan, Int16 st)
        {
            byte[] btResult = new byte[128];
            UInt16 len = getErrMsg(st, lan, btResult);

            // Only the len bytes the library reports are decoded, so the unused tail of the buffer
            // is ignored.
            return Encoding.Default.GetString(btResult, 0, len);
        }
        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="port">（0～15）表示串口一 ~ 串口16，100 = USB连接</param>
        /// <param name="baud">波特率（此参数用于非USB连接时）</param>
        /// <returns>设备描述符</returns>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr hc_init(short port, uint baud);

        /// <summary>
        /// 关闭设备接口
        /// </summary>
        /// <param name="icdev">设备描述符</param>
        /// <returns>短整型数，=0表示操作成功，非0表示操作失败，返回出错信息函数代码</returns>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 hc_exit(IntPtr icdev);

        /// <summary>
        /// Used by BtnSetbaud_Click to send the baud field to the open device; a non-zero return is
        /// an error code for GetErrMsg.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 set_baud(IntPtr icdev, uint baud);

        /// <summary>
        /// Called on connect with length 0 and a 32-byte buffer; the returned text has its NUL
        /// bytes removed before display.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 srd_ver(IntPtr icdev, Int16 len, byte[] data_buffer);

        /// <summary>
        /// 蜂鸣器发声接口
        /// </summary>
        /// <param name="icdev">设备描述符</param>
        /// <param name="time">蜂鸣器叫声次数，单位为100ms</param>
        /// <returns>短整型数，=0表示操作成功，非0表示操作失败，返回出错信息的函数代码</returns>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 dv_beep(IntPtr icdev, Int16 time);

        /// <summary>
        /// btnWriteSetting_Click writes the whole configuration block from offset 0: a 0xAA marker,
        /// a record count and then 16 bytes per record.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 swr_eeprom(IntPtr icdev, Int16 offset, Int16 len, byte[] data_buffer);

        /// <summary>
        /// btnReadSetting_Click reads that block in two steps: the two header bytes at offset 0,
        /// then count × 16 bytes from offset 2.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 srd_eeprom(IntPtr icdev, Int16 offset, Int16 len, byte[] data_buffer);

        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 asc_hex(string asc, byte[] hex, Int32 pair_len);

        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 hex_asc(byte[] hex, StringBuilder asc, Int32 length);

        /// <summary>
        /// UHF 功率设置接口
        /// </summary>
        /// <param name="icdev">设备描述符</param>
        /// <param name="papower">功放功率，单位为0.01dBm</param>
        /// <returns>短整型数，=0表示操作成功，非0表示操作失败，返回出错信息的函数代码</returns>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 uhf_TAG_PaPower_Set(IntPtr icdev, UInt16 papower);

        /// <summary>
        /// Called by BtnSetTimeout_Click with a value from 0 to 200 taken from tbxTimeout.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_set_beep(IntPtr icdev, byte times);

        /// <summary>
        /// Called with config type 0 and the four setQRData bytes when a QR record is in the list.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_write_config(IntPtr icdev, byte ctype, byte[] data_buffer);
        /// <summary>
        /// Called with config type 0 while parsing a 0x40 record; byte 0 of the buffer is examined
        /// only when it returns 0.
        /// </summary>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_read_config(IntPtr icdev, byte ctype, byte[] data_buffer);

        /// <summary>
        /// 转换模式接口(此接口读卡器在EEPROM配置时需断电)
        /// </summary>
        /// <param name="icdev">设备描述符</param>
        /// <param name="rw">=0表示读，=1表示写</param>
        /// <param name="rap">当前模式，=0表示被动，非零值表示主动</param>
        /// <param name="wap">被动模式时，=0表示读卡器可检测卡，=1表示只接受指定命令；
        /// 主动模式时，=0表示自动识别ISO15693卡，=1表示手动识别ISO15693卡。</param>
        /// <returns>短整型数，=0表示操作成功，非0表示操作失败，返回出错信息的函数代码</returns>
        [DllImport(dllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 dv_convert(IntPtr icdev, byte rw, out byte rap, byte wap);

        /// <summary>
        /// Turns a string of hex digit pairs into bytes, returning null for an odd length or any
        /// pair that is not hex. For example "E802" gives { 0xE8, 0x02 }, "E8020" gives null for
        /// its odd length, and an empty string gives an empty array. Callers below pass its result
        /// straight to Array.Copy or index it, so they rely on valid text.
        /// </summary>
        public static byte[] HexStringToBin(string Data)
        {
            if ((Data.Length % 2) != 0)
            {
                return null;
            }
            int i = 0;
            Byte[] pbDest = new Byte[Data.Length / 2];

            // Consumes the string two characters at a time from the front; i counts the bytes
            // written and the loop ends when the string is empty.
            while (Data.Length > 0)
            {
                // A pair such as "G1" makes Convert.ToByte throw, and the whole conversion returns
                // null rather than a partial array.
                try
                {
                    pbDest[i] = Convert.ToByte(Data.Substring(0, 2), 16);
                }
                catch (Exception)
                {
                    return null;
                }
                pbDest[i] = Convert.ToByte(Data.Substring(0, 2), 16);//将截取的2位字符串转16进制，然后转为byte类型的
                Data = Data.Substring(2, Data.Length - 2);//截取后的字符串赋给原来字符串
                i++;
            }
            return pbDest;
        }

        /// <summary>
        /// Renders len bytes from offset as uppercase two-digit hex with no separators, e.g. {
        /// 0xE8, 0x02 } gives "E802"; a 16-byte record gives the 32-character strings stored in
        /// cbAllSettingData. The caller must keep offset + len within the array.
        /// </summary>
        public static string BinToHexString(byte[] DataHex, int offset, int len)
        {
            string resultSendData = "";
            for (int i = offset; i < len + offset; i++)
            {
                resultSendData += DataHex[i].ToString("X2");
            }
            return resultSendData;
        }

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the language from the current culture, lists the serial ports, starts the clock and
        /// seeds the editor's defaults.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the name zh-CN counts as Chinese; any other culture name, including other
            // Chinese ones, selects English.
            if (CultureInfo.CurrentCulture.Name == "zh-CN")
            {
                this.isChinese = true;
                this.rbChinese.IsChecked = true;
            }
            else
            {
                this.isChinese = false;
                this.rbEnglish.IsChecked = true;
            }
            // Port names come from the system as text such as COM3; CombxPort_SelectionChanged
            // later turns the chosen one into a port code.
            string[] sPortName = SerialPort.GetPortNames();

            if (sPortName.Length != 0)
            {
                for (int i = 0; i < sPortName.Length; i++)
                {
                    combxPort.Items.Add(sPortName[i]);
                }
            }
            // A background thread updates the clock text once a second. Dispatcher.Invoke runs
            // each update on the UI thread, and IsBackground lets the process exit without
            // stopping the loop.
            new Thread(() =>
            {
                while (true)
                {
                    Dispatcher.Invoke(new Action(() => textblockTime.Text = DateTime.Now.ToString()));
                    Thread.Sleep(1000);
                }
            })
            { IsBackground = true }.Start();

            // The record header bytes; ParseSettingData rejects any record that doesn't start with
            // them, and no handler here writes bytes 0 or 1.
            btConfiguration[0] = 0xE8;
            btConfiguration[1] = 0x02;
            // Defaults are chosen through the controls, so their change handlers, where attached,
            // fill the matching bytes: suffix index 1 corresponds to code 0x28 in
            // cbSuffix_SelectionChanged.
            cbSuffix.SelectedIndex = 1;
            tiUid.IsSelected = true;
            rbNormalCode.IsChecked = true;

            // 非接T1
            txtCpuPin.Text = "FFFFFF";    // 初始化PIN发送默认值

            // UHF
            cbPaPower.SelectedIndex = 1;
            // Index 0 of the connection box is the choice that sets port to 100 in
            // CombxComm_SelectionChanged.
            combxComm.SelectedIndex = 0;
            txtStartAddr.Text = "0";
        }

        /// <summary>
        /// Widens the first column of gridSet and shifts the FAC and ID grids for the Chinese
        /// labels, then swaps the resources.
        /// </summary>
        private void rbChinese_Checked(object sender, RoutedEventArgs e)
        {
            // The bank-number tab is shown only when the system culture was zh-CN; choosing
            // Chinese on another culture leaves it hidden if English had hidden it.
            if (this.isChinese)
            {
                this.tiBankNo.Visibility = Visibility.Visible;
            }
            gridSet.ColumnDefinitions[0].Width = new GridLength(2, GridUnitType.Star);
            gridSet.ColumnDefinitions[1].Width = new GridLength(3, GridUnitType.Star);
            gridSet.ColumnDefinitions[2].Width = new GridLength(3, GridUnitType.Star);
            gridSet.ColumnDefinitions[3].Width = new GridLength(3, GridUnitType.Star);

            gridCardData.ColumnDefinitions[5].Width = new GridLength(150, GridUnitType.Pixel);

            gridFAC.ColumnDefinitions[1].Width = new GridLength(10, GridUnitType.Star);
            gridFAC.ColumnDefinitions[4].Width = new GridLength(8, GridUnitType.Star);
            gridID.ColumnDefinitions[1].Width = new GridLength(10, GridUnitType.Star);
            gridID.ColumnDefinitions[4].Width = new GridLength(8, GridUnitType.Star);

            //清除原来资源
            // Strings come from the merged dictionary added next. FindResource calls after this
            // point see the new language.
            Application.Current.Resources.MergedDictionaries.Clear();
            //添加新资源
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("./zh-CN.xaml", UriKind.Relative)
            });

            // The resource strings use '|' where a line break is wanted; it is replaced with a
            // carriage return for display.
            this.tbUhfTip.Text = Application.Current.FindResource("UhfTip").ToString().Replace('|', '\r');
            this.rb2H3D4H5D.ToolTip = Application.Current.FindResource("F3Bytes2Groups10InDecimalToolTip").ToString().Replace('|', '\r');
            this.language = 0;
        }

        /// <summary>
        /// Mirror of rbChinese_Checked for English: equal gridSet columns, a wider card-data
        /// column, and the bank-number tab hidden whatever the culture.
        /// </summary>
        private void rbEnglish_Checked(object sender, RoutedEventArgs e)
        {
            this.tiBankNo.Visibility = Visibility.Hidden;
            gridSet.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            gridSet.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            gridSet.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            gridSet.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);

            gridCardData.ColumnDefinitions[5].Width = new GridLength(200, GridUnitType.Pixel);

            gridFAC.ColumnDefinitions[1].Width = new GridLength(15, GridUnitType.Star);
            gridFAC.ColumnDefinitions[4].Width = new GridLength(3, GridUnitType.Star);
            gridID.ColumnDefinitions[1].Width = new GridLength(15, GridUnitType.Star);
            gridID.ColumnDefinitions[4].Width = new GridLength(3, GridUnitType.Star);

            //清除原来资源
            // Same resource swap as in rbChinese_Checked, using the English dictionary.
            Application.Current.Resources.MergedDictionaries.Clear();
            //添加新资源
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("./en-US.xaml", UriKind.Relative)
            });

            this.tbUhfTip.Text = Application.Current.FindResource("UhfTip").ToString().Replace('|', '\r');
            this.rb2H3D4H5D.ToolTip = Application.Current.FindResource("F3Bytes2Groups10InDecimalToolTip").ToString().Replace('|', '\r');
            this.language = 1;
        }

        /// <summary>
        /// Opens the reader with the current port and baud; on success it reads the version, beeps,
        /// reads the mode and locks the connection choices. A handle value of 0 or less is not a
        /// device and is taken as an Int16 error code for GetErrMsg.
        /// </summary>
        private void btnConnectDevice_Click(object sender, RoutedEventArgs e)
        {
            icdev = hc_init(port, baud);
            if (((int)icdev) > 0)
            {

                byte[] DeviceVersion = new byte[32];//获取设备版本

                // The version read doubles as a check that the device answers; if it fails, its
                // error text is shown instead and the mode is not read.
                Int16 result = srd_ver(icdev, 0, DeviceVersion);
                if (result == 0)
                {
                    // The 32-byte buffer is decoded whole, so the NUL padding after the version
                    // text is removed.
                    tbResult.Text = Encoding.ASCII.GetString(DeviceVersion).Replace("\0", "");
                    // 0x1E is 30 units of the beep time that dv_beep's parameter comment gives in
                    // 100 ms steps.
                    dv_beep(icdev, 0x1E);
                    // rw 0 reads the mode into ap. In passive mode (ap 0) the settings controls
                    // are disabled and the button offers active mode; otherwise they are enabled
                    // and it offers passive mode.
                    if (dv_convert(icdev, 0, out ap, 0) == 0)
                    {
                        btnReaderMode.Visibility = Visibility.Visible;
                        if (ap == 0)
                        {
                            btnReaderMode.Content = Application.Current.FindResource("ConvertToActiveMode").ToString();
                            btnReaderMode.Foreground = Brushes.Blue;
                            CtrlSetEnable(false);
                        }
                        else
                        {
                            btnReaderMode.Content = Application.Current.FindResource("ConvertToPassiveMode").ToString();
                            btnReaderMode.Foreground = Brushes.Red;
                            CtrlSetEnable(true);
                        }

                    }
                    // While connected the connection type can't change, and for a serial link
                    // (index 1) neither can the port; btnDisConnectDevice_Click unlocks both.
                    combxComm.IsEnabled = false;
                    if (combxComm.SelectedIndex == 1)
                    {
                        combxPort.IsEnabled = false;
                    }
                }
                else
                {
                    tbResult.Text = GetErrMsg(language, result);
                }
            }
            else
            {
                // The failed handle's value, cast to Int16, is the error code.
                tbResult.Text = GetErrMsg(language, (Int16)icdev);
            }
        }

        /// <summary>
        /// Closes the handle and restores what connect locked. The mode button is hidden and the
        /// settings re-enabled whatever mode the reader was in, and icdev keeps the closed value.
        /// </summary>
        private void btnDisConnectDevice_Click(object sender, RoutedEventArgs e)
        {
            Int16 result = hc_exit(icdev);

            if (result == 0)
            {
                this.tbResult.Text = Application.Current.FindResource("DisconnectSucceeded").ToString();
                btnReaderMode.Visibility = Visibility.Hidden;
                CtrlSetEnable(true);
                combxComm.IsEnabled = true;
                if (combxComm.SelectedIndex == 1)
                {
                    combxPort.IsEnabled = true;
                }
            }
            else
            {
                this.tbResult.Text = GetErrMsg(language, result);
            }
        }

        /// <summary>
        /// Loads the stored records into cbAllSettingData. The EEPROM block starts with 0xAA and a
        /// record count, and the count decides how many 16-byte records follow from offset 2. For
        /// example a count of 3 reads 48 bytes, which become a 96-digit hex string split into three
        /// 32-digit items.
        /// </summary>
        private void btnReadSetting_Click(object sender, RoutedEventArgs e)
        {
            // The list and the QR flag are reset first, so a failed read leaves an empty list and
            // isSetQR false.
            this.cbAllSettingData.Items.Clear();
            this.isSetQR = false;
            byte[] buffer = new byte[2];
            Int16 result;
            result = srd_eeprom(icdev, 0, 2, buffer);
            if (result != 0)
            {
                tbResult.Text = Application.Current.FindResource("FailedConfiguration").ToString();
                return;
            }
            // Without the 0xAA marker the rest of the block is not treated as records.
            if (buffer[0] != 0xAA)
            {
                tbResult.Text = Application.Current.FindResource("ConfigurationError").ToString();
                return;
            }
            // With a count of 0 a zero-length read follows, the list stays empty and success is
            // still reported.
            int len = buffer[1];
            buffer = new byte[len * 16];
            result = srd_eeprom(icdev, 2, (short)(len * 16), buffer);
            if (result != 0)
            {
                tbResult.Text = Application.Current.FindResource("FailedConfiguration").ToString();
                return;
            }
            string temp = BinToHexString(buffer, 0, len * 16);
            // Each record is 32 hex digits, so item j is the substring starting at j × 32.
            for (int j = 0; j < len; j++)
            {
                this.cbAllSettingData.Items.Add(temp.Substring(j * 32, 32));
                // Byte 9 of record j lies at j × 16 + 9 in the raw buffer; 0x40 marks the QR
                // record whose device settings are written along with the list.
                if (buffer[j * 16 + 9] == 0x40)
                {
                    this.isSetQR = true;
                }
            }
            if (this.cbAllSettingData.Items.Count > 0)
            {
                // Selecting the first item fires CbAllSettingData_SelectionChanged, which parses
                // it into the controls.
                this.cbAllSettingData.SelectedIndex = 0;
            }

            tbResult.Text = Application.Current.FindResource("ReadConfigurationSucceeded").ToString();
            dv_beep(icdev, 0x1E);   // 蜂鸣
        }

        /// <summary>
        /// Packs each listed record behind a 0xAA marker and a count and writes them to EEPROM at
        /// offset 0. Only if that worked does it set the UHF power when asked and write the QR
        /// settings when a QR record is listed. The final check looks at the result of whichever of
        /// these calls ran last.
        /// </summary>
        private void btnWriteSetting_Click(object sender, RoutedEventArgs e)
        {
            // A sector record needs the full 12-digit key and a contactless CPU record a 6-digit
            // PIN; shorter text would otherwise be stored padded with zeros by their text
            // handlers.
            if ((this.tiSector.IsSelected && this.txtPassword.Text.Length != 12) || (this.rbtnContactlessCpu.IsChecked == true && this.txtCpuPin.Text.Length != 6))
            {
                MessageBox.Show(Application.Current.FindResource("DataLengthIncorrect").ToString());
                return;
            }
            int num = this.cbAllSettingData.Items.Count;
            if (num <= 0)
            {
                MessageBox.Show(Application.Current.FindResource("NoConfigurationData").ToString());
                return;
            }
            // Two header bytes plus 16 per record must fit in 1024 bytes, which holds up to 63
            // records: 2 + 63 × 16 = 1010, while 64 would need 1026.
            byte[] data = new byte[1024];
            data[0] = 0xAA;
            data[1] = (byte)num;
            for (int i = 0; i < num; i++)
            {
                // Each list item is a 32-digit hex string, giving exactly the 16 bytes copied to
                // offset i × 16 + 2; the second record (i = 1) lands at bytes 18–33.
                Array.Copy(HexStringToBin(this.cbAllSettingData.Items[i].ToString()), 0, data, i * 16 + 2, 16);
            }
            // Only the used part is written: 3 records give 3 × 16 + 2 = 50 bytes.
            short result = swr_eeprom(icdev, 0, (short)(num * 16 + 2), data);
            if (result == 0)
            {
                if (this.tiUhfTag.IsSelected && this.cbPp.IsChecked == true)
                {
                    Thread.Sleep(500);
                    // The selected item's text loses its "dBm" suffix, is parsed with the current
                    // culture and is scaled to the 0.01 dBm units uhf_TAG_PaPower_Set takes; an
                    // item reading 20dBm gives 2000.
                    UInt16 value = (UInt16)(double.Parse(((ComboBoxItem)this.cbPaPower.SelectedItem).Content.ToString().Replace("dBm", "")) * 100d);
                    result = uhf_TAG_PaPower_Set(icdev, value);
                }
                if (isSetQR)
                {
                    // setQRData holds what ParseSettingData read from the device or what the
                    // active and passive radios set since.
                    result = dv_write_config(icdev, 0, setQRData);
                }
            }
            if (result == 0)
            {
                tbResult.Text = Application.Current.FindResource("SetupConfigurationSucceeded").ToString();
                dv_beep(icdev, 0x1E);   // 蜂鸣
                lbResult.Focus();
            }
            else
            {
                tbResult.Text = Application.Current.FindResource("FailedSetupConfiguration").ToString();
            }
        }


        /// <summary>
        /// Shared by the format radios of the UID and LF ID tabs: finds whichever is checked, maps
        /// it to its format code, adds 0x20 when reversed output (rbFanMa) is on, and stores the
        /// result in byte 4. For example the hexadecimal 8-4 radio with reversed output gives 0x10
        /// + 0x20 = 0x30.
        /// </summary>
        private void rbFormat_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            // The checks run in order and the first checked radio wins; UID and LF ID radios that
            // share a code are tested together.
            if (this.rbDecimalTenFour.IsChecked == true || this.rbtnDecimalTenFourL.IsChecked == true)
            {
                outTypeInt = 0x00;
            }
            else if (this.rbDecimalEightThree.IsChecked == true || this.rbtnDecimalEightThreeL.IsChecked == true)
            {
                outTypeInt = 0x01;
            }
            else if (this.rbDecimal00EightThree.IsChecked == true || this.rbtnDecimal00EightThreeL.IsChecked == true)
            {
                outTypeInt = 0x02;
            }
            else if (this.rbDecimalEightFourRemove.IsChecked == true || this.rbtnDecimalEightFourRemoveL.IsChecked == true)
            {
                outTypeInt = 0x03;
            }
            else if (this.rbDecimalSeventeen.IsChecked == true)
            {
                outTypeInt = 0x04;
            }
            else if (this.rb4H5D4H5D.IsChecked == true)
            {
                outTypeInt = 0x06;
            }
            else if (this.rb2H3D4H5D.IsChecked == true)
            {
                outTypeInt = 0x07;
            }
            else if (this.rbHexadecimalEightFour.IsChecked == true || this.rbtnHexadecimalEightFourL.IsChecked == true)
            {
                outTypeInt = 0x10;
            }
            else if (this.rbHexadecimalSixThree.IsChecked == true)
            {
                outTypeInt = 0x11;
            }
            else if (this.rbHexadecimal00SixThree.IsChecked == true)
            {
                outTypeInt = 0x12;
            }
            else if (this.rbHexadecimalFourteenSeven.IsChecked == true)
            {
                outTypeInt = 0x13;
            }
            else if (this.rbHexadecimalSixteenSeven.IsChecked == true)
            {
                outTypeInt = 0x14;
            }
            else if (this.rbtn4H5DL.IsChecked == true)
            {
                outTypeInt = 0x40;
            }
            else if (this.rbtn2H3D4H5DL.IsChecked == true)
            {
                outTypeInt = 0x41;
            }
            else if (this.rbtn2H3D4H5DCommaL.IsChecked == true)
            {
                outTypeInt = 0x42;
            }
            else if (this.rbtn4H5D4H5DL.IsChecked == true)
            {
                outTypeInt = 0x43;
            }
            else if (this.rbtn4H5D4H5DCommaL.IsChecked == true)
            {
                outTypeInt = 0x44;
            }
            else if (this.rbtnDecimalEighteenL.IsChecked == true)
            {
                outTypeInt = 0x45;
            }
            else if (this.rbtnDecimalEighteenCommaL.IsChecked == true)
            {
                outTypeInt = 0x46;
            }
            else if (this.rbtnDecimalThirteenL.IsChecked == true)
            {
                outTypeInt = 0x47;
            }

            // Bit 0x20 marks reversed output; ParseSettingData subtracts it again when it finds
            // it.
            if (this.rbFanMa.IsChecked == true)
            {
                outTypeInt += 0x20;
            }

            btConfiguration[4] = outTypeInt;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Turns on reversed output by adding 0x20 to byte 4, so 0x11 becomes 0x31;
        /// rbFanMa_Unchecked subtracts it again.
        /// </summary>
        private void rbFanMa_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            btConfiguration[4] += 0x20;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Subtracts the 0x20 that rbFanMa_Checked added, so 0x31 goes back to 0x11.
        /// </summary>
        private void rbFanMa_Unchecked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            btConfiguration[4] -= 0x20;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Byte 5 holds the first character of the prefix box as one ASCII byte, or 0 when the box
        /// is empty. Characters after the first are ignored, and a non-ASCII character is encoded
        /// as '?'.
        /// </summary>
        private void txtBefore_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (this.txtBefore.Text.Length > 0)
            {
                btConfiguration[5] = Encoding.ASCII.GetBytes(this.txtBefore.Text)[0];
            }
            else
            {
                btConfiguration[5] = 0x00;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Same one-byte rule as txtBefore_TextChanged, for byte 6.
        /// </summary>
        private void txtAfter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (this.txtAfter.Text.Length > 0)
            {
                btConfiguration[6] = Encoding.ASCII.GetBytes(this.txtAfter.Text)[0];
            }
            else
            {
                btConfiguration[6] = 0x00;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Maps the suffix choice to its byte-7 code; ParseSettingData maps the five codes back to
        /// the same indexes. An index outside 0–4, such as -1, leaves byte 7 unchanged.
        /// </summary>
        private void cbSuffix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            switch (this.cbSuffix.SelectedIndex)
            {
                case 0:
                    btConfiguration[7] = 0x2C;
                    break;
                case 1:
                    btConfiguration[7] = 0x28;
                    break;
                case 2:
                    btConfiguration[7] = 0x2B;
                    break;
                case 3:
                    btConfiguration[7] = 0x4D;
                    break;
                case 4:
                    btConfiguration[7] = 0xF4;
                    break;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Clears the options of each tab, then sets defaults for the tab that was selected; for
        /// the UHF, LF ID, LF HID and QR tabs it also sets byte 9 itself. The LF and UHF codes are
        /// written in decimal: 24, 25 and 26 are the 0x18, 0x19 and 0x1A that ParseSettingData
        /// tests.
        /// </summary>
        private void TabItem_Selected(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            // Unchecking first makes each default below a real change of IsChecked, which is what
            // raises a Checked event.
            ClearTiUID();
            ClearTiSector();
            ClearTiBankNo();
            ClearTiUhfTag();
            ClearTiLfIdTag();
            ClearTiLfHidTag();
            ClearQRCode();
            // sender is the selected TabItem; tabs are told apart by name.
            TabItem tabItem = sender as TabItem;

            if (tabItem.Name.Equals(this.tiUid.Name))
            {
                this.rbtnMifareCard.IsChecked = true;
                this.rbtnUID.IsChecked = true;
                gridSet.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            }
            else if (tabItem.Name.Equals(this.tiSector.Name))
            {
                txtSector.Text = "1";
                txtBlock.Text = "0";
                txtPassword.Text = "FFFFFFFFFFFF";  // 扇区密码默认为 FF FF FF FF FF FF
                this.rbtnS50.IsChecked = true;
                this.rbOutAsc.IsChecked = true;
            }
            else if (tabItem.Name.Equals(this.tiBankNo.Name))
            {
                this.rbBankNumber.IsChecked = true;
            }
            else if (tabItem.Name.Equals(this.tiUhfTag.Name))
            {
                rbUser.IsChecked = true;
                txtUhfOffset.Text = "0";
                txtUhfLen.Text = "8";
                txtUhfAccPwd.Text = "00000000";
                btConfiguration[9] = 24;
                // Byte 4 starts as plain hex output 0x00, or 0x20 when reversed output is
                // selected; RbUhfASC_Checked uses 0x01 and 0x21 for ASCII.
                if (this.rbNormalCode.IsChecked == true)
                {
                    btConfiguration[4] = 0x00;
                }
                else
                {
                    btConfiguration[4] = 0x20;
                }
                rbUhfHex.IsChecked = true;
                gridSet.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            }
            else if (tabItem.Name.Equals("tiLfIdTag"))
            {
                btConfiguration[9] = 25;
                rbtnDecimalTenFourL.IsChecked = true;
            }
            else if (tabItem.Name.Equals("tiLfHidTag"))
            {
                btConfiguration[9] = 26;
                btnOutputFAC.IsChecked = true;
                btnOutputID.IsChecked = true;
                btnHexadecima.IsChecked = true;
                tbxSeparator.Text = ",";
            }
            else if (tabItem.Name.Equals("tiQR"))
            {
                // 0x40 marks a QR record; BtnAddSetting_Click, BtnDeleteSetting_Click and
                // btnReadSetting_Click test byte 9 for it.
                btConfiguration[9] = 0x40;
                rbtnActiveMode.IsChecked = true;
            }
        }
        /// <summary>
        /// Unchecks each card-type, content, PSAM and format choice of the UID tab;
        /// TabItem_Selected calls this and the other Clear methods before setting the new tab's
        /// defaults.
        /// </summary>
        private void ClearTiUID()
        {
            rbtnMifareCard.IsChecked = false;
            rbtnContactlessCpu.IsChecked = false;
            this.rbtnISO15693.IsChecked = false;
            this.rbtnIdentityCard.IsChecked = false;
            this.rbtnUID.IsChecked = false;
            this.rbtnData.IsChecked = false;
            this.cbxWithoutPsam.IsChecked = false;
            this.cbxWithPsam.IsChecked = false;
            this.rbDecimalTenFour.IsChecked = false;
            this.rbDecimalEightThree.IsChecked = false;
            this.rbDecimal00EightThree.IsChecked = false;
            this.rbDecimalEightFourRemove.IsChecked = false;
            this.rbDecimalSeventeen.IsChecked = false;
            this.rbHexadecimalEightFour.IsChecked = false;
            this.rbHexadecimalSixThree.IsChecked = false;
            this.rbHexadecimal00SixThree.IsChecked = false;
            this.rbHexadecimalFourteenSeven.IsChecked = false;
            this.rbHexadecimalSixteenSeven.IsChecked = false;
            this.rb4H5D4H5D.IsChecked = false;
            this.rb2H3D4H5D.IsChecked = false;
        }

        private void ClearTiSector()
        {
            rbtnS50.IsChecked = false;
            rbtnUlt.IsChecked = false;
            rbtnNTAG.IsChecked = false;
            rbOutAsc.IsChecked = false;
            rbOutHex.IsChecked = false;
            rbAscBlockLen.IsChecked = false;
            rbAscInputLen.IsChecked = false;
            rbAscOut.IsChecked = false;
            rbHexBlockLen.IsChecked = false;
            rbHexInputLen.IsChecked = false;
        }

        private void ClearTiBankNo()
        {
            this.rbBankNumber.IsChecked = false;
        }

        private void ClearTiUhfTag()
        {
            rbRFU.IsChecked = false;
            rbEPC.IsChecked = false;
            rbTID.IsChecked = false;
            rbUser.IsChecked = false;
            rbUhfASC.IsChecked = false;
            rbUhfHex.IsChecked = false;
        }

        private void ClearTiLfIdTag()
        {
            rbtnDecimalTenFourL.IsChecked = false;
            rbtnDecimalEightThreeL.IsChecked = false;
            rbtnDecimal00EightThreeL.IsChecked = false;
            rbtnDecimalEightFourRemoveL.IsChecked = false;
            rbtnHexadecimalEightFourL.IsChecked = false;
            rbtn4H5DL.IsChecked = false;
            rbtn2H3D4H5DL.IsChecked = false;
            rbtn2H3D4H5DCommaL.IsChecked = false;
            rbtn4H5D4H5DL.IsChecked = false;
            rbtn4H5D4H5DCommaL.IsChecked = false;
            rbtnDecimalEighteenCommaL.IsChecked = false;
            rbtnDecimalThirteenL.IsChecked = false;
            rbtnDecimalEighteenL.IsChecked = false;
        }

        /// <summary>
        /// Besides the radios, empties the FAC length, ID length and separator boxes and hides the
        /// two length grids.
        /// </summary>
        private void ClearTiLfHidTag()
        {
            this.btnNoOutputFAC.IsChecked = false;
            this.btnOutputSpecifiedLengthFAC.IsChecked = false;
            this.btnOutputFAC.IsChecked = false;
            this.tbxFACLength.Text = "";
            this.btnNoOutputID.IsChecked = false;
            this.btnOutputSpecifiedLengthID.IsChecked = false;
            this.btnOutputID.IsChecked = false;
            this.tbxIDLength.Text = "";
            this.btnDecimal.IsChecked = false;
            this.btnHexadecima.IsChecked = false;
            this.tbxSeparator.Text = "";

            gridFACLength.Visibility = Visibility.Hidden;
            gridIDLength.Visibility = Visibility.Hidden;
        }

        private void ClearQRCode()
        {
            rbtnActiveMode.IsChecked = false;
            rbtnPassiveMode.IsChecked = false;
        }

        private void lbResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.lbResult.Text = "";
        }

        /// <summary>
        /// Key filter for number-only boxes: digits from either row, Tab, Backspace and Delete
        /// pass, and setting Handled on any other key stops it before it reaches the box.
        /// </summary>
        private void txtNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                            (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                            e.Key == Key.Tab ||
                            e.Key == Key.Back ||
                            e.Key == Key.Delete)
            {
                ;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hex-digit filter: adds A to F to the digits and lets Tab and Backspace through, but not
        /// Delete.
        /// </summary>
        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                            (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                            (e.Key >= Key.A && e.Key <= Key.F) ||
                            e.Key == Key.Tab ||
                            e.Key == Key.Back)
            {
                ;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pads the PIN to 6 hex digits with trailing zeros and copies three bytes into bytes
        /// 10–12, so "12" becomes "120000", giving 12 00 00. Non-hex text, or an odd length above
        /// 6, makes HexStringToBin return null.
        /// </summary>
        private void txtCpuPin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            Array.Copy(HexStringToBin(txtCpuPin.Text.PadRight(6, '0')), 0, btConfiguration, 10, 3);
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }
        /// <summary>
        /// Handles any card-type radio of the UID tab: resets byte 2 to 0, selects UID content and
        /// sets byte 9 to the card's code, written in decimal: 16, 23, 20 and 27 are 0x10, 0x17,
        /// 0x14 and 0x1B. The CPU branch leaves byte 9 to the PSAM checkbox handlers, which set
        /// 0x15 or 0x16.
        /// </summary>
        private void RbtnCardType_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            RadioButton radioButton = sender as RadioButton;
            btConfiguration[2] = 0;

            if (radioButton.Name.Equals(this.rbtnMifareCard.Name))
            {
                rbtnUID.IsChecked = true;
                btConfiguration[9] = 16;
            }
            else if (radioButton.Name.Equals(this.rbtnContactlessCpu.Name))
            {
                rbtnUID.IsChecked = true;
                rbtnData.IsEnabled = true;
                cbxWithoutPsam.IsEnabled = true;
                cbxWithPsam.IsEnabled = true;
                txtCpuPin.IsEnabled = true;
                this.cbxWithoutPsam.IsChecked = true;
                this.txtCpuPin.Text = "FFFFFF";
            }
            else if (radioButton.Name.Equals(this.rbtnISO15693.Name))
            {
                rbtnUID.IsChecked = true;
                this.txtISO15693Offset.Text = "0";
                this.txtISO15693Offset.IsEnabled = true;
                this.txtISO15693Len.Text = "8";
                this.txtISO15693Len.IsEnabled = true;
                btConfiguration[9] = 23;
            }
            else if (radioButton.Name.Equals(this.rbtnIdentityCard.Name))
            {
                rbtnUID.IsChecked = true;
                btConfiguration[9] = 20;
            }
            else if (radioButton.Name.Equals(this.rbtnSRI512Card.Name))
            {
                rbtnUID.IsChecked = true;
                btConfiguration[9] = 27;
            }

            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            // The format radio is checked after the refresh above, so its handler writes byte 4
            // afterwards.
            this.rbDecimalTenFour.IsChecked = true;
        }

        /// <summary>
        /// Disables and empties the options that belong only to the CPU or ISO15693 card once
        /// another type takes its place; this handler has no isSelect check.
        /// </summary>
        private void RbtnCardType_Unchecked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;

            if (radioButton.Name.Equals(this.rbtnContactlessCpu.Name))
            {
                cbxWithoutPsam.IsEnabled = false;
                cbxWithPsam.IsEnabled = false;
                txtCpuPin.IsEnabled = false;
                rbtnData.IsEnabled = false;
                this.cbxWithoutPsam.IsChecked = false;
                this.cbxWithPsam.IsChecked = false;
                this.txtCpuPin.Text = "";

            }
            else if (radioButton.Name.Equals(this.rbtnISO15693.Name))
            {
                this.txtISO15693Offset.Text = "";
                this.txtISO15693Offset.IsEnabled = false;
                this.txtISO15693Len.Text = "";
                this.txtISO15693Len.IsEnabled = false;
            }
        }
        /// <summary>
        /// Selects the without-PSAM code 0x15 and unticks the other box, so the two checkboxes act
        /// as a pair; CbxWithoutPsam_Unchecked and CbxWithPsam_Unchecked keep one of them ticked.
        /// </summary>
        private void cbWithoutPsam_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.btConfiguration[9] = 0x15;
            this.cbxWithPsam.IsChecked = false;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Counterpart for the with-PSAM code 0x16.
        /// </summary>
        private void cbPsam_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            this.btConfiguration[9] = 0x16;
            this.cbxWithoutPsam.IsChecked = false;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// 0x13 is the bank-number code that ParseSettingData maps back to this radio.
        /// </summary>
        private void rbBankNumber_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.btConfiguration[9] = 0x13;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Enables Delete only while an item is selected and loads the selected record into the
        /// controls, except right after Add. While isSelect is true the control handlers return
        /// early; btConfiguration is not rewritten from the record, only tbSettingData shows it.
        /// </summary>
        private void CbAllSettingData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbAllSettingData.SelectedIndex < 0)
            {
                this.btnDeleteSetting.IsEnabled = false;
            }
            else
            {
                this.btnDeleteSetting.IsEnabled = true;
                // The item just added came from the editor, so it is not parsed back; the flag is
                // consumed here.
                if (isAdd)
                {
                    isAdd = false;
                    return;
                }
                isSelect = true;
                string strSetting = this.cbAllSettingData.SelectedItem.ToString();
                this.tbSettingData.Text = strSetting;
                this.ParseSettingData(HexStringToBin(strSetting));
                isSelect = false;
            }
        }

        /// <summary>
        /// 根据设置数据的类型，显示到对应控件
        /// </summary>
        /// <param name="btSettingData">设置数据</param>
        /// <returns>0表示成功，-1表示设置数据有误</returns>
        private int ParseSettingData(byte[] btSettingData)
        {
            // Rejects a record unless its header bytes are E8 02.
            if (btSettingData[0] != 0xE8 || btSettingData[1] != 0x02)
            {
                MessageBox.Show(Application.Current.FindResource("InvalidConfiguration").ToString());
                return -1;
            }
            // An unknown sub-value sets bError but parsing goes on, so the controls show what
            // could be read before one error message at the end.
            bool bError = false;

            // UID family codes: 0x10 Mifare, 0x14 identity card, 0x15/0x16 CPU without/with PSAM,
            // 0x17 ISO15693, 0x1B SRI512. The 0x14 branch further down is never reached, because
            // this branch takes 0x14 first.
            if (btSettingData[9] == 0x10 || btSettingData[9] == 0x15 || btSettingData[9] == 0x16 || btSettingData[9] == 0x17 || btSettingData[9] == 0x14 || btSettingData[9] == 0x1B)
            {
                this.tiUid.IsSelected = true;
                if (btSettingData[9] == 0x10)
                {
                    this.rbtnMifareCard.IsChecked = true;
                    this.rbtnUID.IsChecked = true;
                }
                else if (btSettingData[9] == 0x15)
                {
                    this.rbtnContactlessCpu.IsChecked = true;
                    this.cbxWithoutPsam.IsChecked = true;
                    // Bytes 10–12 hold the CPU PIN, shown as six hex digits.
                    this.txtCpuPin.Text = BinToHexString(btSettingData, 10, 3);
                    // Byte 2 selects the content: 0 for UID, 1 for data; any other value is an
                    // error.
                    if (btSettingData[2] == 0x00)
                    {
                        this.rbtnUID.IsChecked = true;
                    }
                    else if (btSettingData[2] == 0x01)
                    {
                        this.rbtnData.IsChecked = true;
                    }
                    else
                    {
                        bError = true;
                    }
                }
                else if (btSettingData[9] == 0x16)
                {
                    this.rbtnContactlessCpu.IsChecked = true;
                    this.cbxWithPsam.IsChecked = true;
                    this.txtCpuPin.Text = BinToHexString(btSettingData, 10, 3);
                    if (btSettingData[2] == 0x00)
                    {
                        this.rbtnUID.IsChecked = true;
                    }
                    else if (btSettingData[2] == 0x01)
                    {
                        this.rbtnData.IsChecked = true;
                    }
                    else
                    {
                        bError = true;
                    }
                }
                else if (btSettingData[9] == 0x17)
                {
                    this.rbtnISO15693.IsChecked = true;
                    this.rbtnUID.IsChecked = true;
                    // Byte 2 packs the ISO15693 start address in its low three bits and the length
                    // in its high four, so 0x52 shows start 2 and length 5;
                    // TxtISO15693Offset_TextChanged and TxtISO15693Len_TextChanged write the same
                    // layout.
                    this.txtISO15693Offset.Text = (btSettingData[2] & 0x07).ToString();
                    this.txtISO15693Len.Text = (btSettingData[2] >> 4).ToString();
                }
                else if (btSettingData[9] == 0x14)
                {
                    this.rbtnIdentityCard.IsChecked = true;
                    this.rbtnUID.IsChecked = true;
                }
                else if (btSettingData[9] == 0x1B)
                {
                    this.rbtnSRI512Card.IsChecked = true;
                    this.rbtnUID.IsChecked = true;
                }
                byte typeInt = btSettingData[4];
                // Codes from 0x20 up carry the reversed-output bit; removing it leaves the base
                // format, so 0x31 shows reversed with format 0x11.
                if (typeInt >= 0x20)
                {
                    rbFanMa.IsChecked = true;
                    typeInt -= 0x20;
                }
                else
                {
                    this.rbNormalCode.IsChecked = true;
                }
                switch (typeInt)
                {
                    case 0x00:
                        this.rbDecimalTenFour.IsChecked = true;
                        break;
                    case 0x01:
                        this.rbDecimalEightThree.IsChecked = true;
                        break;
                    case 0x02:
                        this.rbDecimal00EightThree.IsChecked = true;
                        break;
                    case 0x03:
                        this.rbDecimalEightFourRemove.IsChecked = true;
                        break;
                    case 0x04:
                        this.rbDecimalSeventeen.IsChecked = true;
                        break;
                    case 0x06:
                        this.rb4H5D4H5D.IsChecked = true;
                        break;
                    case 0x07:
                        this.rb2H3D4H5D.IsChecked = true;
                        break;
                    case 0x10:
                        this.rbHexadecimalEightFour.IsChecked = true;
                        break;
                    case 0x11:
                        this.rbHexadecimalSixThree.IsChecked = true;
                        break;
                    case 0x12:
                        this.rbHexadecimal00SixThree.IsChecked = true;
                        break;
                    case 0x13:
                        this.rbHexadecimalFourteenSeven.IsChecked = true;
                        break;
                    case 0x14:
                        this.rbHexadecimalSixteenSeven.IsChecked = true;
                        break;
                    // Codes without a case, such as 0x05 or 0x15, are errors.
                    default:
                        bError = true;
                        break;
                }
            }
            else if (btSettingData[9] == 0x11)
            {
                // Sector records: byte 2 is the sector, byte 3 the block and bytes 10–15 the key.
                this.tiSector.IsSelected = true;
                txtSector.Text = btSettingData[2].ToString();
                this.rbtnS50.IsChecked = true;
                txtBlock.Text = btSettingData[3].ToString();
                this.rbOutAsc.IsChecked = true;
                // The top two bits of byte 8 choose the output-length mode and the low six bits
                // carry an input length, so 0x4A is mode 1 with length 10. Modes 0 and 3 are both
                // block length and differ only in cbOutOffset's index, matching the 0x00 and 0xC0
                // written by CbOutOffset_SelectionChanged.
                int outControl = btSettingData[8] >> 6;
                if (outControl == 0)
                {
                    this.rbAscBlockLen.IsChecked = true;
                    this.gridOutOffset.Visibility = Visibility.Visible;
                    this.cbOutOffset.SelectedIndex = 0;
                }
                else if (outControl == 0x01)
                {
                    this.rbAscInputLen.IsChecked = true;
                    this.txtAscLen.Text = (btSettingData[8] & 0x3F).ToString();
                    this.gridOutOffset.Visibility = Visibility.Hidden;
                }
                else if (outControl == 0x02)
                {
                    this.rbAscOut.IsChecked = true;
                    this.gridOutOffset.Visibility = Visibility.Hidden;
                }
                else if (outControl == 0x03)
                {
                    this.rbAscBlockLen.IsChecked = true;
                    this.gridOutOffset.Visibility = Visibility.Visible;
                    this.cbOutOffset.SelectedIndex = 1;
                }
                else
                {
                    bError = true;
                }
                txtPassword.Text = BinToHexString(btSettingData, 10, 6);
            }
            else if (btSettingData[9] == 0x12)
            {
                this.tiSector.IsSelected = true;
                txtSector.Text = btSettingData[2].ToString();
                this.rbtnS50.IsChecked = true;
                txtBlock.Text = btSettingData[3].ToString();
                this.rbOutHex.IsChecked = true;
                // Hex output knows only modes 0 and 1; modes 2 and 3 are errors here.
                int outControl = btSettingData[8] >> 6;
                if (outControl == 0x00)
                {
                    this.rbHexBlockLen.IsChecked = true;
                }
                else if (outControl == 0x01)
                {
                    this.rbHexInputLen.IsChecked = true;
                    txtHexLen.Text = (btSettingData[8] & 0x3F).ToString();
                }
                else
                {
                    bError = true;
                }
                txtPassword.Text = BinToHexString(btSettingData, 10, 6);
            }
            else if (btSettingData[9] == 0x13)
            {
                this.tiBankNo.IsSelected = true;
                this.rbBankNumber.IsChecked = true;
            }
            else if (btSettingData[9] == 0x14)
            {
                this.tiBankNo.IsSelected = true;
            }
            else if (btSettingData[9] == 0x18)
            {
                this.tiUhfTag.IsSelected = true;
                // Byte 2 is the UHF memory bank, 0–3 in the same order as RbUHF_Checked; byte 3 is
                // the offset and byte 8 the length.
                if (btSettingData[2] == 0x00)
                {
                    this.rbRFU.IsChecked = true;
                }
                else if (btSettingData[2] == 0x01)
                {
                    this.rbEPC.IsChecked = true;
                }
                else if (btSettingData[2] == 0x02)
                {
                    this.rbTID.IsChecked = true;
                }
                else if (btSettingData[2] == 0x03)
                {
                    this.rbUser.IsChecked = true;
                }
                else
                {
                    bError = true;
                }
                this.txtUhfOffset.Text = btSettingData[3].ToString();
                this.txtUhfLen.Text = btSettingData[8].ToString();
                // [4] is 0x00 hex or 0x01 ASCII, with 0x20 added when reversed.
                if (btSettingData[4] == 0x00 || btSettingData[4] == 0x01)
                {
                    this.rbNormalCode.IsChecked = true;
                }
                else if (btSettingData[4] == 0x20 || btSettingData[4] == 0x21)
                {
                    this.rbFanMa.IsChecked = true;
                }
                else
                {
                    bError = true;
                }
                // Bit 0 of byte 4 selects ASCII over hex, independently of the reversed bit.
                if ((btSettingData[4] & 0x01) == 0x01)
                {
                    this.rbUhfASC.IsChecked = true;
                }
                else
                {
                    this.rbUhfHex.IsChecked = true;
                }
                // The access password is the four bytes [10..13], 8 hex digits.
                txtUhfAccPwd.Text = BinToHexString(btSettingData, 10, 4);
            }
            else if (btSettingData[9] == 0x19)
            {
                this.tiLfIdTag.IsSelected = true;
                byte typeInt = btSettingData[4];
                // Reversed LF ID codes are those with bit 0x20 set: 0x20–0x3F and 0x60 up, while
                // 0x40–0x5F are plain codes of the second format group. So 0x61 shows reversed
                // 0x41, and 0x41 shows plain 0x41.
                if ((typeInt >= 0x20 && typeInt < 0x40) || typeInt >= 0x60)
                {
                    this.rbFanMa.IsChecked = true;
                    typeInt -= 0x20;
                }
                else
                {
                    this.rbNormalCode.IsChecked = true;
                }

                switch (typeInt)
                {
                    case 0x00:
                        rbtnDecimalTenFourL.IsChecked = true;
                        break;
                    case 0x01:
                        this.rbtnDecimalEightThreeL.IsChecked = true;
                        break;
                    case 0x02:
                        this.rbtnDecimal00EightThreeL.IsChecked = true;
                        break;
                    case 0x03:
                        this.rbtnDecimalEightFourRemoveL.IsChecked = true;
                        break;
                    case 0x10:
                        this.rbtnHexadecimalEightFourL.IsChecked = true;
                        break;
                    case 0x40:
                        this.rbtn4H5DL.IsChecked = true;
                        break;
                    case 0x41:
                        this.rbtn2H3D4H5DL.IsChecked = true;
                        break;
                    case 0x42:
                        this.rbtn2H3D4H5DCommaL.IsChecked = true;
                        break;
                    case 0x43:
                        this.rbtn4H5D4H5DL.IsChecked = true;
                        break;
                    case 0x44:
                        this.rbtn4H5D4H5DCommaL.IsChecked = true;
                        break;
                    case 0x45:
                        this.rbtnDecimalEighteenL.IsChecked = true;
                        break;
                    case 0x46:
                        this.rbtnDecimalEighteenCommaL.IsChecked = true;
                        break;
                    case 0x47:
                        this.rbtnDecimalThirteenL.IsChecked = true;
                        break;
                    default:
                        bError = true;
                        break;
                }
            }
            else if (btSettingData[9] == 0x1A)
            {
                // For HID records bytes 2 and 3 set FAC and ID output the same way: 0 none, 0xFF
                // all, any other value a digit count, so 8 shows a specified length of 8.
                this.tiLfHidTag.IsSelected = true;

                // 输出设备号
                if (btSettingData[2] == 0x00)
                {
                    this.btnNoOutputFAC.IsChecked = true;
                }
                else if (btSettingData[2] == 0xFF)
                {
                    this.btnOutputFAC.IsChecked = true;
                }
                else
                {
                    this.btnOutputSpecifiedLengthFAC.IsChecked = true;
                    this.gridFACLength.Visibility = Visibility.Visible;
                    this.tbxFACLength.Text = btSettingData[2].ToString();
                }

                // 输出ID
                if (btSettingData[3] == 0x00)
                {
                    this.btnNoOutputID.IsChecked = true;
                }
                else if (btSettingData[3] == 0xFF)
                {
                    this.btnOutputID.IsChecked = true;
                }
                else
                {
                    this.btnOutputSpecifiedLengthID.IsChecked = true;
                    this.gridIDLength.Visibility = Visibility.Visible;
                    this.tbxIDLength.Text = btSettingData[3].ToString();
                }

                // 输出格式
                if (btSettingData[4] == 0x00)
                {
                    // Byte 4 holds 0x00 for decimal or 0x10 for hex, plus 0x20 for reversed
                    // output, giving four valid values.
                    this.btnDecimal.IsChecked = true;
                    this.rbNormalCode.IsChecked = true;
                }
                else if (btSettingData[4] == 0x10)
                {
                    this.btnHexadecima.IsChecked = true;
                    this.rbNormalCode.IsChecked = true;
                }
                else if (btSettingData[4] == 0x20)
                {
                    this.btnDecimal.IsChecked = true;
                    this.rbFanMa.IsChecked = true;
                }
                else if (btSettingData[4] == 0x30)
                {
                    this.btnHexadecima.IsChecked = true;
                    this.rbFanMa.IsChecked = true;
                }
                else
                {
                    bError = true;
                }
                // The separator is one ASCII byte, shown as the prefix and suffix are.
                this.tbxSeparator.Text = Encoding.ASCII.GetString(btSettingData, 8, 1);
            }
            else if (btSettingData[9] == 0x40)
            {
                // The QR mode is not stored in the record; it is read from the device here, so
                // parsing a QR record makes a device call with the current icdev.
                this.tiQR.IsSelected = true;
                if (dv_read_config(icdev, 0x00, setQRData) == 0)
                {
                    if (setQRData[0] == 0x00)
                    {
                        this.rbtnActiveMode.IsChecked = true;
                    }
                    else if (setQRData[0] == 0x01)
                    {
                        this.rbtnPassiveMode.IsChecked = true;
                    }
                }
            }
            else if (btSettingData[9] == 0x21 || btSettingData[9] == 0x31)
            {
                this.tiSector.IsSelected = true;
                if (btSettingData[9] == 0x21)
                {
                    this.rbtnUlt.IsChecked = true;
                }
                else if (btSettingData[9] == 0x31)
                {
                    this.rbtnNTAG.IsChecked = true;
                }
                this.rbOutAsc.IsChecked = true;

                // Ultralight and NTAG records use bit 7 of byte 2 as the start-page flag and bits
                // 0–6 as the page, so 0x85 ticks the box with page 5; CbxStartAddr_Checked writes
                // 0x80 | page.
                if ((btSettingData[2] >> 7) == 1)
                {
                    this.cbxStartAddr.IsChecked = true;
                    this.txtStartAddr.Text = (btSettingData[2] & 0x7F).ToString();
                    this.rbAscBlockLen.IsEnabled = false;
                }
                else
                {
                    this.cbxStartAddr.IsChecked = false;
                    this.txtStartAddr.Text = "0";
                }

                int outControl = btSettingData[8] >> 6;
                if (outControl == 0x00)
                {
                    // With a start page, block-length output has no radio to check, since that
                    // option is disabled.
                    if (this.cbxStartAddr.IsChecked == false)
                    {
                        this.rbAscBlockLen.IsChecked = true;
                        this.cbOutOffset.SelectedIndex = 0;
                    }
                }
                else if (outControl == 0x03)
                {
                    if (this.cbxStartAddr.IsChecked == false)
                    {
                        this.rbAscBlockLen.IsChecked = true;
                        this.cbOutOffset.SelectedIndex = 1;
                    }
                }
                else if (outControl == 0x01)
                {
                    this.rbAscInputLen.IsChecked = true;
                    this.txtAscLen.Text = (btSettingData[8] & 0x3F).ToString();
                }
                else if (outControl == 0x02)
                {
                    this.rbAscOut.IsChecked = true;
                }
            }
            else if (btSettingData[9] == 0x22 || btSettingData[9] == 0x32)
            {
                this.tiSector.IsSelected = true;
                if (btSettingData[9] == 0x22)
                {
                    this.rbtnUlt.IsChecked = true;
                }
                else if (btSettingData[9] == 0x32)
                {
                    this.rbtnNTAG.IsChecked = true;
                }
                this.rbOutHex.IsChecked = true;

                if ((btSettingData[2] >> 7) == 1)
                {
                    this.cbxStartAddr.IsChecked = true;
                    this.txtStartAddr.Text = (btSettingData[2] & 0x7F).ToString();
                    this.rbAscBlockLen.IsEnabled = false;
                }
                else
                {
                    this.cbxStartAddr.IsChecked = false;
                    this.txtStartAddr.Text = "0";
                }

                int outControl = btSettingData[8] >> 6;
                if (outControl == 0x00)
                {
                    if (this.cbxStartAddr.IsChecked == false)
                    {
                        this.rbHexBlockLen.IsChecked = true;
                    }
                }
                else if (outControl == 0x01)
                {
                    this.rbHexInputLen.IsChecked = true;
                    this.txtHexLen.Text = (btSettingData[8] & 0x3F).ToString();
                }
            }
            else
            {
                bError = true;
            }

            // Bytes 5 and 6 are decoded as one ASCII character each; a 0 byte becomes a
            // one-character NUL string rather than an empty box.
            this.txtBefore.Text = Encoding.ASCII.GetString(btSettingData, 5, 1);
            this.txtAfter.Text = Encoding.ASCII.GetString(btSettingData, 6, 1);
            // Byte 7 must be one of the five suffix codes that cbSuffix_SelectionChanged writes.
            switch (btSettingData[7])
            {
                case 0x2C:
                    this.cbSuffix.SelectedIndex = 0;
                    break;
                case 0x28:
                    this.cbSuffix.SelectedIndex = 1;
                    break;
                case 0x2B:
                    this.cbSuffix.SelectedIndex = 2;
                    break;
                case 0x4D:
                    this.cbSuffix.SelectedIndex = 3;
                    break;
                case 0xF4:
                    this.cbSuffix.SelectedIndex = 4;
                    break;
                default:
                    bError = true;
                    break;
            }

            // Any unrecognised field gives one message and -1; CbAllSettingData_SelectionChanged
            // does not use the return value.
            if (bError)
            {
                MessageBox.Show(Application.Current.FindResource("WrongConfigurationData").ToString());
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Sets byte 4 for hex UHF output from scratch: 0x00, or 0x20 when reversed output is on.
        /// </summary>
        private void RbUhfHex_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.rbNormalCode.IsChecked == true)
            {
                btConfiguration[4] = 0x00;
            }
            else
            {
                btConfiguration[4] = 0x20;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// ASCII UHF output: 0x01, or 0x21 when reversed, matching ParseSettingData's check of bit
        /// 0.
        /// </summary>
        private void RbUhfASC_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.rbNormalCode.IsChecked == true)
            {
                btConfiguration[4] = 0x01;
            }
            else
            {
                btConfiguration[4] = 0x21;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Byte 2 = 0 selects UID content; for a CPU card byte 9 is set again from whichever PSAM
        /// box is ticked.
        /// </summary>
        private void RbtnUID_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (rbtnContactlessCpu.IsChecked == true)
            {
                if (cbxWithoutPsam.IsChecked == true)
                {
                    btConfiguration[9] = 0x15;
                }
                else if (cbxWithPsam.IsChecked == true)
                {
                    btConfiguration[9] = 0x16;
                }
            }
            btConfiguration[2] = 0x00;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Same as RbtnUID_Checked, with byte 2 = 1 for data content.
        /// </summary>
        private void RbtnData_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (rbtnContactlessCpu.IsChecked == true)
            {
                if (cbxWithoutPsam.IsChecked == true)
                {
                    btConfiguration[9] = 0x15;
                }
                else if (cbxWithPsam.IsChecked == true)
                {
                    btConfiguration[9] = 0x16;
                }
            }
            btConfiguration[2] = 0x01;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Switches between passive (ap 0) and active mode with a dv_convert write (rw 1) whose
        /// last argument is the target: 1 from passive, 0 from active. After success ap is set to
        /// the new mode, the button offers the opposite switch, and the settings controls are
        /// enabled only in active mode.
        /// </summary>
        private void BtnReaderMode_Click(object sender, RoutedEventArgs e)
        {
            if (ap == 0)
            {
                if (dv_convert(icdev, 1, out ap, 1) == 0)
                {
                    ap = 1;
                    btnReaderMode.Content = Application.Current.FindResource("ConvertToPassiveMode").ToString();
                    btnReaderMode.Foreground = Brushes.Red;
                    CtrlSetEnable(true);
                    tbResult.Text = Application.Current.FindResource("SwitchedActiveMode").ToString();
                    dv_beep(icdev, 0x1E);
                }
                else
                {
                    MessageBox.Show(Application.Current.FindResource("FailedSwitchMode").ToString());
                }
            }
            else
            {
                if (dv_convert(icdev, 1, out ap, 0) == 0)
                {
                    ap = 0;
                    btnReaderMode.Content = Application.Current.FindResource("ConvertToActiveMode").ToString();
                    btnReaderMode.Foreground = Brushes.Blue;
                    CtrlSetEnable(false);
                    tbResult.Text = Application.Current.FindResource("SwitchedPassiveMode").ToString();
                    dv_beep(icdev, 0x1E);
                }
                else
                {
                    MessageBox.Show(Application.Current.FindResource("FailedSwitchMode").ToString());
                }
            }
        }

        /// <summary>
        /// 根据读卡器模式设置控件禁用或启用状态
        /// </summary>
        /// <param name="b">true：启用，false：禁用</param>
        private void CtrlSetEnable(bool b)
        {
            this.tcSet.IsEnabled = b;
            this.btnAddSetting.IsEnabled = b;
            this.rbNormalCode.IsEnabled = b;
            this.rbFanMa.IsEnabled = b;
            this.txtBefore.IsEnabled = b;
            this.txtAfter.IsEnabled = b;
            this.cbSuffix.IsEnabled = b;
            this.cbAllSettingData.IsEnabled = b;
        }

        /// <summary>
        /// Shrinks the pressed button by 10 × 2 pixels and one font-size unit as a press effect;
        /// Btn_PreviewMouseLeftButtonUp restores the same fixed sizes.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Button).Width = 140;
            (sender as Button).Height = 26;
            (sender as Button).FontSize = 11;
        }

        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as Button).Width = 150;
            (sender as Button).Height = 28;
            (sender as Button).FontSize = 12;
        }

        /// <summary>
        /// While a CPU card is selected, unticking this box with the other also unticked ticks the
        /// other, so one of the codes 0x15 and 0x16 stays chosen.
        /// </summary>
        private void CbxWithoutPsam_Unchecked(object sender, RoutedEventArgs e)
        {
            if (rbtnContactlessCpu.IsChecked == true && cbxWithPsam.IsChecked == false)
            {
                cbxWithPsam.IsChecked = true;
            }
        }

        /// <summary>
        /// Counterpart of CbxWithoutPsam_Unchecked for the with-PSAM box.
        /// </summary>
        private void CbxWithPsam_Unchecked(object sender, RoutedEventArgs e)
        {
            if (rbtnContactlessCpu.IsChecked == true && cbxWithoutPsam.IsChecked == false)
            {
                cbxWithoutPsam.IsChecked = true;
            }
        }

        /// <summary>
        /// Byte 2 holds the sector as a number and an empty box stores 0; byte.Parse throws for
        /// text that is not a whole number from 0 to 255.
        /// </summary>
        private void txtSector_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (txtSector.Text.Length > 0)
            {
                btConfiguration[2] = byte.Parse(txtSector.Text);
            }
            else
            {
                btConfiguration[2] = 0x00;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Byte 3 holds the block, parsed in the same way as the sector.
        /// </summary>
        private void txtBlock_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (txtBlock.Text.Length > 0)
            {
                btConfiguration[3] = byte.Parse(txtBlock.Text);
            }
            else
            {
                btConfiguration[3] = 0x00;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Right-pads the key to 12 hex digits with zeros and copies 6 bytes into bytes 10–15, so
        /// "FFFF" becomes FF FF 00 00 00 00; btnWriteSetting_Click refuses a sector record whose
        /// box is not exactly 12 characters.
        /// </summary>
        private void txtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            Array.Copy(HexStringToBin(txtPassword.Text.PadRight(12, '0')), 0, btConfiguration, 10, 6);
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Enables only the ASCII output-length options, keeping block length off while a start
        /// page is ticked. Outside parsing it also sets byte 9 to the ASCII code of the chosen card
        /// (0x11, 0x21 or 0x31) and selects the plain ASCII mode; the enabling runs during parsing
        /// too.
        /// </summary>
        private void rbOutAsc_Checked(object sender, RoutedEventArgs e)
        {
            if (cbxStartAddr.IsChecked == true)
            {
                rbAscBlockLen.IsEnabled = false;
            }
            else
            {
                rbAscBlockLen.IsEnabled = true;
            }
            rbAscInputLen.IsEnabled = true;
            rbAscOut.IsEnabled = true;
            rbHexBlockLen.IsEnabled = false;
            rbHexInputLen.IsEnabled = false;

            if (!isSelect)
            {
                if (rbtnS50.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x11;     // S50，Asc输出
                }
                else if (rbtnUlt.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x21;     // Ultralight，Asc输出
                }
                else if (rbtnNTAG.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x31;     //NTAG, ASC输出
                }
                // Checking rbAscOut lets RbAscOut_Checked set byte 8 to 0x80 and refresh the hex.
                this.rbAscOut.IsChecked = true;
            }
        }

        /// <summary>
        /// Hex counterpart of rbOutAsc_Checked: codes 0x12, 0x22 and 0x32, with input-length mode
        /// selected by default.
        /// </summary>
        private void rbOutHex_Checked(object sender, RoutedEventArgs e)
        {
            rbAscBlockLen.IsEnabled = false;
            rbAscInputLen.IsEnabled = false;
            rbAscOut.IsEnabled = false;

            if (cbxStartAddr.IsChecked == true)
            {
                rbHexBlockLen.IsEnabled = false;
            }
            else
            {
                rbHexBlockLen.IsEnabled = true;
            }
            rbHexInputLen.IsEnabled = true;

            if (!isSelect)
            {
                if (rbtnS50.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x12;     // S50，Hex输出
                }
                else if (rbtnUlt.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x22;     // UltraLight，Hex输出
                }
                else if (rbtnNTAG.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x32;     //NTAG, Hex输出
                }
                this.rbHexInputLen.IsChecked = true;
            }
        }

        /// <summary>
        /// Shows the offset choice for block-length output; outside parsing it starts at index 0,
        /// which CbOutOffset_SelectionChanged turns into byte 8 = 0x00.
        /// </summary>
        private void RbAscBlockLen_Checked(object sender, RoutedEventArgs e)
        {
            this.gridOutOffset.Visibility = Visibility.Visible;
            if (!isSelect)
            {
                this.cbOutOffset.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The index -1 set here is ignored by CbOutOffset_SelectionChanged, so byte 8 is left to
        /// whichever mode is checked next.
        /// </summary>
        private void RbAscBlockLen_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridOutOffset.Visibility = Visibility.Hidden;
            this.cbOutOffset.SelectedIndex = -1;
        }

        /// <summary>
        /// Writes the mode bits of byte 8: index 0 gives 0x00 (mode 0) and index 1 gives 0xC0 (mode
        /// 3), as ParseSettingData reads them back.
        /// </summary>
        private void CbOutOffset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            int selectIndex = this.cbOutOffset.SelectedIndex;
            if (selectIndex < 0)
            {
                return;
            }
            if (selectIndex == 0)
            {
                btConfiguration[8] = 0x00;
            }
            else
            {
                btConfiguration[8] = 0xC0;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Shows the length box; outside parsing it starts at 0, focused with the caret at the end.
        /// </summary>
        private void RbAscInputLen_Checked(object sender, RoutedEventArgs e)
        {
            this.gridAscLen.Visibility = Visibility.Visible;
            if (!isSelect)
            {
                this.txtAscLen.Text = "0";
                txtAscLen.Focus();
                txtAscLen.SelectionStart = txtAscLen.Text.Length;
            }
        }

        private void rbAscInputLen_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridAscLen.Visibility = Visibility.Hidden;
            this.txtAscLen.Text = "";
        }

        /// <summary>
        /// Mode 1 in the top bits plus the length in the low six: 10 gives 10 | 0x40 = 0x4A, and an
        /// empty box gives 0x40. Lengths above 63 don't fit the six bits and are refused; text
        /// above 255 or not a number makes byte.Parse throw.
        /// </summary>
        private void txtAscLen_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (this.txtAscLen.Text.Length > 0)
            {
                byte len = byte.Parse(txtAscLen.Text);
                if (len > 0x3F)
                {
                    MessageBox.Show(Application.Current.FindResource("LengthCannotGreater63").ToString());
                    this.txtAscLen.Text = "";
                    return;
                }
                else
                {
                    btConfiguration[8] = (byte)(len | 0x40);
                }
            }
            else
            {
                btConfiguration[8] = 0x40;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// 0x80 is mode 2 with no length.
        /// </summary>
        private void RbAscOut_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            btConfiguration[8] = 0x80;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// 0x00 is mode 0, block length, for hex output.
        /// </summary>
        private void RbHexBlockLen_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            btConfiguration[8] = 0x00;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        private void RbHexInputLen_Checked(object sender, RoutedEventArgs e)
        {
            this.gridHexLen.Visibility = Visibility.Visible;
            if (!isSelect)
            {
                this.txtHexLen.Text = "0";
                txtHexLen.Focus();
                txtHexLen.SelectionStart = txtHexLen.Text.Length;
            }
        }

        private void rbHexInputLen_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridHexLen.Visibility = Visibility.Hidden;
            this.txtHexLen.Text = "";
        }

        /// <summary>
        /// Same encoding as txtAscLen_TextChanged, for the hex length box.
        /// </summary>
        private void txtHexLen_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (this.txtHexLen.Text.Length > 0)
            {
                byte len = byte.Parse(txtHexLen.Text);
                if (len > 0x3F)
                {
                    MessageBox.Show(Application.Current.FindResource("LengthCannotGreater63").ToString());
                    this.txtHexLen.Text = "";
                    return;
                }
                else
                {
                    btConfiguration[8] = (byte)(len | 0x40);
                }
            }
            else
            {
                btConfiguration[8] = 0x40;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Shows the sector and key fields and hides the start page. Outside parsing it picks byte
        /// 9 from the output radio and returns without refreshing when neither is checked, as after
        /// TabItem_Selected cleared them.
        /// </summary>
        private void RbtnS50_Checked(object sender, RoutedEventArgs e)
        {
            this.gridSector.Visibility = Visibility.Visible;
            this.gridPwd.Visibility = Visibility.Visible;
            this.gridStartAddr.Visibility = Visibility.Hidden;

            // S50 puts the sector number back into [2], replacing any start-page bits Ultralight
            // or NTAG left there. An empty sector box gives 0, as in txtSector_TextChanged.
            btConfiguration[2] = txtSector.Text.Length > 0 ? byte.Parse(txtSector.Text) : (byte)0x00;

            if (!isSelect)
            {
                if (this.rbOutAsc.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x11;     // S50，Asc输出
                }
                else if (this.rbOutHex.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x12;     // S50，Hex输出
                }
                else
                {
                    return;
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
           
        }

        /// <summary>
        /// Ultralight uses no sector or key but may use a start page; byte 2 starts at 0 even with
        /// the start-page box ticked, until that box or the page text changes.
        /// </summary>
        private void RbtnUlt_Checked(object sender, RoutedEventArgs e)
        {
            this.gridSector.Visibility = Visibility.Hidden;
            this.gridPwd.Visibility = Visibility.Hidden;
            this.gridStartAddr.Visibility = Visibility.Visible;

            btConfiguration[2] = 0x00;

            if (!isSelect)
            {
                if (this.rbOutAsc.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x21;     // Ultralight，Asc输出
                }
                else if (this.rbOutHex.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x22;     // UltraLight，Hex输出
                }
                else
                {
                    return;
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
            
        }

        /// <summary>
        /// NTAG counterpart of RbtnUlt_Checked, with codes 0x31 and 0x32.
        /// </summary>
        private void RbtnNTAG_Checked(object sender, RoutedEventArgs e)
        {
            this.gridSector.Visibility = Visibility.Hidden;
            this.gridPwd.Visibility = Visibility.Hidden;
            this.gridStartAddr.Visibility = Visibility.Visible;

            btConfiguration[2] = 0x00;

            if (!isSelect)
            {
                if (this.rbOutAsc.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x31;     // NTAG，Asc输出
                }
                else if (this.rbOutHex.IsChecked == true)
                {
                    this.btConfiguration[9] = 0x32;     // NTAG，Hex输出
                }
                else
                {
                    return;
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
        }

        /// <summary>
        /// Press effect for the wider mode button, undone by
        /// BtnReaderMode_PreviewMouseLeftButtonUp.
        /// </summary>
        private void BtnReaderMode_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnReaderMode.Width = 150;
            btnReaderMode.Height = 26;
            btnReaderMode.FontSize = 11;
        }

        private void BtnReaderMode_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btnReaderMode.Width = 160;
            btnReaderMode.Height = 28;
            btnReaderMode.FontSize = 12;
        }

        /// <summary>
        /// Parses the box as a byte, so text outside 0–255 or not a number throws and its message
        /// is shown; values above 200 are refused. After dv_set_beep succeeds the reader beeps with
        /// the same value.
        /// </summary>
        private void BtnSetTimeout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                byte value = byte.Parse(this.tbxTimeout.Text);
                if (value < 0 || value > 200)
                {
                    MessageBox.Show("Out of range.");
                    return;
                }
                Int16 result = dv_set_beep(icdev, value);
                if (result == 0)
                {
                    dv_beep(icdev, value); // 蜂鸣
                    MessageBox.Show(Application.Current.FindResource("SetBeepTimeSuccess").ToString());
                }
                else
                {
                    MessageBox.Show(GetErrMsg(language, result));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// For HID records byte 8 is the separator as one ASCII byte, or 0 when the box is empty.
        /// </summary>
        private void TbxSeparator_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.tbxSeparator.Text))
            {
                btConfiguration[8] = 0x00;
            }
            else
            {
                btConfiguration[8] = Encoding.ASCII.GetBytes(this.tbxSeparator.Text)[0];
            }

            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Byte 2 for HID: 0 for no FAC, 0xFF for all of it. The specified-length choice shows its
        /// grid and fills the box with 6, leaving the byte to TbxFACLength_TextChanged.
        /// </summary>
        private void BtnFAC_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.btnNoOutputFAC.IsChecked == true)
            {
                this.btConfiguration[2] = 0x00;
            }
            else if (this.btnOutputSpecifiedLengthFAC.IsChecked == true)
            {
                this.gridFACLength.Visibility = Visibility.Visible;
                this.tbxFACLength.Text = "6";
                return;
            }
            else if (this.btnOutputFAC.IsChecked == true)
            {
                this.btConfiguration[2] = 0xFF;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        private void BtnOutputSpecifiedLengthFAC_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridFACLength.Visibility = Visibility.Hidden;
            this.tbxFACLength.Text = "";
        }

        /// <summary>
        /// Accepts 1 to 32 into byte 2; 0 or 33–255 are refused and the box is emptied, while empty
        /// text leaves byte 2 unchanged.
        /// </summary>
        private void TbxFACLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.tbxFACLength.Text != "")
            {
                byte len = byte.Parse(this.tbxFACLength.Text);
                if (len <= 0 || len > 32)
                {
                    MessageBox.Show(Application.Current.FindResource("DataOutRange").ToString());
                    this.tbxFACLength.Text = "";
                    return;
                }
                this.btConfiguration[2] = len;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Same scheme as BtnFAC_Checked for the ID, in byte 3.
        /// </summary>
        private void BtnID_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.btnNoOutputID.IsChecked == true)
            {
                this.btConfiguration[3] = 0x00;
            }
            else if (this.btnOutputSpecifiedLengthID.IsChecked == true)
            {
                this.gridIDLength.Visibility = Visibility.Visible;
                this.tbxIDLength.Text = "6";
                return;
            }
            else if (this.btnOutputID.IsChecked == true)
            {
                this.btConfiguration[3] = 0xFF;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        private void BtnOutputSpecifiedLengthID_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridIDLength.Visibility = Visibility.Hidden;
            this.tbxIDLength.Text = "";
        }

        /// <summary>
        /// Same 1–32 rule as TbxFACLength_TextChanged, for the ID length in byte 3.
        /// </summary>
        private void TbxIDLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (this.tbxIDLength.Text != "")
            {
                byte len = byte.Parse(this.tbxIDLength.Text);
                if (len <= 0 || len > 32)
                {
                    MessageBox.Show(Application.Current.FindResource("DataOutRange").ToString());
                    this.tbxIDLength.Text = "";
                    return;
                }
                this.btConfiguration[3] = len;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Decimal HID output: byte 4 = 0x00, or 0x20 when reversed.
        /// </summary>
        private void BtnDecimal_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.btConfiguration[4] = 0x00;
            if (this.rbFanMa.IsChecked == true)
            {
                this.btConfiguration[4] += 0x20;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Hex HID output: byte 4 = 0x10, or 0x30 when reversed.
        /// </summary>
        private void BtnHexadecima_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.btConfiguration[4] = 0x10;
            if (this.rbFanMa.IsChecked == true)
            {
                this.btConfiguration[4] += 0x20;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Puts a start address of 0–7 into the low three bits of byte 2, keeping bits 3–7, so byte
        /// 2 = 0x50 with start 2 gives 0x52. Empty text changes nothing.
        /// </summary>
        private void TxtISO15693Offset_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.txtISO15693Offset.Text))
            {
                return;
            }
            byte offset = byte.Parse(this.txtISO15693Offset.Text);
            if (offset > 7)
            {
                MessageBox.Show("The starting address cannot be greater than 7.");
                this.txtISO15693Offset.Text = "0";
                this.txtISO15693Offset.SelectAll();
                return;
            }
            this.btConfiguration[2] = (byte)((this.btConfiguration[2] & 0xF8) + offset);
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Puts the length into the high four bits of byte 2, keeping the low three, and start +
        /// length may not exceed 8. With start 3, a length of 6 is refused (9 &gt; 8) and a length
        /// of 5 gives (old &amp; 0x07) + 0x50.
        /// </summary>
        private void TxtISO15693Len_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            if (string.IsNullOrEmpty(this.txtISO15693Len.Text))
            {
                return;
            }
            byte offset = 0;
            if (!string.IsNullOrEmpty(this.txtISO15693Offset.Text))
            {
                offset = byte.Parse(this.txtISO15693Offset.Text);
            }
            byte len = byte.Parse(this.txtISO15693Len.Text);
            if (offset + len > 8)
            {
                MessageBox.Show("The sum of starting address and data length cannot be greater than 8.");
                this.txtISO15693Len.Text = "0";
                this.txtISO15693Len.SelectAll();
                return;
            }
            this.btConfiguration[2] = (byte)((this.btConfiguration[2] & 0x07) + (len << 4));
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Only setQRData changes; the QR mode is sent by dv_write_config rather than stored in
        /// btConfiguration.
        /// </summary>
        private void RbtnActiveMode_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.setQRData[0] = 0x00;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Passive counterpart of RbtnActiveMode_Checked, setting byte 0 of setQRData to 1.
        /// </summary>
        private void RbtnPassiveMode_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            this.setQRData[0] = 0x01;
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Index 0 is USB: port 100 with no port or baud choice. Any other index is serial: port
        /// starts at 0 and the first port and baud are selected, whose handlers then set port and
        /// baud.
        /// </summary>
        private void CombxComm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (combxComm.SelectedIndex == 0)
            {
                port = 100;
                combxPort.SelectedIndex = -1;
                combxBaud.SelectedIndex = -1;
                combxPort.IsEnabled = false;
                combxBaud.IsEnabled = false;
            }
            else
            {
                port = 0;
                combxPort.IsEnabled = true;
                combxBaud.IsEnabled = true;
                if (combxPort.Items.Count > 0)
                {
                    combxPort.SelectedIndex = 0;
                }
                combxBaud.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes the number after the first three characters of the port name, minus one, so "COM3"
        /// gives 2, matching hc_init's numbering of serial port one as 0. A name whose tail is not
        /// a number makes Int16.Parse throw.
        /// </summary>
        private void CombxPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (combxPort.SelectedIndex == -1)
            {
                return;
            }
            string strPort = combxPort.SelectedItem.ToString();
            this.port = (Int16)(Int16.Parse(strPort.Substring(3)) - 1);
        }

        /// <summary>
        /// Baud items hold the rate as plain text, parsed as a number.
        /// </summary>
        private void CombxBaud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (combxBaud.SelectedIndex == -1)
            {
                return;
            }
            ComboBoxItem comboItem = (ComboBoxItem)combxBaud.SelectedItem;
            baud = UInt32.Parse(comboItem.Content.ToString());
        }

        /// <summary>
        /// Asks the open device to switch to the current baud field; the '|' line marks are removed
        /// from the success message.
        /// </summary>
        private void BtnSetbaud_Click(object sender, RoutedEventArgs e)
        {
            Int16 result = set_baud(icdev, baud);
            if (result != 0)
            {
                this.tbResult.Text = GetErrMsg(language, result);
            }
            else
            {
                MessageBox.Show(Application.Current.FindResource("ChangeBaudRateSucceeded").ToString().Replace("|", ""), "Note", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Stores bit 7 with the page in byte 2, so page 4 gives 0x84. Block-length output is not
        /// offered with a start page, so it is disabled and a block-length selection moves to plain
        /// ASCII or hex input length. Page text that is not a byte number throws, is shown, and
        /// leaves everything unchanged.
        /// </summary>
        private void CbxStartAddr_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                byte startAddr = byte.Parse(txtStartAddr.Text);
                btConfiguration[2] = (byte)(0x80 | startAddr);
                if (rbOutAsc.IsChecked == true)
                {
                    this.rbAscBlockLen.IsEnabled = false;
                    if (rbAscBlockLen.IsChecked == true)
                    {
                        this.rbAscOut.IsChecked = true;
                    }
                }
                else if (rbOutHex.IsChecked == true)
                {
                    rbHexBlockLen.IsEnabled = false;
                    if (rbHexBlockLen.IsChecked == true)
                    {
                        this.rbHexInputLen.IsChecked = true;
                    }
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clears byte 2 and re-enables block length for the current output. The page text is still
        /// parsed first, so a non-numeric page shows an error and leaves byte 2 as it was.
        /// </summary>
        private void CbxStartAddr_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                byte startAddr = byte.Parse(txtStartAddr.Text);
                btConfiguration[2] = 0x00;

                if (rbOutAsc.IsChecked == true)
                {
                    this.rbAscBlockLen.IsEnabled = true;
                }
                else if (rbOutHex.IsChecked == true)
                {
                    this.rbHexBlockLen.IsEnabled = true;
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Each parse failure, including an empty box, is shown in a message box.
        /// </summary>
        private void TxtStartAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                byte startAddr = byte.Parse(txtStartAddr.Text);
                // MaxLength 3 allows up to 999. Values above 127 fail byte.Parse or run into bit
                // 7. The page goes into [2] only while the start-page box is ticked.
                if (cbxStartAddr.IsChecked == true)
                {
                    btConfiguration[2] = (byte)(0x80 | startAddr);
                }
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Byte 3 is the UHF offset; empty text changes nothing, and other text must parse as
        /// 0–255.
        /// </summary>
        private void TxtUhfOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }
            string offset = this.txtUhfOffset.Text;
            if (!string.IsNullOrEmpty(offset))
            {
                btConfiguration[3] = byte.Parse(offset);
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }

        }

        /// <summary>
        /// Byte 8 is the UHF length as a plain number, unlike the mode-packed byte 8 of sector
        /// records.
        /// </summary>
        private void TxtUhfLen_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            string len = this.txtUhfLen.Text;
            if (!string.IsNullOrEmpty(len))
            {

                btConfiguration[8] = byte.Parse(len);
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }
        }

        /// <summary>
        /// Byte 2 is the UHF memory bank, chosen by radio name: RFU 0, EPC 1, TID 2, User 3.
        /// </summary>
        private void RbUHF_Checked(object sender, RoutedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            RadioButton radioButton = sender as RadioButton;
            if (radioButton.Name == "rbRFU")
            {
                btConfiguration[2] = 0x00;
            }
            else if (radioButton.Name == "rbEPC")
            {
                btConfiguration[2] = 0x01;
            }
            else if (radioButton.Name == "rbTID")
            {
                btConfiguration[2] = 0x02;
            }
            else if (radioButton.Name == "rbUser")
            {
                btConfiguration[2] = 0x03;
            }
            this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
        }

        /// <summary>
        /// Pads the access password to 8 hex digits and copies 4 bytes to bytes 10–13, so "1234"
        /// becomes 12 34 00 00.
        /// </summary>
        private void TxtUhfAccPwd_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSelect)
            {
                return;
            }

            string strAccPwd = txtUhfAccPwd.Text;
            if (!string.IsNullOrEmpty(strAccPwd))
            {
                Array.Copy(HexStringToBin(txtUhfAccPwd.Text.PadRight(8, '0')), 0, btConfiguration, 10, 4);
                this.tbSettingData.Text = BinToHexString(btConfiguration, 0, 16);
            }

        }
        /// <summary>
        /// Adds the editor's hex to the list, allowing one record per type code. Hex digits 18–19
        /// are byte 9, so a new record whose byte 9 is 0x11 is refused when any listed record also
        /// has 0x11.
        /// </summary>
        private void BtnAddSetting_Click(object sender, RoutedEventArgs e)
        {
            string strSetting = this.tbSettingData.Text;
            for (int i = 0; i < cbAllSettingData.Items.Count; i++)
            {
                if (cbAllSettingData.Items[i].ToString().Substring(18, 2).Equals(strSetting.Substring(18, 2)))
                {
                    MessageBox.Show(Application.Current.FindResource("SameOutputAddOnce").ToString());
                    return;
                }
            }
            this.cbAllSettingData.Items.Add(strSetting);
            if (HexStringToBin(strSetting)[9] == 0x40)
            {
                isSetQR = true;
            }
            // isAdd makes the selection change below skip parsing the item just added.
            isAdd = true;
            this.cbAllSettingData.SelectedIndex = this.cbAllSettingData.Items.Count - 1;
        }

        /// <summary>
        /// Removes the selected item; the button is enabled only while an item is selected, so
        /// SelectedItem is set here. Removing the QR record clears isSetQR, and the first remaining
        /// item is then selected and parsed.
        /// </summary>
        private void BtnDeleteSetting_Click(object sender, RoutedEventArgs e)
        {
            string strSetting = this.cbAllSettingData.SelectedItem.ToString();
            this.cbAllSettingData.Items.RemoveAt(this.cbAllSettingData.SelectedIndex);
            if (HexStringToBin(strSetting)[9] == 0x40)
            {
                isSetQR = false;
            }
            if (this.cbAllSettingData.Items.Count > 0)
            {
                this.cbAllSettingData.SelectedIndex = 0;
            }
        }


    }
}
