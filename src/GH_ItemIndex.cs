/*
 * Returns one item from a data tree, chosen by two integers. The first is the branch's position in
 * the tree's branch list, and the second is the item's position within that branch. Both indices
 * are range-checked in that order. The first index out of range stops the solve with its own error
 * message and leaves the output unset.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_ItemIndex : GH_Component
    {
        public GH_ItemIndex() : base("Item By Branch Indices", "Item #", "Retrieves an item in specified branch by branch and item index", Constants.ProjectName, "Tree") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "T", "Data Tree", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Branch", "B", "Branch Index", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Item", "I", "Item Index", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Result", "R", "Specified item in the specified branch", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> tree;
            var branchIndex = 0;
            var itemIndex = 0;

            DA.GetDataTree(0, out tree);
            DA.GetData(1, ref branchIndex);
            DA.GetData(2, ref itemIndex);

            // Valid branch indices run from 0 to Branches.Count - 1. For an empty tree, no index
            // passes.
            if (branchIndex < 0 || branchIndex >= tree.Branches.Count)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Branch index must be non-negative and smaller than the total number of branches in the tree");
                return;
            }

            var branch = tree.Branches[branchIndex];
            // The item check can only run after the branch is known, because its upper bound is
            // that branch's own Count. Example: a branch of 3 items accepts item indices 0, 1 and
            // 2.
            if (itemIndex < 0 || itemIndex >= branch.Count)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Item index must be non-negative and smaller than the total number of items in the branch");
                return;
            }

            // The item goes out as stored, without conversion.
            DA.SetData(0, branch[itemIndex]);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Path_Item_01;
        public override Guid ComponentGuid => new Guid("967ca643-d1fd-4ec7-9dbe-5f0343153900");
    }
}
