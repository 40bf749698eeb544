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
            MainForm form = MainFormHost.Form;
            string project = Path.Combine(MainFormHost.StartPath, "Project", "project_1.ufpj");
            Assert.True(File.Exists(project));
            string ini = File.ReadAllText(Path.Combine(MainFormHost.StartPath, "Config.ini"));
            Assert.Contains("Project_FileName=", ini);
            Assert.Contains("project_1.ufpj", ini);
            var opened = new LEDProject();
            opened.OpenFile(project);
            Assert.Equal("Screen-1", opened.GetScreen(0).Scr.Name);
            Assert.Equal(256u, opened.GetScreen(0).Scr.Width);
            Assert.Equal("Program-1", opened.GetScreen(0).GetProg(0).Name);
            TreeView tree = MainFormHost.Field<TreeView>("treeView1");
            Assert.Equal("Screen-1", tree.Nodes[0].Text);
            Assert.Equal("Program-1", tree.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void AddingMovingAndCopyingElementsChangesTheProgramAsTheTreeShows()
        {
            TreeView tree = MainFormHost.Field<TreeView>("treeView1");
            tree.SelectedNode = tree.Nodes[0];
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            BaseProgram program = ConstPara.SubProgram;
            int before = program.ElemNum;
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

            // Copy and paste the selected element: a fifth element of the same kind.
            MainFormHost.Call("ObjCopy", null, EventArgs.Empty);
            MainFormHost.Call("ObjPaste", null, EventArgs.Empty);
            Assert.Equal(before + 4, program.ElemNum);
            Assert.Equal(8, program.GetElem(before + 3).EntityType);
            Assert.Equal(program.ElemNum, tree.Nodes[0].Nodes[0].Nodes.Count);
        }
    }
}
