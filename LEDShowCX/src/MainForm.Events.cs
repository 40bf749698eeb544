/*
 * Event handlers for the main window of an LED display program: menu and toolbar clicks open modal
 * dialogs, add or remove elements in the project tree, switch the interface language, query a
 * screen over the shared socket and handle closing. Many handlers first open the language file
 * with CustomCultureInfo, read a localized title by XPath and close it before showing their
 * dialog. Shared state lives in the static ConstPara: project and config file paths, local and
 * screen addresses, the socket and the current project. The effect-library import reads a binary
 * .uflib file strictly in sequence, updates three name-mapping text files and writes each data
 * block to its own file. Incoming socket packets are sorted by flag bits in their third byte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Management;
using PelvoMex;
using static PelvoMex.LEDCommunication;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;

namespace LEDShowCX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Save As: on OK the chosen path becomes ConstPara.AppProjFile, the project is saved there
        /// and the path is written to the config file under Project/Project_FileName; on cancel
        /// nothing changes.
        /// </summary>
        private void FileSaveAsmni_Click(object sender, EventArgs e)
        {
            string openTitle=string.Empty;
            // The language file is opened only long enough to read the dialog title and is closed
            // before the dialog is shown.
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            openTitle = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog3/Title");
            cutlanguage.Close();

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = openTitle;
            sfd.Filter = "Project File|*.ufpj";
            sfd.FileName = Path.GetFileName(ConstPara.AppProjFile);
            sfd.InitialDirectory = ConstPara.AppProjFile;
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                // The path is assigned first so that the save and the config entry both use the
                // newly chosen file.
                ConstPara.AppProjFile = sfd.FileName;
                ConstPara.CurProject.SaveFile(ConstPara.AppProjFile);
                SystemAPI.WritePrivateProfileString("Project", "Project_FileName", ConstPara.AppProjFile,ConstPara.AppConfigFile);
            }
        }

        private void SystemExitmni_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// The tree is rebuilt only after the modal screen-settings dialog closes, so it shows
        /// whatever the dialog left in place.
        /// </summary>
        private void SetupScrmni_Click(object sender, EventArgs e)
        {
            SetScrForm frmsfm = new SetScrForm();
            frmsfm.LoadLanguage();
            frmsfm.ShowDialog(this);
            this.RefreshTreeView();
        }

        /// <summary>
        /// Opens the same ClearProForm command dialog as Cleartsb, with uType 0 and the Dialog4
        /// title.
        /// </summary>
        private void SetupRestartmni_Click(object sender, EventArgs e)
        {

            string cleartitle = string.Empty;
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            cleartitle = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog4/Title");
            cutlanguage.Close();
            ClearProForm clearform = new ClearProForm();
            clearform.LoadLanguage();
            clearform.uTitle = cleartitle;
            clearform.uType = 0;
            clearform.ShowDialog();
        }

        private void SetupUpmni_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Imports an effect library. The file is read in one pass with no seeking: a 2-byte count,
        /// a 2-byte field, count 128-byte records, count 4-byte block lengths, then five name
        /// tables (each a 4-byte field followed by count 128-byte names), then the data blocks.
        /// Each read must stay in this order, because skipping one misaligns everything after it.
        /// </summary>
        private void SetupEffmni_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "UFLib|*.uflib";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                UserClass.BackEffStruct tempitem = new UserClass.BackEffStruct();
                List<UserClass.BackEffStruct> exeElemlist = new List<UserClass.BackEffStruct>();
                string elemText = string.Empty;

                // Loads the existing Simplified Chinese mapping list; each line is split on commas
                // and handed to BackEffStruct, and the list is written back as Value,Name.
                StreamReader srelem = new StreamReader(ConstPara.AppBackDIR+"zhCNlist.txt", Encoding.Unicode);
                while ((elemText = srelem.ReadLine()) != null)
                {
                    tempitem = new UserClass.BackEffStruct(elemText.Split(','));
                    exeElemlist.Add(tempitem);
                }
                srelem.Close();
                // The header holds the number of entries as a little-endian Int16; every later
                // table has exactly this many items.
                int nTotal = 0;
                byte[] bMsgBuf = new byte[2];
                FileStream fst = new FileStream(ofd.FileName, FileMode.Open);
                fst.Read(bMsgBuf, 0, 2);
                nTotal = BitConverter.ToInt16(bMsgBuf, 0);

                // This second 2-byte field is read only to advance the stream; its value is
                // discarded.
                bMsgBuf = new byte[2];
                fst.Read(bMsgBuf, 0, 2);
                BitConverter.ToInt16(bMsgBuf, 0);
                // These 128-byte records are skipped but must still be read to reach the length
                // table.
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length); 
                }

                // Lengths of the data blocks at the end of the file, one per entry, read as Int32
                // and used later to size each block buffer.
                long[] nLenArray = new long[nTotal];
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[4];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    nLenArray[i] = BitConverter.ToInt32(bMsgBuf, 0); 
                }
                bMsgBuf = new byte[4];
                
                string[] tempname = new string[nTotal];
                string[] tempzhCN = new string[nTotal];
                // The 4-byte field in front of each name table is read and ignored.
                fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                for (int i = 0; i < nTotal;i++ )
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    // Names use the system default code page; padding NUL bytes are removed, so a
                    // name filling only 10 of the 128 bytes yields a 10-character string.
                    tempzhCN[i] = Encoding.Default.GetString(bMsgBuf,0, bMsgBuf.Length).Replace("\0","");

                    // The count is taken before searching so a new key can be built from it if the
                    // name is unknown.
                    int totelem = exeElemlist.Count;
                    foreach (UserClass.BackEffStruct backEff in exeElemlist)
                    {
                        // The lookup is an exact, case-sensitive match on Name; the first match
                        // wins.
                        if (backEff.Name == tempzhCN[i])
                        {
                            tempname[i] = backEff.Value;
                            break;
                        }
                    }
                    // An unknown name gets a generated key built from the list size: with 12
                    // entries it becomes "E_12_12", and the new pair is appended so later
                    // duplicates in the same file find it.
                    if (tempname[i] == null)
                    {
                        tempname[i] = "E_" + totelem.ToString() + "_" + totelem.ToString();
                        tempitem = new UserClass.BackEffStruct(tempzhCN[i], tempname[i]);
                        exeElemlist.Add(tempitem);
                    } 
                }

                // The whole list, old and new pairs, overwrites the mapping file.
                StreamWriter sww = new StreamWriter(ConstPara.AppBackDIR+"zhCNlist.txt", false, Encoding.Unicode);
                foreach (UserClass.BackEffStruct backEff in exeElemlist)
                {
                    sww.WriteLine(backEff.Value + "," + backEff.Name);
                }
                sww.Close();
                // The block files are named by these Simplified Chinese keys.
                string[] tempzhCNname = tempname;
              #region 繁体兼容
                // Traditional Chinese names go through the same lookup against their own list and
                // file.
                exeElemlist.Clear();
                srelem = new StreamReader(ConstPara.AppBackDIR + "zhTWlist.txt", Encoding.Unicode);
                while ((elemText = srelem.ReadLine()) != null)
                {
                    tempitem = new UserClass.BackEffStruct(elemText.Split(','));
                    exeElemlist.Add(tempitem);
                }
                srelem.Close();
                bMsgBuf = new byte[4];
                // A fresh array is required: tempzhCNname refers to the previous one, and reusing
                // it would overwrite the Simplified Chinese keys used for the block file names.
                tempname = new string[nTotal];
                string[] tempzhTW = new string[nTotal];
                fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    tempzhTW[i] = Encoding.Default.GetString(bMsgBuf, 0, bMsgBuf.Length).Replace("\0", "");

                    int totelem = exeElemlist.Count;
                    foreach (UserClass.BackEffStruct backEff in exeElemlist)
                    {
                        if (backEff.Name == tempzhTW[i])
                        {
                            tempname[i] = backEff.Value;
                            break;
                        }
                    }
                    if (tempname[i]==null)
                    {
                        tempname[i] = "E_" + totelem.ToString() + "_" + totelem.ToString();
                        tempitem = new UserClass.BackEffStruct(tempzhTW[i], tempname[i]);
                        exeElemlist.Add(tempitem);
                    }
                }
                sww = new StreamWriter(ConstPara.AppBackDIR + "zhTWlist.txt", false, Encoding.Unicode);
                foreach (UserClass.BackEffStruct backEff in exeElemlist)
                {
                    sww.WriteLine(backEff.Value + "," + backEff.Name);
                }
                sww.Close();
                #endregion

              #region 英语兼容
                // English names repeat the same lookup against the English list and file.
                exeElemlist.Clear();
                srelem = new StreamReader(ConstPara.AppBackDIR + "enUSlist.txt", Encoding.Unicode);
                while ((elemText = srelem.ReadLine()) != null)
                {
                    tempitem = new UserClass.BackEffStruct(elemText.Split(','));
                    exeElemlist.Add(tempitem);
                }
                srelem.Close();
                bMsgBuf = new byte[4];
                tempname = new string[nTotal];
                string[] tempeenUS = new string[nTotal];
                fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    tempeenUS[i] = Encoding.Default.GetString(bMsgBuf, 0, bMsgBuf.Length).Replace("\0", "");

                    int totelem = exeElemlist.Count;
                    foreach (UserClass.BackEffStruct backEff in exeElemlist)
                    {
                        if (backEff.Name == tempeenUS[i])
                        {
                            tempname[i] = backEff.Value;
                            break;
                        }
                    }
                    if (tempname[i] == null)
                    {
                        tempname[i] = "E_" + totelem.ToString() + "_" + totelem.ToString();
                        tempitem = new UserClass.BackEffStruct(tempeenUS[i], tempname[i]);
                        exeElemlist.Add(tempitem);
                    }

                }
                sww = new StreamWriter(ConstPara.AppBackDIR + "enUSlist.txt", false, Encoding.Unicode);
                foreach (UserClass.BackEffStruct backEff in exeElemlist)
                {
                    sww.WriteLine(backEff.Value + "," + backEff.Name);
                }
                sww.Close();
                #endregion

                // Spanish names are decoded but never mapped or stored; the table is read only to
                // advance the stream.
                bMsgBuf = new byte[4];
                string[] tempesES = new string[nTotal];
                fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    tempesES[i] = Encoding.Default.GetString(bMsgBuf, 0, bMsgBuf.Length).Replace("\0", "");
                }
                // This last name table is likewise read only to reach the data blocks.
                bMsgBuf = new byte[4];
                string[] tempeotherBinName = new string[nTotal];
                fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[128];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    tempeotherBinName[i] = Encoding.Default.GetString(bMsgBuf, 0, bMsgBuf.Length).Replace("\0", "");
                }

                // Each block is read whole using its length from the table; a block must be at
                // least 132 bytes, since its size fields are read from bytes 128 to 131.
                for (int i = 0; i < nTotal; i++)
                {
                    bMsgBuf = new byte[nLenArray[i]];
                    fst.Read(bMsgBuf, 0, bMsgBuf.Length);
                    // Width and height are 16-bit little-endian values at bytes 128-129 and
                    // 130-131: bytes 0x40, 0x01 give 64 + 256 = 320.
                    int tempelemW = bMsgBuf[128];
                    tempelemW += bMsgBuf[129] << 8;
                    int tempelemH = bMsgBuf[130];
                    tempelemH += bMsgBuf[131] << 8;
                    // The file name joins the Simplified Chinese key with the size, as in
                    // E_12_12_320_32.hwtj; FileMode.Create replaces an existing file of that name.
                    FileStream btempst = new FileStream(ConstPara.AppBackDIR + tempzhCNname[i] + "_" + tempelemW + "_" + tempelemH + ".hwtj", FileMode.Create);
                    btempst.Write(bMsgBuf, 0, bMsgBuf.Length);
                    btempst.Close();
                }
                fst.Close();
            }
        }

        private void AddBgrmni_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Adds a new program node; null is passed as its argument.
        /// </summary>
        private void EditProgrammni_Click(object sender, EventArgs e)
        {
            AddTreeProgram(null);
        }

        /// <summary>
        /// Each element menu item passes its ElemItem kind, cast to int, to AddTreeElem with a null
        /// second argument; the handlers below follow the same pattern.
        /// </summary>
        private void EditSLinemni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.SLine, null);
        }

        private void EditMLinemni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.MLine, null);
        }

        private void EditTablemni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Table, null);
        }

        private void EditPictmni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Picture, null);
        }

        private void EditCartMni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Cartoon, null);
        }

        private void EditFlashmni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Flash, null);
        }

        private void AVItab_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Avi, null);
        }

        private void EditTimemni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Time, null);
        }

        private void EditDialmni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Dial, null);
        }

        private void EditTimermni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Timer, null);
        }

        private void Edittempurmni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Temperature, null);
        }

        private void EditHumimni_Click(object sender, EventArgs e)
        {
            AddTreeElem((int)ElemItem.Humidity, null);
        }

        /// <summary>
        /// Removes the selected element through DelTreeElem.
        /// </summary>
        private void EditDelmni_Click(object sender, EventArgs e)
        {
            this.DelTreeElem();
        }

        /// <summary>
        /// Sending is done inside ProgressForm, shown modally.
        /// </summary>
        private void SendSocketmni_Click(object sender, EventArgs e)
        {
            ProgressForm pForm = new ProgressForm();
            pForm.LoadLanguage();
            pForm.ShowDialog();
        }

        private void SendExportmni_Click(object sender, EventArgs e)
        {
            ExportForm exportform = new ExportForm();
            exportform.LoadLanguage();
            exportform.ShowDialog(this);
        }

        private void CorrTimemni_Click(object sender, EventArgs e)
        {
            CorrTimeForm corform = new CorrTimeForm();
            corform.LoadLanguage();
            corform.ShowDialog(this);
        }

        private void Brightmni_Click(object sender, EventArgs e)
        {
            BrightForm bfom = new BrightForm();
            bfom.LoadLanguage();
            bfom.ShowDialog();
        }

        /// <summary>
        /// ClearProForm serves three commands chosen by uType: 0 here and in SetupRestartmni with
        /// the Dialog4 title, 1 for turning on with Dialog6, 2 for turning off with Dialog5.
        /// </summary>
        private void Cleartsb_Click(object sender, EventArgs e)
        {
            string cleartitle = string.Empty;
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            cleartitle = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog4/Title");
            cutlanguage.Close();
            ClearProForm clearform = new ClearProForm();
            clearform.LoadLanguage();
            clearform.uTitle = cleartitle;
            clearform.uType = 0;
            clearform.ShowDialog();
        }

        /// <summary>
        /// Turn-on command: uType 1 with the Dialog6 title.
        /// </summary>
        private void TurnOnmni_Click(object sender, EventArgs e)
        {
            string cleartitle = string.Empty;
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            cleartitle = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog6/Title");
            cutlanguage.Close();
            ClearProForm clearform = new ClearProForm();
            clearform.LoadLanguage();
            clearform.uTitle = cleartitle;
            clearform.uType = 1;
            clearform.ShowDialog();
        }

        /// <summary>
        /// Turn-off command: uType 2 with the Dialog5 title.
        /// </summary>
        private void TurnOffmni_Click(object sender, EventArgs e)
        {
            string cleartitle = string.Empty;
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            cleartitle = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog5/Title");
            cutlanguage.Close();
            ClearProForm clearform = new ClearProForm();
            clearform.LoadLanguage();
            clearform.uTitle = cleartitle;
            clearform.uType = 2;
            clearform.ShowDialog();
        }

        private void FixedTimemni_Click(object sender, EventArgs e)
        {
            TurnTimingForm tForm = new TurnTimingForm();
            tForm.LoadLanguage();
            tForm.ShowDialog();
        }

        private void BadBlockmni_Click(object sender, EventArgs e)
        {
            if (new System.Net.IPAddress(ConstPara.CurIP).Address == 0)
            {
                return ;
            }
            if (ConstPara.LocalIP == null)
            {
                return;
            }
            if (ConstPara.LocalSubnet == null)
            {
                return;
            }
            if (ConstPara.LocalIP.Address == 0)
            {
                return;
            }

            if (ConstPara.LocalSubnet.Address == 0)
            {
                return;
            }

            System.Net.IPAddress tempscr = new System.Net.IPAddress(ConstPara.CurIP);
            // The target's and the local network parts are both taken with the local subnet
            // mask; the query goes out only if both results are equal.
            System.Net.IPAddress localsubnetmask = ConstPara.LocalSubnet;
            long t1 = tempscr.Address & localsubnetmask.Address;
            long t2 = ConstPara.LocalIP.Address & ConstPara.LocalSubnet.Address;

            if (t2 != t1)
            {
                return;
            }
            // The shared socket is given both endpoints, opened, sent one frame from
            // GenerateData.pGetBlockFrame and closed again within this handler.
            ConstPara.CurSocket.LocalIP = ConstPara.LocalIP;
            ConstPara.CurSocket.ClientIP = new System.Net.IPAddress(ConstPara.CurIP);
            ConstPara.CurSocket.OpenClient();
            ConstPara.CurSocket.SendClientData(GenerateData.pGetBlockFrame());
            ConstPara.CurSocket.CloseClient();
        }

        /// <summary>
        /// Opens the screen-settings dialog directly at page 2 and rebuilds the tree when it
        /// closes.
        /// </summary>
        private void Querytsb_Click(object sender, EventArgs e)
        {
            SetScrForm frmsfm = new SetScrForm();
            frmsfm.LoadLanguage();
            frmsfm.PagNum = 2;
            frmsfm.ShowDialog(this);
            this.RefreshTreeView();
        }

        /// <summary>
        /// Each language item writes its culture name to the config under Application/App_Language,
        /// sets Application.CurrentCulture and then calls LanguageChanged; the other language
        /// handlers differ only in the culture name.
        /// </summary>
        private void zhCNmni_Click(object sender, EventArgs e)
        {
             SystemAPI.WritePrivateProfileString("Application", "App_Language", "zh-CN", ConstPara.AppConfigFile);
             System.Windows.Forms.Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
             LanguageChanged();
        }

        private void zhTWmni_Click(object sender, EventArgs e)
        {
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "zh-TW", ConstPara.AppConfigFile);
            System.Windows.Forms.Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("zh-TW");
            LanguageChanged();
        }

        private void enUSmni_Click(object sender, EventArgs e)
        {
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "en-US", ConstPara.AppConfigFile);
            System.Windows.Forms.Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            LanguageChanged();
        }

        private void esESmni_Click(object sender, EventArgs e)
        {
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "es-ES", ConstPara.AppConfigFile);
            System.Windows.Forms.Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("es-ES");
            LanguageChanged();
        }

        private void trTRmni_Click(object sender, EventArgs e)
        {
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "tr-TR", ConstPara.AppConfigFile);
            System.Windows.Forms.Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("tr-TR");
            LanguageChanged();
        }

        private void Hardwaremni_Click(object sender, EventArgs e)
        {
            UpdateForm Hardapp = new UpdateForm();//系统升级
            Hardapp.LoadLanguage();
            Hardapp.ShowDialog();
        }

        /// <summary>
        /// Chooses the About box from the App_About config value. A missing key returns the project
        /// path as default, which bool.TryParse rejects, giving false; only a value parsing as
        /// true, such as "True" in any case, shows PSAbout, and anything else shows NewAbout.
        /// </summary>
        private void Vermni_Click(object sender, EventArgs e)
        {
            StringBuilder sbBuilder = new StringBuilder(255);
            SystemAPI.GetPrivateProfileString("Application", "App_About", ConstPara.AppProjFile, sbBuilder, 255, ConstPara.AppConfigFile);
            bool bresult;
            bool.TryParse(sbBuilder.ToString(), out bresult);
            if (bresult)
            {
                PSAbout psAbout = new PSAbout();
                psAbout.LoadLanguage();
                psAbout.ShowDialog();
            }
            else
            {
                NewAbout mAbout = new NewAbout();
                mAbout.LoadLanguage();
                mAbout.ShowDialog();
            }
        }

        private void Notemni_Click(object sender, EventArgs e)
        {

        }

        private void Questionmni_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The selected node's level (cast to byte) and name are copied into ConstPara before the
        /// element, view and attribute displays are called.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.treeView1.Focus();
            ConstPara.CurNodeLevel = (byte)treeView1.SelectedNode.Level;
            ConstPara.CurNodeName = treeView1.SelectedNode.Name;
            SelShowElem();
            ShowViewForm();
            SelShowAttr();
        }

        /// <summary>
        /// A right click first selects the node under the pointer, so RightClickTreeView acts on
        /// that node rather than on the previous selection.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TreeNode curNode = this.treeView1.GetNodeAt(e.Location); 
                this.treeView1.SelectedNode = curNode;
                RightClickTreeView();
            }
        }

        /// <summary>
        /// Close prompt: Yes asks for a save path and saves there, and closing is cancelled if that
        /// dialog is dismissed; No closes without saving; Cancel keeps the window open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            string retran;
            string reProj;
            string reLose;
            string ressss;
            CustomCultureInfo cutlanguage = new CustomCultureInfo(ConstPara.AppLanguageFile);
            retran = cutlanguage.GetElemName("//Language/Disarray/MessageTip/Tip1");
            reProj = cutlanguage.GetElemName("//Language/Disarray/MessageTip/Tip4");
            reLose = cutlanguage.GetElemName("//Language/Disarray/MessageTip/Tip5");
            ressss = cutlanguage.GetElemName("//Language/Disarray/Dialog/Dialog3/Title");
            cutlanguage.Close();
            string cleartitle=Path.GetFileName(ConstPara.AppProjFile);

            // The message is Tip4, the project path and Tip5 joined together, with Tip1 as the
            // caption.
            DialogResult dialogResult = MessageBox.Show(reProj + ConstPara.AppProjFile + reLose, retran, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
            switch (dialogResult)
            {
                case DialogResult.Yes:                                                         
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Title = ressss;
                    saveFileDialog1.Filter = "Project File|*.ufpj";
                    saveFileDialog1.FileName =Path.GetFileName(ConstPara.AppProjFile);
                    saveFileDialog1.InitialDirectory = ConstPara.AppProjFile;
                    if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                    {
                        // Unlike Save As, this saves to the chosen file without changing
                        // ConstPara.AppProjFile or the config entry.
                        ConstPara.CurProject.SaveFile(saveFileDialog1.FileName);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                    break;
                case DialogResult.No:
                    break;
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// The preview dialog is centred on its parent and shown modally.
        /// </summary>
        private void Playtsb_Click(object sender, EventArgs e)
        {
            PreviewForm previewFm = new PreviewForm();
            previewFm.LoadLanguage();
            previewFm.StartPosition = FormStartPosition.CenterParent;
            previewFm.ShowDialog();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The shared socket is closed only after the main form has closed.
            ConstPara.CurSocket.Close();
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            if (UserDisplayForm != null)
            {
                // Sends message 0x86 with wParam 1 to the user display window so its frame is
                // drawn as active whenever the main window is activated.
                SystemAPI.SendMessage(this.UserDisplayForm.Handle, 0x86, 1, this.UserDisplayForm.Handle); // WM_NCACTIVATE

            } 
        }
/// <summary>
/// 窗口显示时，获取用户窗口的位置
/// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // panel9's location is mapped through Panel2 into screen coordinates and stored in
            // UserLocation before ShowViewForm runs.
            UserLocation = this.splitContainer1.Panel2.PointToScreen(new System.Drawing.Point(panel9.Location.X, panel9.Location.Y));
            ShowViewForm();
        }

        /// <summary>
        /// Drops packets shorter than 3 bytes, packets received before the local address is known,
        /// and packets whose source equals the local address. The third byte is then tested twice:
        /// 0xA5 matches both 0xA0 and 0x80, so both resolvers run; 0x85 runs only BsocketResolve;
        /// 0x25 runs neither. Each time, the packet is stored in receiveBytes before the resolver
        /// is called.
        /// </summary>
        private void bsocket_ReceiveEvent(System.Net.IPEndPoint pipendpoint, byte[] pdata)
        {
            if (pdata.Length < 3)
            {
                return;
            }
            if (ConstPara.LocalIP == null)
            {
                return;
            }
            if (pipendpoint.Address.Address == ConstPara.LocalIP.Address)
            {
                return;
            }
            if ((pdata[2] & 0xA0) == 0xA0)                                                              // 判断上行信息
            {
                receiveBytes = pdata;
                BsocketResolveUp(receiveBytes[2]);
            }

            if ((pdata[2] & 0x80) == 0x80)  
            {
                receiveBytes = pdata;
                this.BsocketResolve(receiveBytes[2]);
            }
        }
    }   
}
