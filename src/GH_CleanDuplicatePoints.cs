/*
 * Filters a list of points so that only the first point of each cluster within a tolerance
 * survives. The tolerance defaults to 0.01. Each input point is measured only against the points
 * already kept. For every input point it outputs the index in the kept list that the point maps
 * to, and a status that is true when the point itself was kept.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_CleanDuplicatePoints : GH_Component
    {
        public GH_CleanDuplicatePoints() : base("Clean Duplicate Points", "Dup Pts", "Removes duplicate points, keeping the first instance of the duplicate in place.", Constants.ProjectName, "Clean") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points to check for duplicates", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "The threshold distance for evaluation between points", GH_ParamAccess.item, 0.01);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Filtered Points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "I", "Mapped Indices", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Status", "S", "The value will be false if the point was removed. ", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var pointList = new List<Point3d>();
            var tol = 0.0;

            // If no points are supplied, the solve stops before any output is set.
            if (!DA.GetDataList(0, pointList)) return;

            DA.GetData(1, ref tol);

            var outPtList = new List<Point3d>();
            var indexList = new List<int>();
            var statList = new List<bool>();

            var index = 0;
            foreach (var point in pointList)
            {
                var toAdd = true;

                var searchIndex = 0;
                // Points are compared only to kept points. A point within tolerance of a removed
                // point, but not of any kept point, is still kept.
                foreach (var val in outPtList)
                {
                    // The test is inclusive, so points exactly tol apart count as duplicates. With
                    // tol 0, only coincident points are removed.
                    if (point.DistanceTo(val) <= tol)
                    {
                        toAdd = false;
                        indexList.Add(searchIndex);
                        break;
                    }
                    searchIndex += 1;
                }

                statList.Add(toAdd);
                // Example with tol 0.01: inputs (0,0,0), (5,0,0), (0.005,0,0). The third point is
                // 0.005 from the first, so the kept list is the first two points, indices are [0,
                // 1, 0] and status is [true, true, false].
                if (toAdd)
                {
                    outPtList.Add(point);
                    indexList.Add(index);
                    index += 1;
                }
            }

            DA.SetDataList(0, outPtList);
            DA.SetDataList(1, indexList);
            DA.SetDataList(2, statList);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Clean_DupPoints_01;
        public override Guid ComponentGuid => new Guid("13fdb98d-bb3e-44c8-8d96-0608d48b24a0");
    }
}
