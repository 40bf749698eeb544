using System;
using System.Drawing;
using System.Windows.Forms;
using LEDShowCX.UserComponets;
using LEDShowCX.UserControls;

namespace LEDShowCX
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
            this.menuStripEx1 = new MenuStripEx();
            this.FileNewmni = Item(new ToolStripMenuItem(), "FileNewmni", this.FileNewmni_Click);
            this.FileOpenmni = Item(new ToolStripMenuItem(), "FileOpenmni", this.FileOpenmni_Click);
            this.FileSavemni = Item(new ToolStripMenuItem(), "FileSavemni", this.FileSavemni_Click);
            this.FileSaveAsmni = Item(new ToolStripMenuItem(), "FileSaveAsmni", this.FileSaveAsmni_Click);
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.SystemExitmni = Item(new ToolStripMenuItem(), "SystemExitmni", this.SystemExitmni_Click);
            this.Filemni = new ToolStripMenuItem();
            this.Filemni.Name = "Filemni";
            this.Filemni.DropDownItems.AddRange(new ToolStripItem[] { this.FileNewmni, this.FileOpenmni, this.FileSavemni, this.FileSaveAsmni, this.toolStripSeparator1, this.SystemExitmni });
            this.SetupScrmni = Item(new ToolStripMenuItem(), "SetupScrmni", this.SetupScrmni_Click);
            this.SetupRestartmni = Item(new ToolStripMenuItem(), "SetupRestartmni", this.SetupRestartmni_Click);
            this.SetupUpmni = Item(new ToolStripMenuItem(), "SetupUpmni", this.SetupUpmni_Click);
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.SetupEffmni = Item(new ToolStripMenuItem(), "SetupEffmni", this.SetupEffmni_Click);
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.AddBgrmni = Item(new ToolStripMenuItem(), "AddBgrmni", this.AddBgrmni_Click);
            this.Setupmni = new ToolStripMenuItem();
            this.Setupmni.Name = "Setupmni";
            this.Setupmni.DropDownItems.AddRange(new ToolStripItem[] { this.SetupScrmni, this.SetupRestartmni, this.SetupUpmni, this.toolStripSeparator2, this.SetupEffmni, this.toolStripSeparator9, this.AddBgrmni });
            this.EditProgrammni = Item(new ToolStripMenuItem(), "EditProgrammni", this.EditProgrammni_Click);
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.EditSLinemni = Item(new ToolStripMenuItem(), "EditSLinemni", this.EditSLinemni_Click);
            this.EditMLinemni = Item(new ToolStripMenuItem(), "EditMLinemni", this.EditMLinemni_Click);
            this.EditTablemni = Item(new ToolStripMenuItem(), "EditTablemni", this.EditTablemni_Click);
            this.EditPictmni = Item(new ToolStripMenuItem(), "EditPictmni", this.EditPictmni_Click);
            this.EditCartMni = Item(new ToolStripMenuItem(), "EditCartMni", this.EditCartMni_Click);
            this.EditFlashmni = Item(new ToolStripMenuItem(), "EditFlashmni", this.EditFlashmni_Click);
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.EditTimemni = Item(new ToolStripMenuItem(), "EditTimemni", this.EditTimemni_Click);
            this.EditDialmni = Item(new ToolStripMenuItem(), "EditDialmni", this.EditDialmni_Click);
            this.EditTimermni = Item(new ToolStripMenuItem(), "EditTimermni", this.EditTimermni_Click);
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.Edittempurmni = Item(new ToolStripMenuItem(), "Edittempurmni", this.Edittempurmni_Click);
            this.EditHumimni = Item(new ToolStripMenuItem(), "EditHumimni", this.EditHumimni_Click);
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.EditDelmni = Item(new ToolStripMenuItem(), "EditDelmni", this.EditDelmni_Click);
            this.Editmni = new ToolStripMenuItem();
            this.Editmni.Name = "Editmni";
            this.Editmni.DropDownItems.AddRange(new ToolStripItem[] { this.EditProgrammni, this.toolStripSeparator10, this.EditSLinemni, this.EditMLinemni, this.EditTablemni, this.EditPictmni, this.EditCartMni, this.EditFlashmni, this.toolStripSeparator11, this.EditTimemni, this.EditDialmni, this.EditTimermni, this.toolStripSeparator12, this.Edittempurmni, this.EditHumimni, this.toolStripSeparator13, this.EditDelmni });
            this.SendSocketmni = Item(new ToolStripMenuItem(), "SendSocketmni", this.SendSocketmni_Click);
            this.SendExportmni = Item(new ToolStripMenuItem(), "SendExportmni", this.SendExportmni_Click);
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.CorrTimemni = Item(new ToolStripMenuItem(), "CorrTimemni", this.CorrTimemni_Click);
            this.Brightmni = Item(new ToolStripMenuItem(), "Brightmni", this.Brightmni_Click);
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.TurnOnmni = Item(new ToolStripMenuItem(), "TurnOnmni", this.TurnOnmni_Click);
            this.TurnOffmni = Item(new ToolStripMenuItem(), "TurnOffmni", this.TurnOffmni_Click);
            this.FixedTimemni = Item(new ToolStripMenuItem(), "FixedTimemni", this.FixedTimemni_Click);
            this.toolStripSeparator15 = new ToolStripSeparator();
            this.ClearProgmni = Item(new ToolStripMenuItem(), "ClearProgmni", this.Cleartsb_Click);
            this.BadBlockmni = Item(new ToolStripMenuItem(), "BadBlockmni", this.BadBlockmni_Click);
            this.Sendmni = new ToolStripMenuItem();
            this.Sendmni.Name = "Sendmni";
            this.Sendmni.DropDownItems.AddRange(new ToolStripItem[] { this.SendSocketmni, this.SendExportmni, this.toolStripSeparator3, this.CorrTimemni, this.Brightmni, this.toolStripSeparator4, this.TurnOnmni, this.TurnOffmni, this.FixedTimemni, this.toolStripSeparator15, this.ClearProgmni, this.BadBlockmni });
            this.zhCNmni = Item(new ToolStripMenuItem(), "zhCNmni", this.zhCNmni_Click);
            this.zhTWmni = Item(new ToolStripMenuItem(), "zhTWmni", this.zhTWmni_Click);
            this.enUSmni = Item(new ToolStripMenuItem(), "enUSmni", this.enUSmni_Click);
            this.esESmni = Item(new ToolStripMenuItem(), "esESmni", this.esESmni_Click);
            this.trTRmni = Item(new ToolStripMenuItem(), "trTRmni", this.trTRmni_Click);
            this.Languagemni = new ToolStripMenuItem();
            this.Languagemni.Name = "Languagemni";
            this.Languagemni.DropDownItems.AddRange(new ToolStripItem[] { this.zhCNmni, this.zhTWmni, this.enUSmni, this.esESmni, this.trTRmni });
            this.Hardwaremni = Item(new ToolStripMenuItem(), "Hardwaremni", this.Hardwaremni_Click);
            this.toolStripSeparator14 = new ToolStripSeparator();
            this.Vermni = Item(new ToolStripMenuItem(), "Vermni", this.Vermni_Click);
            this.Notemni = Item(new ToolStripMenuItem(), "Notemni", this.Notemni_Click);
            this.Questionmni = Item(new ToolStripMenuItem(), "Questionmni", this.Questionmni_Click);
            this.Aboutmni = new ToolStripMenuItem();
            this.Aboutmni.Name = "Aboutmni";
            this.Aboutmni.DropDownItems.AddRange(new ToolStripItem[] { this.Hardwaremni, this.toolStripSeparator14, this.Vermni, this.Notemni, this.Questionmni });
            this.menuStripEx1.Name = "menuStripEx1";
            this.menuStripEx1.Items.AddRange(new ToolStripItem[] { this.Filemni, this.Setupmni, this.Editmni, this.Sendmni, this.Languagemni, this.Aboutmni });
            this.Programtsb = Item(new ToolStripButton(), "Programtsb", this.EditProgrammni_Click);
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.SLinetsb = Item(new ToolStripButton(), "SLinetsb", this.EditSLinemni_Click);
            this.MLinetsb = Item(new ToolStripButton(), "MLinetsb", this.EditMLinemni_Click);
            this.Tabletsb = Item(new ToolStripButton(), "Tabletsb", this.EditTablemni_Click);
            this.Picttsb = Item(new ToolStripButton(), "Picttsb", this.EditPictmni_Click);
            this.Carttsb = Item(new ToolStripButton(), "Carttsb", this.EditCartMni_Click);
            this.Flashtsb = Item(new ToolStripButton(), "Flashtsb", this.EditFlashmni_Click);
            this.AVItab = Item(new ToolStripButton(), "AVItab", this.AVItab_Click);
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.Timetsb = Item(new ToolStripButton(), "Timetsb", this.EditTimemni_Click);
            this.Dialtsb = Item(new ToolStripButton(), "Dialtsb", this.EditDialmni_Click);
            this.Timertsb = Item(new ToolStripButton(), "Timertsb", this.EditTimermni_Click);
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.Tempurtsb = Item(new ToolStripButton(), "Tempurtsb", this.Edittempurmni_Click);
            this.Humitsb = Item(new ToolStripButton(), "Humitsb", this.EditHumimni_Click);
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.Deletsb = Item(new ToolStripButton(), "Deletsb", this.EditDelmni_Click);
            this.toolStripEx1 = new ToolStripEx(this.components);
            this.toolStripEx1.Name = "toolStripEx1";
            this.toolStripEx1.Items.AddRange(new ToolStripItem[] { this.Programtsb, this.toolStripSeparator5, this.SLinetsb, this.MLinetsb, this.Tabletsb, this.Picttsb, this.Carttsb, this.Flashtsb, this.AVItab, this.toolStripSeparator6, this.Timetsb, this.Dialtsb, this.Timertsb, this.toolStripSeparator7, this.Tempurtsb, this.Humitsb, this.toolStripSeparator8, this.Deletsb });
            this.Playtsb = Item(new ToolStripButton(), "Playtsb", this.Playtsb_Click);
            this.toolStripSeparator16 = new ToolStripSeparator();
            this.Querytsb = Item(new ToolStripButton(), "Querytsb", this.Querytsb_Click);
            this.CorrTimetsb = Item(new ToolStripButton(), "CorrTimetsb", this.CorrTimemni_Click);
            this.Brighttsb = Item(new ToolStripButton(), "Brighttsb", this.Brightmni_Click);
            this.Cleartsb = Item(new ToolStripButton(), "Cleartsb", this.Cleartsb_Click);
            this.toolStripSeparator17 = new ToolStripSeparator();
            this.Sendtsb = Item(new ToolStripButton(), "Sendtsb", this.SendSocketmni_Click);
            this.Exporttsb = Item(new ToolStripButton(), "Exporttsb", this.SendExportmni_Click);
            this.toolStripSeparator18 = new ToolStripSeparator();
            this.toolStripEx2 = new ToolStripEx(this.components);
            this.toolStripEx2.Name = "toolStripEx2";
            this.toolStripEx2.Items.AddRange(new ToolStripItem[] { this.Playtsb, this.toolStripSeparator16, this.Querytsb, this.CorrTimetsb, this.Brighttsb, this.Cleartsb, this.toolStripSeparator17, this.Sendtsb, this.Exporttsb, this.toolStripSeparator18 });
            this.ScrtoProcsmi = Item(new ToolStripMenuItem(), "ScrtoProcsmi", this.EditProgrammni_Click);
            this.toolStripSeparator19 = new ToolStripSeparator();
            this.ScrtoMoveUpcsmi = Item(new ToolStripMenuItem(), "ScrtoMoveUpcsmi", this.ObjMoveUp);
            this.ScrtoMoveDowncsmi = Item(new ToolStripMenuItem(), "ScrtoMoveDowncsmi", this.ObjMoveDown);
            this.toolStripSeparator20 = new ToolStripSeparator();
            this.ScrtoSendcsmi = Item(new ToolStripMenuItem(), "ScrtoSendcsmi", this.SendSocketmni_Click);
            this.ScrtoExportcsmi = Item(new ToolStripMenuItem(), "ScrtoExportcsmi", this.SendExportmni_Click);
            this.Scrcms = new ContextMenuStrip(this.components);
            this.Scrcms.Name = "Scrcms";
            this.Scrcms.Items.AddRange(new ToolStripItem[] { this.ScrtoProcsmi, this.toolStripSeparator19, this.ScrtoMoveUpcsmi, this.ScrtoMoveDowncsmi, this.toolStripSeparator20, this.ScrtoSendcsmi, this.ScrtoExportcsmi });
            this.ProtoMoveupcsmi = Item(new ToolStripMenuItem(), "ProtoMoveupcsmi", this.ObjMoveUp);
            this.ProtoMovedowncsmi = Item(new ToolStripMenuItem(), "ProtoMovedowncsmi", this.ObjMoveDown);
            this.toolStripSeparator21 = new ToolStripSeparator();
            this.ProtoCopycsmi = Item(new ToolStripMenuItem(), "ProtoCopycsmi", this.ObjCopy);
            this.ProtoPastecsmi = Item(new ToolStripMenuItem(), "ProtoPastecsmi", this.ObjPaste);
            this.toolStripSeparator22 = new ToolStripSeparator();
            this.ProtoDelcsmi = Item(new ToolStripMenuItem(), "ProtoDelcsmi", this.EditDelmni_Click);
            this.Procms = new ContextMenuStrip(this.components);
            this.Procms.Name = "Procms";
            this.Procms.Items.AddRange(new ToolStripItem[] { this.ProtoMoveupcsmi, this.ProtoMovedowncsmi, this.toolStripSeparator21, this.ProtoCopycsmi, this.ProtoPastecsmi, this.toolStripSeparator22, this.ProtoDelcsmi });
            this.ElemtoEditcsmi = Item(new ToolStripMenuItem(), "ElemtoEditcsmi", this.ObjEdit);
            this.toolStripSeparator23 = new ToolStripSeparator();
            this.ElemtoMoveupcsmi = Item(new ToolStripMenuItem(), "ElemtoMoveupcsmi", this.ObjMoveUp);
            this.ElemtoMovedowncsmi = Item(new ToolStripMenuItem(), "ElemtoMovedowncsmi", this.ObjMoveDown);
            this.toolStripSeparator24 = new ToolStripSeparator();
            this.ElemtoCopycsmi = Item(new ToolStripMenuItem(), "ElemtoCopycsmi", this.ObjCopy);
            this.ElemtoPastecsmi = Item(new ToolStripMenuItem(), "ElemtoPastecsmi", this.ObjPaste);
            this.toolStripSeparator25 = new ToolStripSeparator();
            this.ElemtoDelcsmi = Item(new ToolStripMenuItem(), "ElemtoDelcsmi", this.EditDelmni_Click);
            this.Elecms = new ContextMenuStrip(this.components);
            this.Elecms.Name = "Elecms";
            this.Elecms.Items.AddRange(new ToolStripItem[] { this.ElemtoEditcsmi, this.toolStripSeparator23, this.ElemtoMoveupcsmi, this.ElemtoMovedowncsmi, this.toolStripSeparator24, this.ElemtoCopycsmi, this.ElemtoPastecsmi, this.toolStripSeparator25, this.ElemtoDelcsmi });
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel3 = new ToolStripStatusLabel();
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel4 = new ToolStripStatusLabel();
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel2.Spring = true;
            this.toolStripStatusLabel2.TextAlign = ContentAlignment.MiddleLeft;
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.toolStripStatusLabel2, this.toolStripStatusLabel3, this.toolStripStatusLabel4 });
            this.SetupUpmni.Visible = false;   // no label and no action in the code
            this.SetupEffmni.Text = "Effect library...";   // no label in the language files
            this.Flashtsb.Text = "Flash";
            this.AVItab.Text = "AVI";
            // The screen tree on the left, under its title.
            this.splitContainer1 = new SplitContainer();
            this.panel1 = new Panel();
            this.faceTitlePanel1 = new FaceTitlePanel(this.components);
            this.treeView1 = new TreeView();
            this.treeView1.Name = "treeView1";
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // On the press: Mono opens the context menu then, before a node click is raised.
            this.treeView1.MouseDown += new MouseEventHandler(this.treeView1_NodeMouseClick);
            this.faceTitlePanel1.Name = "faceTitlePanel1";
            this.faceTitlePanel1.Dock = DockStyle.Top;
            this.faceTitlePanel1.Height = 24;
            this.panel1.Name = "panel1";
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.treeView1);
            this.panel1.Controls.Add(this.faceTitlePanel1);
            // The display window is placed over panel9; the parameter panels sit in panel8 below it.
            this.panel2 = new Panel();
            this.panel2.Name = "panel2";
            this.panel3 = new Panel();
            this.panel3.Name = "panel3";
            this.panel4 = new Panel();
            this.panel4.Name = "panel4";
            this.panel5 = new Panel();
            this.panel5.Name = "panel5";
            this.panel6 = new Panel();
            this.panel6.Name = "panel6";
            this.panel7 = new Panel();
            this.panel7.Name = "panel7";
            this.panel8 = new Panel();
            this.panel8.Name = "panel8";
            this.panel9 = new Panel();
            this.panel9.Name = "panel9";
            this.splitter1 = new Splitter();
            this.faceTitlePanel2 = new FaceTitlePanel(this.components);
            this.faceTitlePanel3 = new FaceTitlePanel(this.components);
            this.faceTitlePanel2.Name = "faceTitlePanel2";
            this.faceTitlePanel2.Dock = DockStyle.Top;
            this.faceTitlePanel2.Height = 24;
            this.faceTitlePanel3.Name = "faceTitlePanel3";
            this.faceTitlePanel3.Dock = DockStyle.Top;
            this.faceTitlePanel3.Height = 24;
            this.panel9.Dock = DockStyle.Fill;
            this.splitter1.Name = "splitter1";
            this.splitter1.Dock = DockStyle.Bottom;
            this.panel8.Dock = DockStyle.Fill;
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Height = 280;
            this.screenControl1 = new ScreenControl();
            this.screenControl1.Name = "screenControl1";
            this.screenControl1.Dock = DockStyle.Fill;
            this.screenControl1.Visible = false;
            this.screenControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.screenControl1);
            this.progControl1 = new ProgControl();
            this.progControl1.Name = "progControl1";
            this.progControl1.Dock = DockStyle.Fill;
            this.progControl1.Visible = false;
            this.progControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.progControl1);
            this.textControl1 = new TextControl();
            this.textControl1.Name = "textControl1";
            this.textControl1.Dock = DockStyle.Fill;
            this.textControl1.Visible = false;
            this.textControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.textControl1);
            this.pictControl1 = new PictControl();
            this.pictControl1.Name = "pictControl1";
            this.pictControl1.Dock = DockStyle.Fill;
            this.pictControl1.Visible = false;
            this.pictControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.pictControl1);
            this.digitalControl1 = new DigitalControl();
            this.digitalControl1.Name = "digitalControl1";
            this.digitalControl1.Dock = DockStyle.Fill;
            this.digitalControl1.Visible = false;
            this.digitalControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.digitalControl1);
            this.clockControl1 = new ClockControl();
            this.clockControl1.Name = "clockControl1";
            this.clockControl1.Dock = DockStyle.Fill;
            this.clockControl1.Visible = false;
            this.clockControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.clockControl1);
            this.timerControl1 = new TimerControl();
            this.timerControl1.Name = "timerControl1";
            this.timerControl1.Dock = DockStyle.Fill;
            this.timerControl1.Visible = false;
            this.timerControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.timerControl1);
            this.videoControl1 = new VideoControl();
            this.videoControl1.Name = "videoControl1";
            this.videoControl1.Dock = DockStyle.Fill;
            this.videoControl1.Visible = false;
            this.videoControl1.uRefreshEvent += new UserForms.DisplayForm.NameEventHandle(this.Controls_uRefreshEvent);
            this.panel8.Controls.Add(this.videoControl1);
            this.panel2.Controls.Add(this.panel8);
            this.panel2.Controls.Add(this.faceTitlePanel3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(1024, 620);
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel2.Controls.Add(this.panel9);
            this.splitContainer1.Panel2.Controls.Add(this.faceTitlePanel2);
            this.splitContainer1.Panel2.Controls.Add(this.splitter1);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            // MainForm
            this.ClientSize = new Size(1024, 720);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(0, 0);
            this.MainMenuStrip = this.menuStripEx1;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStripEx2);
            this.Controls.Add(this.toolStripEx1);
            this.Controls.Add(this.menuStripEx1);
            this.Controls.Add(this.statusStrip1);
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Activated += new EventHandler(this.MainForm_Activated);
            this.Shown += new EventHandler(this.MainForm_Shown);
        }

        private static T Item<T>(T item, string name, EventHandler click) where T : ToolStripItem
        {
            item.Name = name;
            item.Click += click;
            return item;
        }
    }
}
