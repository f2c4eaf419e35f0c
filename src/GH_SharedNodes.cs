/*
 * Groups curves by the node points their ends touch, and puts each node's curves in its own branch
 * of the output tree. Nodes come from the optional point input or, if none are given, from every
 * curve's start and end point. In either case, nodes within tolerance of each other are culled to
 * one. Nodes are processed in parallel, and each one is tested against every curve. A curve whose
 * two ends lie on different nodes appears in both of those branches.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using System.Threading.Tasks;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_SharedNodes : GH_Component
    {
        public GH_SharedNodes() : base("Shared Nodes", "Nodes", "Group curves sharing the same node points", Constants.ProjectName, "Clean") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves to be grouped based on shared start/ end points", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Optional tree of points to drive order of curve output. If none is specified, the input curves drive the order", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Tolerance", "T", "Distance tolerance", GH_ParamAccess.item, 0.01);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves grouped by common points", GH_ParamAccess.tree);
            pManager.AddPointParameter("Points", "P", "Points driving curve grouping", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var curves = new List<Curve>();
            var points = new List<Point3d>();
            var tol = 0.0;

            DA.GetDataList(0, curves);
            DA.GetDataList(1, points);
            DA.GetData(2, ref tol);

            // Example: two curves meeting at one shared point give four end points, which culling
            // reduces to three nodes.
            if (points.Count == 0)
            {
                foreach (var curve in curves)
                {
                    points.Add(curve.PointAtStart);
                    points.Add(curve.PointAtEnd);
                }
            }
            
            // Ends closer than tol merge into one node, so they share one branch.
            var culled = Point3d.CullDuplicates(points, tol);
            // If CullDuplicates returns null, the unculled point list is used as is.
            if (culled != null)
                points = new List<Point3d>(culled);

            var outCurveTree = new DataTree<Curve>();
            var outPointTree = new DataTree<Point3d>();

            // Parallel iterations add to the same two trees, so every add happens under this one
            // lock.
            var treeLock = new object();

            Parallel.For(0, points.Count, i =>
            {
                // The second path index is the node's position in points, so branch {RunCount; i}
                // belongs to points[i]. Branches can be created in a different order from run to
                // run, because iterations finish in any order.
                var newPath = new GH_Path(this.RunCount, i);
                var pt = points[i];
                var newPt = false;

                foreach (var curve in curves)
                {
                    // The || means a curve is added once per node, even if both of its ends lie
                    // within tol of that node.
                    if (pt.DistanceTo(curve.PointAtStart) <= tol || pt.DistanceTo(curve.PointAtEnd) <= tol)
                    {
                        lock (treeLock)
                        {
                            outCurveTree.Add(curve, newPath);

                            // newPt adds the node point once per branch, and only once some curve
                            // has matched. A node that touches no curve gets no branch in either
                            // tree.
                            if (!newPt)
                                outPointTree.Add(pt, newPath);
                            newPt = true;
                        }
                    }
                }
            });

            DA.SetDataTree(0, outCurveTree);
            DA.SetDataTree(1, outPointTree);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Clean_Nodes_01;
        public override Guid ComponentGuid => new Guid("dabc38a1-db33-49b9-95d1-757a807fd276");
    }
}
