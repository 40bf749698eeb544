/*
 * Drives the shared main window through its private menu handlers by reflection, with file dialogs
 * and message boxes answered by timers. The window and its project persist across every test in
 * the run, so element and program counts are checked relative to values read at the start of a
 * test. Covers start-up on an empty folder, File > New, adding, moving, copying and deleting
 * elements and programs, and opening a saved project.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LEDShowCX.UserClass;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartOnAnEmptyFolderCreatesAndRecordsTheDefaultProject()
        {
            // The first access to Form deletes Config.ini and the Project folder before building
            // the window, so the start sees an empty folder.
            MainForm form = MainFormHost.Form;
            string project = Path.Combine(MainFormHost.StartPath, "Project", "project_1.ufpj");
            Assert.True(File.Exists(project));
            Assert.Contains("Project_FileName=", MainFormHost.StartConfig);
            Assert.Contains("project_1.ufpj", MainFormHost.StartConfig);
            // Reads the written file back through LEDProject itself, apart from the window's own
            // copy.
            var opened = new LEDProject();
            opened.OpenFile(project);
            Assert.Equal("Screen-1", opened.GetScreen(0).Scr.Name);
            Assert.Equal(256u, opened.GetScreen(0).Scr.Width);
            Assert.Equal("Program-1", opened.GetScreen(0).GetProg(0).Name);
            Assert.Equal("Screen-1", MainFormHost.StartScreen);
            Assert.Equal("Program-1", MainFormHost.StartProgram);

            // File > New on a file that does not exist makes the chosen file the project, leaving the open one.
            string open = ConstPara.AppProjFile;
            // The open project's bytes are kept to show File > New wrote nothing into it.
            byte[] before = File.ReadAllBytes(open);
            string chosen = Path.Combine(Path.GetTempPath(), "ledshow-new.ufpj");
            File.Delete(chosen);
            Timer answer = MainFormHost.AnswerFileDialog(chosen, "New project");
            MainFormHost.Call("FileNewmni_Click", null, EventArgs.Empty);
            answer.Stop();
            Assert.True(File.Exists(chosen));
            Assert.Equal(before, File.ReadAllBytes(open));
            Assert.Equal(chosen, ConstPara.AppProjFile);
            Assert.Contains("ledshow-new.ufpj", File.ReadAllText(Path.Combine(MainFormHost.StartPath, "Config.ini")));
        }

        [Fact]
        public void AddingMovingAndCopyingElementsChangesTheProgramAsTheTreeShows()
        {
            TreeView tree = MainFormHost.Field<TreeView>("treeView1");
            // Selecting the screen first makes the program selection a real change, so selection
            // handling runs and sets the current program even if the program node was already
            // selected.
            tree.SelectedNode = tree.Nodes[0];
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            BaseProgram program = ConstPara.SubProgram;
            int before = program.ElemNum;
            // Three elements are added; the third must be a clock, type 8, shown in the tree with
            // a Clock- prefix.
            MainFormHost.Call("EditSLinemni_Click", null, EventArgs.Empty);
            MainFormHost.Call("EditPictmni_Click", null, EventArgs.Empty);
            MainFormHost.Call("EditDialmni_Click", null, EventArgs.Empty);
            Assert.Equal(before + 3, program.ElemNum);
            TreeNode programNode = tree.Nodes[0].Nodes[0];
            Assert.Equal(program.ElemNum, programNode.Nodes.Count);
            Assert.Equal(8, program.GetElem(before + 2).EntityType);
            Assert.StartsWith("Clock-", programNode.Nodes[before + 2].Text);

            // The clock (selected, last) moves up above the picture.
            MainFormHost.Call("ObjMoveUp", null, EventArgs.Empty);
            Assert.Equal(8, program.GetElem(before + 1).EntityType);
            Assert.Equal(4, program.GetElem(before + 2).EntityType);

            // Copy and paste the selected element: a fifth element of the same kind, with its effect settings.
            EffeXmlStruct eff = ConstPara.SubEntity.Eff;
            eff.s_speed = 7;
            ConstPara.SubEntity.Eff = eff;
            MainFormHost.Call("ObjCopy", null, EventArgs.Empty);
            MainFormHost.Call("ObjPaste", null, EventArgs.Empty);
            // Paste appends after the existing elements, so the copy lands at before + 3 and keeps
            // speed 7.
            Assert.Equal(before + 4, program.ElemNum);
            Assert.Equal(8, program.GetElem(before + 3).EntityType);
            Assert.Equal(7, program.GetElem(before + 3).Eff.s_speed);
            Assert.Equal(program.ElemNum, tree.Nodes[0].Nodes[0].Nodes.Count);
        }

        [Fact]
        public void DeletingTheLastNodeOfAListSelectsItsParentAndAddsGoOn()
        {
            TreeView tree = MainFormHost.Field<TreeView>("treeView1");
            TreeNode screenNode = tree.Nodes[0];
            tree.SelectedNode = screenNode;
            // A fresh program, so it holds exactly one element after the temperature item.
            MainFormHost.Call("EditProgrammni_Click", null, EventArgs.Empty);
            TreeNode programNode = tree.SelectedNode;
            BaseProgram program = ConstPara.SubProgram;
            MainFormHost.Call("Edittempurmni_Click", null, EventArgs.Empty);
            Assert.Equal(1, program.ElemNum);

            // Presses OK on the delete confirmations, which carry this title; it stays running for
            // both deletes below.
            Timer answer = MainFormHost.AnswerMessageBox("Information");
            MainFormHost.Call("EditDelmni_Click", null, EventArgs.Empty);
            Assert.Equal(0, program.ElemNum);
            // With no element left the program node itself becomes the selection at tree level 1,
            // so the next add still targets this program.
            Assert.Same(programNode, tree.SelectedNode);
            Assert.Equal(1, ConstPara.CurNodeLevel);
            MainFormHost.Call("EditHumimni_Click", null, EventArgs.Empty);
            Assert.Equal(1, program.ElemNum);

            // The program, now the screen's last, goes too: the screen is selected and takes a new program.
            tree.SelectedNode = programNode;
            int programs = ConstPara.CurScreen.ProList.Count;
            MainFormHost.Call("EditDelmni_Click", null, EventArgs.Empty);
            answer.Stop();
            Assert.Equal(programs - 1, ConstPara.CurScreen.ProList.Count);
            Assert.Same(screenNode, tree.SelectedNode);
            MainFormHost.Call("EditProgrammni_Click", null, EventArgs.Empty);
            Assert.Equal(programs, ConstPara.CurScreen.ProList.Count);
        }
    
        [Fact]
        public void OpenShowsTheOpenedProjectAndEditsGoToIt()
        {
            MainForm form = MainFormHost.Form;
            var project = new LEDProject();
            var screen = new LEDProject.ScreenData();
            screen.Scr = ModelTests.NewScreen(128, 32);
            screen.Scr.Name = "Opened";
            // Its only program is number 2, where the project the window had open starts with number 1.
            var program = new BaseProgram { Name = "Shown" };
            screen.AddProg(new BaseProgram { Name = "Removed" });
            screen.AddProg(program);
            screen.RemoveProg(0);
            program.AddData(new BaseEntity { EntityType = 8, Name = "Clock-1" });
            project.AddScreen(screen);
            screen.Scr.Index = 1;
            var second = new LEDProject.ScreenData();
            second.Scr = ModelTests.NewScreen(64, 32);
            second.Scr.Name = "Second";
            second.Scr.Index = 2;
            project.AddScreen(second);
            string file = Path.Combine(Path.GetTempPath(), "ledshow-open.ufpj");
            project.SaveFile(file);

            // The timer types the saved temp file into the dialog titled "Open project".
            Timer answer = MainFormHost.AnswerFileDialog(file, "Open project");
            MainFormHost.Call("FileOpenmni_Click", null, EventArgs.Empty);
            answer.Stop();
            TreeView tree = MainFormHost.Field<TreeView>("treeView1");
            Assert.Equal("Opened", tree.Nodes[0].Text);
            Assert.Equal("Clock-1", tree.Nodes[0].Nodes[0].Nodes[0].Text);
            // The current screen must be the opened project's own object, not the former project's
            // screen.
            Assert.Same(ConstPara.CurProject.GetScreen(0), ConstPara.CurScreen);
            MainFormHost.Call("EditDialmni_Click", null, EventArgs.Empty);
            // Clock-1 plus the added clock: the edit lands in the opened project.
            Assert.Equal(2, ConstPara.CurProject.GetScreen(0).GetProg(0).ElemNum);
            Assert.Contains("ledshow-open.ufpj", File.ReadAllText(Path.Combine(MainFormHost.StartPath, "Config.ini")));

            // Screens move up and down in the project and the tree alike.
            tree.SelectedNode = tree.Nodes[1];
            MainFormHost.Call("ObjMoveUp", null, EventArgs.Empty);
            Assert.Equal(new[] { "Second", "Opened" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });
            Assert.Equal("Second", ConstPara.CurProject.GetScreen(0).Scr.Name);
            MainFormHost.Call("ObjMoveDown", null, EventArgs.Empty);
            Assert.Equal(new[] { "Opened", "Second" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });
            Assert.Equal("Opened", ConstPara.CurProject.GetScreen(0).Scr.Name);
        }
    }
}
