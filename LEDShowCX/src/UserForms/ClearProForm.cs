/*
 * Dialog that sends one command frame to an LED controller through the socket held in
 * UserClass.ConstPara, then reports whether MainForm.psendturnon was raised in reply. Callers set
 * uTitle and uType before showing it; the Shown handler applies the title, and LoadLanguage fills
 * control texts from the language file. button1 checks the local and target network settings, may
 * offer to change the local address, sends the frame chosen by uType and polls the flag for up to
 * three seconds. button2 writes a fixed 2048-byte record to a file, encrypted eight bytes at a
 * time by EncryptByte.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// 简易流程处理窗口
    /// </summary>
    public class ClearProForm : Form
    {
        /// <summary>
        /// Designer container; Dispose releases it only when it was created.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button3;

        /// <summary>
        /// 构造对象
        /// </summary>
        public ClearProForm()
        {
            // Builds the controls and wires the Click and Shown handlers, so every control exists
            // before LoadLanguage or the Shown handler sets its text.
            InitializeComponent();
        }

        /// <summary>
        /// 设置多语言
        /// </summary>
        public void LoadLanguage()
        {
            // Each text is looked up by its path in the application language file; the helper is
            // closed once all five controls are filled.
            PelvoMex.CustomCultureInfo xCulture = new PelvoMex.CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);
            this.Text = xCulture.GetElemName("//Language/ClearProForm/Title");
            this.label1.Text = xCulture.GetElemName("//Language/ClearProForm/Label1");
            this.button2.Text = xCulture.GetElemName("//Language/ClearProForm/Btn1");
            this.button1.Text = xCulture.GetElemName("//Language/ClearProForm/Btn2");
            this.button3.Text = xCulture.GetElemName("//Language/ClearProForm/Btn3");
            xCulture.Close();
        }

        /// <summary>
        /// DES with zero padding, a fixed IV and the ASCII bytes of sKey as key; DES needs an
        /// 8-byte key, so sKey must be 8 ASCII characters or setting Key throws. Zero padding adds
        /// nothing to a full block, so an 8-byte input yields exactly 8 bytes, which button2_Click
        /// relies on when it writes 8 bytes per block.
        /// </summary>
        private byte[] EncryptByte(byte[] InputByte,string sKey)
        {
            System.Security.Cryptography.DESCryptoServiceProvider objdes = new System.Security.Cryptography.DESCryptoServiceProvider();
            objdes.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            objdes.Key = System.Text.Encoding.ASCII.GetBytes(sKey); //如果使用ASCII编码 
            objdes.IV = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            System.Security.Cryptography.ICryptoTransform encrypto = objdes.CreateEncryptor();
            byte[] _SourceByte = encrypto.TransformFinalBlock(InputByte, 0, InputByte.Length);
            return _SourceByte;
        }

        /// <summary>
        /// 解密数据
        /// </summary>
        /// <param name="InPut">待解密数据</param>
        /// <param name="sKey">密钥</param>
        /// <returns>解密后的数据</returns>
        public byte[] DecryptByte(byte[] InPut,string sKey)
        {
            // Uses the same settings as EncryptByte to reverse it; zero padding is not stripped on
            // decryption, so any zeros appended while encrypting stay in the result.
            System.Security.Cryptography.DESCryptoServiceProvider objdes = new System.Security.Cryptography.DESCryptoServiceProvider();
            objdes.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            objdes.Key = System.Text.Encoding.ASCII.GetBytes(sKey); //如果使用ASCII编码 
            objdes.IV = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            System.Security.Cryptography.ICryptoTransform decrypto = objdes.CreateDecryptor();
            byte[] _SourceByte = decrypto.TransformFinalBlock(InPut, 0, InPut.Length);
            return _SourceByte;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            bool iRe = true;

            string strErr = string.Empty;
            string strDesc = string.Empty;
            System.Net.IPAddress xIP;

            // Re-queries the network when any stored address or mask is missing or zero, or when
            // ReQueryCurNet reports failure; otherwise iRe stays true.
            if ((LEDShowCX.UserClass.ConstPara.LocalIP == null) ||
                (LEDShowCX.UserClass.ConstPara.LocalIP.Address == 0) ||
                (LEDShowCX.UserClass.ConstPara.LocalSubnet == null) ||
                (LEDShowCX.UserClass.ConstPara.LocalSubnet.Address == 0) ||
                (new System.Net.IPAddress(LEDShowCX.UserClass.ConstPara.CurIP).Address == 0) ||
                (!UserClass.LocalNetWork.ReQueryCurNet()))
            {
                iRe = UserClass.LocalNetWork.QueryCurNet();
            }

            xIP = new System.Net.IPAddress(LEDShowCX.UserClass.ConstPara.CurIP);
            PelvoMex.CustomCultureInfo xCulture = new PelvoMex.CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);
            strDesc = xCulture.GetElemName("//Language/ClearProForm/Label2");

            // A failed query ends the handler without changing the label or the progress bar.
            if (!iRe)
            {
                return;
            }

            // Each of these checks shows the Label2 text and stops before anything is sent.
            if (xIP.Address == 0)
            {
                label1.Text = strDesc;
                return;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalIP == null)
            {
                label1.Text = strDesc;
                return;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalSubnet == null)
            {
                label1.Text = strDesc;
                return;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalIP.Address == 0)
            {
                label1.Text = strDesc;
                return;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalSubnet.Address == 0)
            {
                label1.Text = strDesc;
                return;
            }

            Application.DoEvents();
            // Disabled so a second click cannot start another send while the wait loop below pumps
            // messages.
            button1.Enabled = false;
            strDesc = xCulture.GetElemName("//Language/ClearProForm/Label3");
            label1.Text = strDesc;
            progressBar1.Value = 5;
            // Cleared before sending so that only a reply arriving after this point counts as
            // success.
            MainForm.psendturnon = false;

            progressBar1.Value = 10;
            System.Net.IPAddress xCurIP = new System.Net.IPAddress(LEDShowCX.UserClass.ConstPara.CurIP);
            System.Net.IPAddress xCurMask = new System.Net.IPAddress(LEDShowCX.UserClass.ConstPara.CurMask);
            long curNet = xCurIP.Address & xCurMask.Address;
            long localNet = LEDShowCX.UserClass.ConstPara.LocalIP.Address & LEDShowCX.UserClass.ConstPara.LocalSubnet.Address;
            if (localNet != curNet)
            {
                strErr = xCulture.GetElemName("//Language/Disarray/MessageTip/Tip1");
                strDesc = xCulture.GetElemName("//Language/Disarray/MessageTip/Tip11");
                xCulture.Close();
                if (MessageBox.Show(strDesc, strErr, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                {
                    // On OK the local address is changed; if that fails the handler returns with
                    // button1 still disabled.
                    if (!UserClass.LocalNetWork.SetCurIP())
                    {
                        return;
                    }
                }
                else
                {
                    // Cancel closes the whole dialog rather than sending across subnets.
                    Close();
                    return;
                }
            }
            progressBar1.Value = 15;
            // Points the shared socket at the local address and the target before the frame is
            // sent.
            LEDShowCX.UserClass.ConstPara.CurSocket.LocalIP = LEDShowCX.UserClass.ConstPara.LocalIP;
            LEDShowCX.UserClass.ConstPara.CurSocket.ClientIP = new System.Net.IPAddress(LEDShowCX.UserClass.ConstPara.CurIP);
            byte[] arrValues = null;
            // uType 1 and 2 send a switch frame carrying that byte, 0 sends a clear frame; any
            // other value leaves arrValues null.
            switch (_type)
            {
                case 1:
                    arrValues = PelvoMex.LEDCommunication.GenerateData.pGetSwitchFrame(new byte[1] { 1 });
                    break;
                case 2:
                    arrValues = PelvoMex.LEDCommunication.GenerateData.pGetSwitchFrame(new byte[1] { 2 });
                    break;
                case 0:
                    arrValues = PelvoMex.LEDCommunication.GenerateData.pGetClearFrame();
                    break;
            }
            // The client is opened, used for one frame and closed again; the reply is detected
            // only through MainForm.psendturnon.
            UserClass.ConstPara.CurSocket.OpenClient();
            UserClass.ConstPara.CurSocket.SendClientData(arrValues);
            UserClass.ConstPara.CurSocket.CloseClient();
            progressBar1.Value = 30;
            // Busy-waits up to 3000 ms, pumping messages so other handlers can set the flag; int
            // subtraction keeps the elapsed time right across a TickCount wrap.
            int val = System.Environment.TickCount;
            while (!MainForm.psendturnon)
            {
                if ((System.Environment.TickCount - val) > 3000)
                    break;
                Application.DoEvents();
            }
            // Timeout re-enables button1 for a retry; success hides it and relabels button3 so it
            // serves to close the dialog.
            if (!MainForm.psendturnon)
            {
                button1.Enabled = true;
                label1.Text = xCulture.GetElemName("//Language/Disarray/MessageTip/Tip7");
            }
            else
            {
                label1.Text = xCulture.GetElemName("//Language/Disarray/MessageTip/Tip8");
                progressBar1.Value = 100;
                button1.Visible = false;
                button3.Text = xCulture.GetElemName("//Language/ClearProForm/Label4");
            }
            xCulture.Close();

            // Reset so a later send starts from a cleared flag.
            MainForm.psendturnon = false;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            SaveFileDialog xSFD = new SaveFileDialog();
            xSFD.FileName = "UFLEDCON.LED";
            if (xSFD.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            string fileName = xSFD.FileName;
            PelvoMex.CustomCultureInfo xCulture = new PelvoMex.CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);
            label1.Text = xCulture.GetElemName("//Language/ClearProForm/Label5");
            progressBar1.Value = 5;
            // Layout: 16 zero bytes, a 0 at offset 16, 4 zeros, a 0 at 21, 30 zeros, a 0 at 52, 6
            // zeros, then 2 at offset 59; every other byte of the 2048 stays zero.
            byte[] xData = new byte[2048];
            string strKey = "CHANGEME";
            int index = 0;
            byte[] sbuf = new byte[16];
            sbuf.CopyTo(xData, 0);
            index = sbuf.Length;
            xData[index] = 0;
            index += 1;
            sbuf = new byte[4];
            sbuf.CopyTo(xData, index);
            index += sbuf.Length;
            progressBar1.Value = 10;
            xData[index] = 0;
            index += 1;
            sbuf = new byte[30];
            sbuf.CopyTo(xData, index);
            index += sbuf.Length;
            xData[index] = 0;
            index += 1;
            sbuf = new byte[6];
            sbuf.CopyTo(xData, index);
            index += sbuf.Length;
            progressBar1.Value = 15;
            xData[index] = 2;
            index += 1;
            // FileMode.Create overwrites an existing file at the chosen path.
            FileStream LEDStream = new FileStream(fileName, FileMode.Create);
            MemoryStream Datastream = new MemoryStream(xData);
            int i = 0;
            byte[] Resdata = new byte[8];
            // 2048 / 8 gives 256 passes, each encrypting one 8-byte block and writing 8 bytes, so
            // the file is also 2048 bytes.
            do
            {
                Datastream.Read(Resdata, 0, 8);
                LEDStream.Write(EncryptByte(Resdata, strKey), 0, 8);
                i += 8;
            } while (i < xData.Length);
            progressBar1.Value = 90;
            Datastream.Dispose();
            LEDStream.Close();
            progressBar1.Value = 100;
            label1.Text = xCulture.GetElemName("//Language/Disarray/MessageTip/Tip14");
            xCulture.Close();
            MessageBox.Show(label1.Text);
        }

        /// <summary>
        /// Closes the dialog; after a successful send button3 carries the Label4 text instead of
        /// its initial one.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Applies the title set through uTitle and clears the designer text from label1 before any
        /// click.
        /// </summary>
        private void ClearProForm_Shown(object sender, EventArgs e)
        {
            this.Text = _title;
            this.label1.Text = string.Empty;
            Application.DoEvents();
        }

        /// <summary>
        /// Frame selector read by button1_Click; set through the write-only uType.
        /// </summary>
        private int _type;
        /// <summary>
        /// Title applied when the form is first shown; empty unless uTitle was set.
        /// </summary>
        private string _title=string.Empty;
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string uTitle { set { _title = value; } }
        /// <summary>
        /// 窗口类型
        /// </summary>
        public int uType { set { _type = value; } }

        /// <summary>
        /// Standard designer disposal: managed components only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(38, 52);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(306, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(188, 106);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = " 发送";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(107, 106);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "导出";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label1.Location = new System.Drawing.Point(36, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "清空显示屏";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(269, 106);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 4;
            this.button3.Text = "取消";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // ClearProForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 166);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClearProForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统复位";
            this.Shown += new System.EventHandler(this.ClearProForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
