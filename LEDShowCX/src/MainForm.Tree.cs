/*
 * Keeps the project tree view and the shared selection fields in ConstPara in step. Tree nodes sit
 * at three depths (screen, program, item), and each is keyed by its model object's Index as text.
 * SelShowElem turns the selected node into CurScreen, SubScreen, SubProgram and SubEntity and
 * clears the fields below that depth. SelShowAttr then shows the matching property panel.
 * RightClickTreeView and the move and copy handlers work out the level from which of those fields
 * is non-null, so the selection must be resolved before they run. Adds, deletes and moves change
 * the model list first and then repeat the change on the tree nodes, while copy and paste keep a
 * deep copy in CurClipboard.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Management ;
using PelvoMex;

namespace LEDShowCX
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        #region 自定义Tree操作(增/删/刷新)
        /// <summary>
        /// Asks for confirmation, then deletes the selected program (level 1) or item (level 2)
        /// from both the model and the tree.
        /// </summary>
        private void DelTreeElem()
        {
            string infoFoot = "Information";
            string delInfo = "Are you sure delete this?";

            // The English defaults above are replaced by the captions GetElemName reads from the
            // language file, which is closed before any dialog is shown.
            CustomCultureInfo xmlInfo = new CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);
            infoFoot = xmlInfo.GetElemName("//Language/Disarray/MessageTip/Tip1");
            delInfo = xmlInfo.GetElemName("//Language/Disarray/MessageTip/Tip2");
            xmlInfo.Close();

            // CurNodeLevel picks what is deleted, and CurNodeName is the key of the node to remove
            // under its parent. Choosing Cancel leaves both the model and the tree untouched.
            switch (LEDShowCX.UserClass.ConstPara.CurNodeLevel)
            {
                case 1:
                    if (MessageBox.Show(delInfo, infoFoot, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                    {
                        return;
                    }

                    // The model changes first, through CurScreen and SubProgram. Then the node
                    // with the same key is removed under the screen node keyed by CurScreen.Index,
                    // so these shared fields must match the selection for the two to stay in step.
                    LEDShowCX.UserClass.ConstPara.CurScreen.RemoveProg(LEDShowCX.UserClass.ConstPara.SubProgram);
                    this.treeView1.Nodes[LEDShowCX.UserClass.ConstPara.CurScreen.Index.ToString()].Nodes.RemoveByKey(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    // With no program left after it, the tree selects none; the screen is selected instead.
                    if (this.treeView1.SelectedNode == null)
                        this.treeView1.SelectedNode = this.treeView1.Nodes[LEDShowCX.UserClass.ConstPara.CurScreen.Index.ToString()];
                    break;
                case 2:
                    if (MessageBox.Show(delInfo, infoFoot, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                    {
                        return;
                    }

                    // An item's node key is its Index as text, so it is parsed back with
                    // Convert.ToInt32. A non-numeric key throws FormatException here, before
                    // anything is removed.
                    LEDShowCX.UserClass.ConstPara.SubProgram.RemoveData(Convert.ToInt32(LEDShowCX.UserClass.ConstPara.CurNodeName));
                    // The item's node is found under the program node keyed by SubProgram.Index,
                    // inside the screen node keyed by CurScreen.Index.
                    this.treeView1.Nodes[LEDShowCX.UserClass.ConstPara.CurScreen.Index.ToString()].Nodes[LEDShowCX.UserClass.ConstPara.SubProgram.Index.ToString()].Nodes.RemoveByKey(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    // With no item left after it, the tree selects none; the program is selected instead.
                    if (this.treeView1.SelectedNode == null)
                        this.treeView1.SelectedNode = this.treeView1.Nodes[LEDShowCX.UserClass.ConstPara.CurScreen.Index.ToString()].Nodes[LEDShowCX.UserClass.ConstPara.SubProgram.Index.ToString()];

                    break;
                // Level 0 is a screen, which this method does not delete; any other level also
                // does nothing.
                default:	//0
                    break;
            }
        }

		/// <summary>
		/// 增加树节点，并激活新节点
		/// </summary>
        /// <param name="ptype">树节点类型</param>
        /// <param name="pelem">排版元素指针</param>
        private void AddTreeElem(byte ptype,object pelem)
		{
			string headstr=string.Empty;
			TreeNode treenode=new TreeNode();

            // Items can only go under a program. With a screen selected the method returns, with a
            // program selected the new node goes under it, and with an item selected it goes under
            // that item's program. SelectedNode must not be null here.
            switch (this.treeView1.SelectedNode.Level)
            {
                case 0:
                    return;
                case 1:
			        treenode = this.treeView1.SelectedNode;
                    break;
                case 2:
                    treenode = this.treeView1.SelectedNode.Parent;
                    break;
            }

            // A non-null pelem is a pasted item and is added as it is, keeping its settings. Null
            // means a new blank BaseEntity is created.
            if (pelem != null)
            {
                LEDShowCX.UserClass.ConstPara.SubEntity =(BaseEntity)pelem;
            }
            else
            {
                LEDShowCX.UserClass.ConstPara.SubEntity = new BaseEntity();
            }

            // The language file stays open until every caption needed by the switch below has been
            // read, and is closed right after it.
            CustomCultureInfo xmlInfo = new CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);

            if (pelem == null)
            {
                // Only a new item takes ptype as its EntityType. A pasted item keeps its own type,
                // and ptype still chooses the caption below.
                LEDShowCX.UserClass.ConstPara.SubEntity.EntityType= ptype;
            }

            // Each case sets a name prefix from the current language, ending in '-'. AVI uses the
            // fixed "AVI-", and an unknown type leaves the prefix empty, so the name becomes the
            // bare Index.
            switch (ptype)
            {
                case (byte)BaseEntity.ENTITYTYPE.SINGLETEXT:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/SText") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.MULTITEXT:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/MText") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.TABLETEXT:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Table") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.IMAGE:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Pict") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.TEXTEFF:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Animation") + "-";
                    // For new text animations the additional effect is reset to the enum's zero
                    // value. Picture animations and pasted items keep theirs.
                    if (pelem == null)
                    {
                        LEDShowCX.UserClass.ConstPara.SubEntity.AdditionEff = 0;
                    }
                    break;
                case (byte)BaseEntity.ENTITYTYPE.PICTEFF:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Animation") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.DIGITAL:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Digital") + "-";
                    {
                        // New digital, clock and timer items get their own starting effect
                        // settings; pasted ones keep theirs. Any fields not set here keep
                        // default(EffeXmlStruct).
                        EffeXmlStruct digi = default(EffeXmlStruct);
                        digi.s_index = 100;
                        digi.s_value = 32;
                        digi.s_speed = 20;
                        digi.s_stop = 1;
                        if (pelem == null)
                        {
                            LEDShowCX.UserClass.ConstPara.SubEntity.Eff = digi;
                        }
                    }
                    break;
                case (byte)BaseEntity.ENTITYTYPE.CLOCK:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Clock") + "-";
                    {
                        // Clock items get the same speed and stop values as digital ones, with the
                        // next index and value numbers.
                        EffeXmlStruct clock = default(EffeXmlStruct);
                        clock.s_index = 101;
                        clock.s_value = 33;
                        clock.s_speed = 20;
                        clock.s_stop = 1;
                        if (pelem == null)
                        {
                            LEDShowCX.UserClass.ConstPara.SubEntity.Eff = clock;
                        }
                    }
                    break;
                case (byte)BaseEntity.ENTITYTYPE.TIMER:
                    {
                        EffeXmlStruct timer = default(EffeXmlStruct);
                        timer.s_index = 102;
                        timer.s_value = 34;
                        timer.s_speed = 20;
                        timer.s_stop = 1;
                        if (pelem == null)
                        {
                            LEDShowCX.UserClass.ConstPara.SubEntity.Eff = timer;
                        }
                        // Data is cast to BaseEntity.Timer, and its DayStr, HourStr, MinuteStr and
                        // SecondStr are given the current language's captions. This runs for
                        // pasted timers as well as new ones.
                        BaseEntity.Timer sttimer = (BaseEntity.Timer)UserClass.ConstPara.SubEntity.Data;

                        headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Timer") + "-";
                        sttimer.DayStr = xmlInfo.GetElemName("//Language/TimerPanel/Label3");
                        sttimer.HourStr = xmlInfo.GetElemName("//Language/TimerPanel/Label4");
                        sttimer.MinuteStr = xmlInfo.GetElemName("//Language/TimerPanel/Label5");
                        sttimer.SecondStr = xmlInfo.GetElemName("//Language/TimerPanel/Label6");
                    }
                    break;
                case (byte)BaseEntity.ENTITYTYPE.TEMPER:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Temp") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.HUMIDITY:
                    headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Humi") + "-";
                    break;
                case (byte)BaseEntity.ENTITYTYPE.AVIANIMA:
                    headstr = "AVI-";
                    break;
                default:
                    break;
            }
            xmlInfo.Close();

            // An item is never larger than its screen: a width or height above SubScreen's is cut
            // down to it. For example, a 128-wide item on a 64-wide screen becomes 64 wide.
            if (LEDShowCX.UserClass.ConstPara.SubScreen.Width < LEDShowCX.UserClass.ConstPara.SubEntity.Width)
            {
                LEDShowCX.UserClass.ConstPara.SubEntity.Width = (ushort)LEDShowCX.UserClass.ConstPara.SubScreen.Width;
            }
            if (LEDShowCX.UserClass.ConstPara.SubScreen.Height < LEDShowCX.UserClass.ConstPara.SubEntity.Height)
            {
                LEDShowCX.UserClass.ConstPara.SubEntity.Height = (ushort)LEDShowCX.UserClass.ConstPara.SubScreen.Height;
            }

            // The item joins SubProgram, which must be the program being added to. Its name is
            // built afterwards from the Index it has then, so prefix "AVI-" and Index 5 give
            // "AVI-5". The tree node is keyed by that same Index, so lookups by CurNodeName find
            // it later.
            LEDShowCX.UserClass.ConstPara.SubProgram.AddData(LEDShowCX.UserClass.ConstPara.SubEntity);
            LEDShowCX.UserClass.ConstPara.SubEntity.Name = headstr + LEDShowCX.UserClass.ConstPara.SubEntity.Index;
			TreeNode node=new TreeNode();
			node.Name=LEDShowCX.UserClass.ConstPara.SubEntity.Index.ToString();
            node.Text = LEDShowCX.UserClass.ConstPara.SubEntity.Name;
			treenode.Nodes.Add(node);
            this.treeView1.SelectedNode = node;
		}

		/// <summary>
		/// 增加树节点，并激活新节点
		/// </summary>
        /// <param name="pprog">节目对象</param>
		private void AddTreeProgram(object pprog)
		{
            // A non-null pprog is a pasted program and keeps its items; null creates an empty
            // BaseProgram.
            if (pprog != null)
            {
                LEDShowCX.UserClass.ConstPara.SubProgram = (BaseProgram)pprog;
            }
            else
            {
                LEDShowCX.UserClass.ConstPara.SubProgram = new BaseProgram();
            }

            string headstr="Program";

            // The localized word replaces the "Program" default before the name is built.
            CustomCultureInfo xmlInfo = new CustomCultureInfo(LEDShowCX.UserClass.ConstPara.AppLanguageFile);
            headstr = xmlInfo.GetElemName("//Language/Disarray/ScreenElem/Program");
            xmlInfo.Close();

            // The program is added to CurScreen before it is named, and the name uses the Index it
            // has after AddProg. For example, a language word of "Program" with Index 2 gives
            // "Program-2".
            LEDShowCX.UserClass.ConstPara.CurScreen.AddProg(LEDShowCX.UserClass.ConstPara.SubProgram);
            LEDShowCX.UserClass.ConstPara.SubProgram.Name = headstr + "-" + LEDShowCX.UserClass.ConstPara.SubProgram.Index;
            TreeNode treenode = new TreeNode();
            TreeNode node = new TreeNode();
            node.Name = LEDShowCX.UserClass.ConstPara.SubProgram.Index.ToString();
            node.Text = LEDShowCX.UserClass.ConstPara.SubProgram.Name;

            // Whatever is selected, the parent found here is the screen node: the node itself at
            // level 0, its parent at level 1, its grandparent at level 2. That screen has to be
            // CurScreen, since the model change above went there.
            switch (this.treeView1.SelectedNode.Level)
            {
                case 0:
                    treenode = this.treeView1.SelectedNode;
                    break;
                case 1:
                    treenode = this.treeView1.SelectedNode.Parent;
                    break;
                case 2:
                    treenode = this.treeView1.SelectedNode.Parent.Parent;
                    break;
            }

            // Child nodes are rebuilt from the program's own items in list order, keyed and
            // captioned as AddTreeElem does, so a pasted program shows its items at once. When
            // ElemNum is 0, no child is added.
            int imax = LEDShowCX.UserClass.ConstPara.SubProgram.ElemNum;
            if (imax > 0)
            {
                for (int i = 0; i < imax; i++)
                {
                    TreeNode elems = new TreeNode();
                    BaseEntity tool = LEDShowCX.UserClass.ConstPara.SubProgram.GetElem(i);
                    elems.Name = tool.Index.ToString();
                    elems.Text = tool.Name;
                    node.Nodes.Add(elems);
                }
            }

            treenode.Nodes.Add(node);
            this.treeView1.SelectedNode = node;
        }
        #endregion

        #region 锁定右侧窗体和实现关联属性
        /// <summary>
        /// Shows the property panel for the selected depth and hides the others: the screen panel
        /// at level 0, the program panel at level 1, and at level 2 the panel chosen by the item's
        /// type. Each panel is refreshed with ControlRefresh before it is docked to fill and shown.
        /// </summary>
        private void SelShowAttr()
        {
            switch (LEDShowCX.UserClass.ConstPara.CurNodeLevel)
            {
                case 0:
                    if (this.progControl1.Visible)
                    {
                        this.progControl1.Visible=false;
                    }

                    if (this.textControl1.Visible)
                    {
                        this.textControl1.Visible=false;
                    }

                    if (this.pictControl1.Visible)
                    {
                        this.pictControl1.Visible=false;
                    }

                    if (this.digitalControl1.Visible)
                    {
                        this.digitalControl1.Visible=false;
                    }

                    if (this.clockControl1.Visible)
                    {
                        this.clockControl1.Visible=false;
                    }

                    if (this.timerControl1.Visible)
                    {
                        this.timerControl1.Visible=false;
                    }
                    if (this.videoControl1.Visible)
                    {
                        this.videoControl1.Visible = false;
                    }

                    this.screenControl1.ControlRefresh();
                    if (!this.screenControl1.Visible)
                    {
                        this.screenControl1.Dock=DockStyle.Fill;
                        this.screenControl1.Visible=true;
                    }
                    break;
                case 1:
                    if (this.screenControl1.Visible)
                    {
                        this.screenControl1.Visible=false;
                    }

                    if (this.textControl1.Visible)
                    {
                        this.textControl1.Visible=false;
                    }

                    if (this.pictControl1.Visible)
                    {
                        this.pictControl1.Visible=false;
                    }

                    if (this.digitalControl1.Visible)
                    {
                        this.digitalControl1.Visible=false;
                    }

                    if (this.clockControl1.Visible)
                    {
                        this.clockControl1.Visible=false;
                    }

                    if (this.timerControl1.Visible)
                    {
                        this.timerControl1.Visible=false;
                    }
                    if (this.videoControl1.Visible) {
                        this.videoControl1.Visible = false;
                    }

                    // SubProgram is looked up again from CurNodeName before progControl1
                    // refreshes, so the panel works on the program that was clicked.
                    LEDShowCX.UserClass.ConstPara.SubProgram = LEDShowCX.UserClass.ConstPara.CurScreen.GetProg(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    this.progControl1.ControlRefresh();
                    if (!this.progControl1.Visible)
                    {
                        this.progControl1.Dock=DockStyle.Fill;
                        this.progControl1.Visible=true;
                    }
                    break;
                case 2:
                    if (this.screenControl1.Visible)
                    {
                        this.screenControl1.Visible=false;
                    }

                    if (this.progControl1.Visible)
                    {
                        this.progControl1.Visible=false;
                    }

                    // The panel for an item is chosen by its EntityType. Text animations, picture
                    // animations and AVI share one panel. A type with no panel (temperature,
                    // humidity) leaves every panel hidden.
                    LEDShowCX.UserClass.ConstPara.SubEntity = LEDShowCX.UserClass.ConstPara.SubProgram.GetElem(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    switch (LEDShowCX.UserClass.ConstPara.SubEntity.EntityType)
                    {
                        case (ushort)BaseEntity.ENTITYTYPE.SINGLETEXT:
                        case (ushort)BaseEntity.ENTITYTYPE.MULTITEXT:
                        case (ushort)BaseEntity.ENTITYTYPE.TABLETEXT:
                            if (this.pictControl1.Visible)
                            {
                                this.pictControl1.Visible=false;
                            }

                            if (this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Visible=false;
                            }

                            if (this.clockControl1.Visible)
                            {
                                this.clockControl1.Visible=false;
                            }

                            if (this.timerControl1.Visible)
                            {
                                this.timerControl1.Visible=false;
                            }
                            if (this.videoControl1.Visible)
                            {
                                this.videoControl1.Visible = false;
                            }

                            this.textControl1.ControlRefresh();
                            if (!this.textControl1.Visible)
                            {
                                this.textControl1.Dock=DockStyle.Fill;
                                this.textControl1.Visible=true;
                            }
                            break;
                        case (ushort)BaseEntity.ENTITYTYPE.IMAGE:
                            if (this.textControl1.Visible)
                            {
                                this.textControl1.Visible=false;
                            }

                            if (this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Visible=false;
                            }

                            if (this.clockControl1.Visible)
                            {
                                this.clockControl1.Visible=false;
                            }

                            if (this.timerControl1.Visible)
                            {
                                this.timerControl1.Visible=false;
                            }
                            if (this.videoControl1.Visible)
                            {
                                this.videoControl1.Visible = false;
                            }

                            this.pictControl1.ControlRefresh();
                            if (!this.pictControl1.Visible)
                            {
                                this.pictControl1.Dock=DockStyle.Fill;
                                this.pictControl1.Visible=true;
                            }
                            break;
                        case (ushort)BaseEntity.ENTITYTYPE.TEXTEFF:
                        case (ushort)BaseEntity.ENTITYTYPE.PICTEFF:
                        case (ushort)BaseEntity.ENTITYTYPE.AVIANIMA:
                            if (this.textControl1.Visible)
                            {
                                this.textControl1.Visible=false;
                            }

                            if (this.pictControl1.Visible)
                            {
                                this.pictControl1.Visible=false;
                            }

                            if (this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Visible=false;
                            }

                            if (this.clockControl1.Visible)
                            {
                                this.clockControl1.Visible=false;
                            }

                            if (this.timerControl1.Visible)
                            {
                                this.timerControl1.Visible=false;
                            }

                            this.videoControl1.ControlRefresh();
                            if (!this.videoControl1.Visible)
                            {
                                this.videoControl1.Dock=DockStyle.Fill;
                                this.videoControl1.Visible=true;
                            }
                            break;
                        case (ushort)BaseEntity.ENTITYTYPE.DIGITAL:
                            if (this.textControl1.Visible)
                            {
                                this.textControl1.Visible=false;
                            }

                            if (this.pictControl1.Visible)
                            {
                                this.pictControl1.Visible=false;
                            }

                            if (this.clockControl1.Visible)
                            {
                                this.clockControl1.Visible=false;
                            }

                            if (this.timerControl1.Visible)
                            {
                                this.timerControl1.Visible=false;
                            }
                            if (this.videoControl1.Visible)
                            {
                                this.videoControl1.Visible = false;
                            }

                            this.digitalControl1.ControlRefresh();
                            if (!this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Dock=DockStyle.Fill;
                                this.digitalControl1.Visible=true;
                            }
                            break;
                        case (ushort)BaseEntity.ENTITYTYPE.CLOCK:
                            if (this.textControl1.Visible)
                            {
                                this.textControl1.Visible=false;
                            }

                            if (this.pictControl1.Visible)
                            {
                                this.pictControl1.Visible=false;
                            }

                            if (this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Visible=false;
                            }

                            if (this.timerControl1.Visible)
                            {
                                this.timerControl1.Visible=false;
                            }
                            if (this.videoControl1.Visible)
                            {
                                this.videoControl1.Visible = false;
                            }

                            this.clockControl1.ControlRefresh();
                            if (!this.clockControl1.Visible)
                            {
                                this.clockControl1.Dock=DockStyle.Fill;
                                this.clockControl1.Visible=true;
                            }
                            break;
                        case (ushort)BaseEntity.ENTITYTYPE.TIMER:
                            if (this.textControl1.Visible)
                            {
                                this.textControl1.Visible=false;
                            }

                            if (this.pictControl1.Visible)
                            {
                                this.pictControl1.Visible=false;
                            }

                            if (this.digitalControl1.Visible)
                            {
                                this.digitalControl1.Visible=false;
                            }

                            if (this.clockControl1.Visible)
                            {
                                this.clockControl1.Visible=false;
                            }
                            if (this.videoControl1.Visible)
                            {
                                this.videoControl1.Visible = false;
                            }

                            this.timerControl1.ControlRefresh();
                            if (!this.timerControl1.Visible)
                            {
                                this.timerControl1.Dock=DockStyle.Fill;
                                this.timerControl1.Visible=true;
                            }
                            break;
                        default:
                            this.textControl1.Visible = false;
                            this.pictControl1.Visible = false;
                            this.digitalControl1.Visible = false;
                            this.clockControl1.Visible = false;
                            this.timerControl1.Visible = false;
                            this.videoControl1.Visible = false;
                            break;
                    }
                    break;
                // Any other level leaves every panel as it is.
                default:
                    break;
            }
        }

        #endregion

        #region 设置关联属性的显示变量
        /// <summary>
        /// Turns the selected node into the shared model fields. Level 0 finds the screen by the
        /// node's own key, level 1 by its parent's key, and level 2 by its grandparent's. The
        /// deeper fields are set to null when a screen or program is selected; this is how
        /// RightClickTreeView and the move and copy handlers tell the levels apart.
        /// </summary>
        private void SelShowElem()
        {
            switch (LEDShowCX.UserClass.ConstPara.CurNodeLevel)
            {
                case 0:  //更新Project程序相关(只更新显示关联)
                    // Screen keys are numbers stored as text and go through Convert.ToInt32 to
                    // QueryList. Program and item keys are passed to GetProg and GetElem as
                    // strings.
                    LEDShowCX.UserClass.ConstPara.CurScreen = LEDShowCX.UserClass.ConstPara.CurProject.QueryList(Convert.ToInt32(LEDShowCX.UserClass.ConstPara.CurNodeName));
                    LEDShowCX.UserClass.ConstPara.SubScreen = LEDShowCX.UserClass.ConstPara.CurScreen.Scr;
                    LEDShowCX.UserClass.ConstPara.SubProgram = null;
                    LEDShowCX.UserClass.ConstPara.SubEntity = null;
                    break;
                case 1:  //更新Project源程序相关(只更新显示关联)
                    // The screen key comes from the parent node's Name, because at this depth
                    // CurNodeName is the program's key.
                    LEDShowCX.UserClass.ConstPara.CurScreen = LEDShowCX.UserClass.ConstPara.CurProject.QueryList(Convert.ToInt32(this.treeView1.SelectedNode.Parent.Name));
                    LEDShowCX.UserClass.ConstPara.SubScreen = LEDShowCX.UserClass.ConstPara.CurScreen.Scr;
                    LEDShowCX.UserClass.ConstPara.SubProgram = LEDShowCX.UserClass.ConstPara.CurScreen.GetProg(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    LEDShowCX.UserClass.ConstPara.SubEntity = null;
                    break;
                case 2: //更新Program元素相关(只更新显示关联)
                    // An item sits two levels down, so its screen is the grandparent node and its
                    // program the parent. SubProgram must be found before GetElem can look up the
                    // item inside it.
                    LEDShowCX.UserClass.ConstPara.CurScreen = LEDShowCX.UserClass.ConstPara.CurProject.QueryList(Convert.ToInt32(this.treeView1.SelectedNode.Parent.Parent.Name));
                    LEDShowCX.UserClass.ConstPara.SubScreen = LEDShowCX.UserClass.ConstPara.CurScreen.Scr;
                    LEDShowCX.UserClass.ConstPara.SubProgram = LEDShowCX.UserClass.ConstPara.CurScreen.GetProg(this.treeView1.SelectedNode.Parent.Name);
                    LEDShowCX.UserClass.ConstPara.SubEntity = LEDShowCX.UserClass.ConstPara.SubProgram.GetElem(LEDShowCX.UserClass.ConstPara.CurNodeName);
                    break;
            }

            // Each selection copies the screen's client address into LocalIP and the server
            // address, as raw bytes, into CurIP. IPAddress.Parse throws FormatException when the
            // stored text is not a valid address.
            if (LEDShowCX.UserClass.ConstPara.LocalIP != IPAddress.Parse(LEDShowCX.UserClass.ConstPara.SubScreen.ClientIPAddress))
            {
                LEDShowCX.UserClass.ConstPara.LocalIP = IPAddress.Parse(LEDShowCX.UserClass.ConstPara.SubScreen.ClientIPAddress);
            }

            if (LEDShowCX.UserClass.ConstPara.CurIP != IPAddress.Parse(LEDShowCX.UserClass.ConstPara.SubScreen.ServerIPAddress).GetAddressBytes())
            {
                LEDShowCX.UserClass.ConstPara.CurIP = IPAddress.Parse(LEDShowCX.UserClass.ConstPara.SubScreen.ServerIPAddress).GetAddressBytes();
            }
        }
        #endregion

        #region 右键快捷显示
        /// <summary>
        /// Picks the context menu from the deepest non-null selection field: the item menu, then
        /// the program menu, then the screen menu. If all three are null, the menu that was set
        /// before stays.
        /// </summary>
        private void RightClickTreeView()
        {
            if (LEDShowCX.UserClass.ConstPara.SubEntity != null)
            {
                this.treeView1.ContextMenuStrip = this.Elecms;
            }
            else if (LEDShowCX.UserClass.ConstPara.SubProgram != null)
            {
                this.treeView1.ContextMenuStrip = this.Procms;
            }
            else if (LEDShowCX.UserClass.ConstPara.CurScreen != null)
            {
                this.treeView1.ContextMenuStrip = this.Scrcms;
            }
        }

        /// <summary>
        /// 树上移
        /// </summary>
        private void ObjMoveUp(object sender, System.EventArgs e)
        {
            int index=0;
            BaseEntity elem;
            BaseProgram prog;
            LEDProject.ScreenData scrl;

            // Moves the selected item, program or screen up one place, in both its model list and
            // the tree. The level comes from the first non-null of SubEntity, SubProgram and
            // CurScreen.
            if (LEDShowCX.UserClass.ConstPara.SubEntity != null)
            {
                index=LEDShowCX.UserClass.ConstPara.SubProgram.GetIndexOf(LEDShowCX.UserClass.ConstPara.SubEntity);
                // The first entry cannot move up, and returning here also leaves the tree as it
                // is.
                if (index==0)
                {
                    return;
                }

                // Swaps with the entry before. For an item at index 3, elem takes Data[2], Data[2]
                // gets the selected item and Data[3] gets elem, with --index and ++index stepping
                // between the two slots.
                elem=LEDShowCX.UserClass.ConstPara.SubProgram.Data[--index];
                LEDShowCX.UserClass.ConstPara.SubProgram.Data[index]=LEDShowCX.UserClass.ConstPara.SubEntity;
                LEDShowCX.UserClass.ConstPara.SubProgram.Data[++index]=elem;
            }
            else if (LEDShowCX.UserClass.ConstPara.SubProgram != null)
            {
                index=LEDShowCX.UserClass.ConstPara.CurScreen.GetIndexOf(LEDShowCX.UserClass.ConstPara.SubProgram);
                if (index==0)
                {
                    return;
                }

                prog=LEDShowCX.UserClass.ConstPara.CurScreen.ProList[--index];
                LEDShowCX.UserClass.ConstPara.CurScreen.ProList[index]=LEDShowCX.UserClass.ConstPara.SubProgram;
                LEDShowCX.UserClass.ConstPara.CurScreen.ProList[++index]=prog;
            }
            else if (LEDShowCX.UserClass.ConstPara.CurScreen != null)
            {
                // A screen moves within CurProject.Scrlist, its ScreenData entries swapped the
                // same way as items and programs.
                index=LEDShowCX.UserClass.ConstPara.CurProject.GetIndexOf(LEDShowCX.UserClass.ConstPara.CurScreen);
                if (index==0)
                {
                    return;
                }

                scrl=LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[--index];
                LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[index]=LEDShowCX.UserClass.ConstPara.CurScreen;
                LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[++index]=scrl;
            }

            // The tree is changed by inserting a clone, subtree included, in front of the previous
            // node and then removing the original. With the node at 3 and its previous node at 2,
            // the clone goes to 2 and the original shifts to 4. Removing the original leaves the
            // clone at 2 and the other node at 3.
            TreeNode node=this.treeView1.SelectedNode;
            TreeNode prevnode=node.PrevNode;
            TreeNode tmpNode=(TreeNode)node.Clone();
            // A screen node has no parent: its list is the tree's own.
            (node.Parent != null ? node.Parent.Nodes : this.treeView1.Nodes).Insert(prevnode.Index,tmpNode);
            node.Remove();
            // The clone is selected because the original node has left the tree.
            this.treeView1.SelectedNode=tmpNode;
        }

        /// <summary>
        /// 树下移
        /// </summary>
        private void ObjMoveDown(object sender, System.EventArgs e)
        {
            int index=0;
            BaseEntity elem;
            BaseProgram prog;
            LEDProject.ScreenData scrl;

            // Mirrors ObjMoveUp: the last entry, at ElemNum, Pronum or ScrNum minus one, cannot
            // move down, and the selected entry swaps with the one after it.
            if (LEDShowCX.UserClass.ConstPara.SubEntity != null)
            {
                index=LEDShowCX.UserClass.ConstPara.SubProgram.GetIndexOf(LEDShowCX.UserClass.ConstPara.SubEntity);
                if (index>=LEDShowCX.UserClass.ConstPara.SubProgram.ElemNum-1)
                {
                    return;
                }

                // For an item at index 3, elem takes Data[4], Data[4] gets the selected item and
                // Data[3] gets elem.
                elem=LEDShowCX.UserClass.ConstPara.SubProgram.Data[++index];
                LEDShowCX.UserClass.ConstPara.SubProgram.Data[index]=LEDShowCX.UserClass.ConstPara.SubEntity;
                LEDShowCX.UserClass.ConstPara.SubProgram.Data[--index]=elem;
            }
            else if (LEDShowCX.UserClass.ConstPara.SubProgram != null)
            {
                index=LEDShowCX.UserClass.ConstPara.CurScreen.GetIndexOf(LEDShowCX.UserClass.ConstPara.SubProgram);
                if (index>=LEDShowCX.UserClass.ConstPara.CurScreen.Pronum-1)
                {
                    return;
                }

                prog=LEDShowCX.UserClass.ConstPara.CurScreen.ProList[++index];
                LEDShowCX.UserClass.ConstPara.CurScreen.ProList[index]=LEDShowCX.UserClass.ConstPara.SubProgram;
                LEDShowCX.UserClass.ConstPara.CurScreen.ProList[--index]=prog;
            }
            else if (LEDShowCX.UserClass.ConstPara.CurScreen != null)
            {
                index=LEDShowCX.UserClass.ConstPara.CurProject.GetIndexOf(LEDShowCX.UserClass.ConstPara.CurScreen);
                if (index>=LEDShowCX.UserClass.ConstPara.CurProject.ScrNum-1)
                {
                    return;
                }

                scrl=LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[++index];
                LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[index]=LEDShowCX.UserClass.ConstPara.CurScreen;
                LEDShowCX.UserClass.ConstPara.CurProject.Scrlist[--index]=scrl;
            }
            TreeNode node=this.treeView1.SelectedNode;
            TreeNode nextnode=node.NextNode;
            // Inserting at nextnode.Index+1 puts the clone after the next node before the original
            // is removed. With the node at 3 and the next at 4, the clone goes to 5. Removing the
            // original then leaves the next node at 3 and the clone at 4.
            TreeNode tmpNode=(TreeNode)node.Clone();
            (node.Parent != null ? node.Parent.Nodes : this.treeView1.Nodes).Insert(nextnode.Index+1,tmpNode);
            node.Remove();
            this.treeView1.SelectedNode=tmpNode;
        }

        /// <summary>
        /// 复制
        /// </summary>
        private void ObjCopy(object sender, System.EventArgs e)
        {
            // Copies the selected item (LEDType 2) or program (LEDType 1) into a new CurClipboard,
            // along with the current screen's width and height. With only a screen selected,
            // nothing is copied and the old clipboard stays.
            if (LEDShowCX.UserClass.ConstPara.SubEntity != null)
            {
                LEDShowCX.UserClass.ConstPara.CurClipboard = new LEDClipboard();
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDWidth = (int)LEDShowCX.UserClass.ConstPara.SubScreen.Width;
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDHeight = (int)LEDShowCX.UserClass.ConstPara.SubScreen.Height;
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDType = 2;

                // Serializing with BinaryFormatter and reading the stream back makes a deep copy,
                // so later edits to the selected item do not change what was copied. The type must
                // be serializable, or Serialize throws.
                MemoryStream memStream = new MemoryStream();
                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(memStream, LEDShowCX.UserClass.ConstPara.SubEntity);
                memStream.Seek(0, SeekOrigin.Begin);
                // LEDData holds that copy, not the selected object itself.
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDData = formatter.Deserialize(memStream);
                memStream.Close();
            }
            else if (LEDShowCX.UserClass.ConstPara.SubProgram != null)
            {
                LEDShowCX.UserClass.ConstPara.CurClipboard = new LEDClipboard();
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDWidth = (int)LEDShowCX.UserClass.ConstPara.SubScreen.Width;
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDHeight = (int)LEDShowCX.UserClass.ConstPara.SubScreen.Height;
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDType = 1;

                // The same deep copy is made for a whole program and the objects it references.
                MemoryStream memStream1 = new MemoryStream();
                System.Runtime.Serialization.IFormatter formatter1 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter1.Serialize(memStream1, LEDShowCX.UserClass.ConstPara.SubProgram);
                memStream1.Seek(0, SeekOrigin.Begin);
                LEDShowCX.UserClass.ConstPara.CurClipboard.LEDData = formatter1.Deserialize(memStream1);
                memStream1.Close();
            }
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        private void ObjPaste(object sender, System.EventArgs e)
        {
            // Nothing can be pasted before a copy has been made.
            if (LEDShowCX.UserClass.ConstPara.CurClipboard == null)
            {
                return;
            }

            // Content copied from a larger screen is refused. Something copied on a 128-wide
            // screen will not paste into a 64-wide one, while a screen of the same or larger size
            // accepts it. Both checks read SubScreen, so a screen must already be resolved.
            if (LEDShowCX.UserClass.ConstPara.CurClipboard.LEDWidth > LEDShowCX.UserClass.ConstPara.SubScreen.Width)
            {
                return;
            }
            if (LEDShowCX.UserClass.ConstPara.CurClipboard.LEDHeight > LEDShowCX.UserClass.ConstPara.SubScreen.Height)
            {
                return;
            }

            TreeNode node = this.treeView1.SelectedNode;
            // Pasting needs a program or item node to be selected. With a screen selected, or
            // nothing selected, the call does nothing, even for a program.
            if (node != null && node.Level >= 1 ) 
            {
                if (LEDShowCX.UserClass.ConstPara.CurClipboard.LEDType == 1)
                {
                    // The clipboard object is deep-copied again on each paste, so one copy can be
                    // pasted many times and each pasted object is separate.
                    MemoryStream memStream1 = new MemoryStream();
                    System.Runtime.Serialization.IFormatter formatter1 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    formatter1.Serialize(memStream1, LEDShowCX.UserClass.ConstPara.CurClipboard.LEDData);
                    memStream1.Seek(0, SeekOrigin.Begin);
                    BaseProgram prog = (BaseProgram)formatter1.Deserialize(memStream1);
                    // AddTreeProgram adds the copy to CurScreen and rebuilds the node for each of
                    // its items.
                    AddTreeProgram(prog);
                    memStream1.Close();
                }
                else
                {
                    MemoryStream memStream = new MemoryStream();
                    System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    formatter.Serialize(memStream, LEDShowCX.UserClass.ConstPara.CurClipboard.LEDData);
                    memStream.Seek(0, SeekOrigin.Begin);
                    BaseEntity elem = (BaseEntity)formatter.Deserialize(memStream);
                    // The item's own EntityType is passed, and because the object is non-null it
                    // keeps its settings. AddTreeElem still clamps its size to this screen and
                    // gives it a new name from its Index.
                    AddTreeElem((byte)elem.EntityType, elem);
                    memStream.Close();
                }
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        private void ObjEdit(object sender,System.EventArgs e)
        {
            // Opens the editor for the selected item by its Index as text, the same string used as
            // its node key. SubEntity must be non-null here.
            this.ShowSelForm(LEDShowCX.UserClass.ConstPara.SubEntity.Index.ToString());
        }

        #endregion

        #region 参数有效性检查

        /// <summary>
        /// Reports whether the stored addresses are set. CurIP must not be all zero, and LocalIP
        /// and LocalSubnet must exist and be non-zero. The null checks come before each Address
        /// read, so a missing value returns false instead of throwing.
        /// </summary>
        private bool IsReady()
        {
            IPAddress forCurAddr = new IPAddress(LEDShowCX.UserClass.ConstPara.CurIP);
            if (forCurAddr.Address == 0)
            {
                return false;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalIP == null)
            {
                return false;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalSubnet == null)
            {
                return false;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalIP.Address==0)
            {
                return false;
            }

            if (LEDShowCX.UserClass.ConstPara.LocalSubnet.Address == 0)
            {
                return false;
            }
            return true;
        }

        #endregion
	}
}
