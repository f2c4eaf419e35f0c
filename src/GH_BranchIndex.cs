/*
 * Returns every item in one branch of an incoming data tree, where the branch is chosen by its
 * position in the tree's branch list rather than by its path. The whole tree comes in, the integer
 * picks the branch, and that branch goes out as a flat list. An index outside the branch list
 * stops the solve with an error and sets no output.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_BranchIndex : GH_Component
    {
        public GH_BranchIndex() : base("Branch by Index", "Branch #", "Retrieves all items in a specified branch by index", Constants.ProjectName, "Tree") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "T", "Data Tree", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Branch", "B", "Tree Branch Index", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Results", "R", "Items in specified branch", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> tree;
            var index = 0;

            DA.GetDataTree(0, out tree);
            DA.GetData(1, ref index);

            // The check covers both ends of the branch list. For a tree with no branches,
            // Branches.Count is 0, so every index fails here, including the default 0.
            if (index < 0 || index >= tree.Branches.Count)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Index must be non-negative and smaller than the total number of branches in the tree");
                return;
            }

            var branch = tree.Branches[index];
            // The always-true filter passes every item of the branch through in its stored order.
            DA.SetDataList(0, branch.Where(o => true));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Path_Path_01;
        public override Guid ComponentGuid => new Guid("dd6ae81c-7dcc-42f0-ad53-267a30ad679b");
    }
}
