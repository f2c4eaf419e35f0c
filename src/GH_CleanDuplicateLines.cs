/*
 * Filters a list of lines so that only the first of each group of matching lines is kept. Each
 * input line is compared, using a tolerance that defaults to 0.01, against the lines already kept.
 * For every input line it also outputs two values: the index in the kept list that the line maps
 * to, and a flag that is true when the line was kept itself. Because each input is checked against
 * the kept list, the work grows with inputs times kept lines.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_CleanDuplicateLines : GH_Component
    {
        public GH_CleanDuplicateLines() : base("Clean Duplicate Lines", "Dup Lines", "Removes duplicate lines, keeping the first instance of the duplicate in place.", Constants.ProjectName, "Clean") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Lines to check for duplicates", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Distance check tolerance", GH_ParamAccess.item, 0.01);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Filtered lines", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "I", "Mapped Indices", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Status", "S", "The value will be false if the line was removed. ", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var lines = new List<Line>();
            var tol = 0.0;

            // If no lines are supplied, the solve stops before any output is set.
            if (!DA.GetDataList(0, lines)) return;

            // The tolerance input was registered with a default of 0.01, so that value is read
            // when nothing is connected.
            DA.GetData(1, ref tol);

            var outList = new List<Line>();
            var indexList = new List<int>();
            var statList = new List<bool>();

            var index = 0;
            foreach (var line in lines)
            {
                var toAdd = true;

                // searchIndex tracks the position in outList, so a removed line records the index
                // of the kept line it matched.
                var searchIndex = 0;
                foreach (var val in outList)
                {
                    // Only the first match, in keep order, is recorded. The break makes each input
                    // add exactly one entry to indexList.
                    if (line.AreDuplicates(val, tol))
                    {
                        toAdd = false;
                        indexList.Add(searchIndex);
                        break;
                    }
                    searchIndex += 1;
                }

                statList.Add(toAdd);
                // Example: inputs A, B, A2, where A2 matches A, give kept [A, B], indices [0, 1,
                // 0] and status [true, true, false]. After each add, index equals outList.Count,
                // so a kept line maps to its own position.
                if (toAdd)
                {
                    outList.Add(line);
                    indexList.Add(index);
                    index += 1;
                }
            }

            DA.SetDataList(0, outList);
            DA.SetDataList(1, indexList);
            DA.SetDataList(2, statList);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Clean_DupCurves_01;
        public override Guid ComponentGuid => new Guid("dc8aee5e-da26-45f0-b2c8-612fcf84157e");
    }
}
