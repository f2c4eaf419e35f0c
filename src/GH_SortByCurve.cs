/*
 * Orders curves by where a sample point on each curve lands along a guide curve. Each curve is
 * evaluated at a normalised parameter t, which defaults to 0.5, its midpoint. The closest
 * parameter on a copy of the guide, reparameterised to 0..1, becomes that curve's sort key. The
 * keys and original indices are then sorted together, and the curves are rebuilt in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_SortByCurve : GH_Component
    {
        public GH_SortByCurve() : base("Sort By Curve", "Sort Crv", "Sort Curves along a guide curve", Constants.ProjectName, "Clean") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves to be sorted", GH_ParamAccess.list);
            pManager.AddCurveParameter("Guide", "G", "Guide Curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Parameter", "t", "Parameter along the curve to be sorted from which to evaluate distance", GH_ParamAccess.item, 0.5);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Sorted Curves", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indices", "I", "Index of Curve after sorting", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Collect data
            var crvList = new List<Curve>();
            if (!DA.GetDataList(0, crvList)) return;

            Curve guideCurve = null;
            if (!DA.GetData(1, ref guideCurve)) return;

            //Prep
            guideCurve = guideCurve.DuplicateCurve();
            // The copy keeps the input guide's domain unchanged. The 0..1 domain makes each key a
            // fraction along the guide, regardless of the guide's own parameter range.
            guideCurve.Domain = new Interval(0, 1);

            var t = 0.0;
            // t is normalised, so it is evaluated on each curve's domain as on the guide's. The
            // default 0.5 is each curve's midpoint.
            DA.GetData(2, ref t);

            var distances = new List<double>();
            var indices = new List<int>();

            //Fill out lists
            var index = 0;
            foreach (var curve in crvList)
            {
                // ParameterAt maps normalised t onto each curve's own domain. Example: domain [2,
                // 6] with t 0.5 gives parameter 4.
                var pt = curve.PointAt(curve.Domain.ParameterAt(t));
                // val is the guide parameter nearest to the sample point, in 0..1, and it serves
                // as this curve's sort key.
                guideCurve.ClosestPoint(pt, out var val);
                distances.Add(val);
                indices.Add(index);

                index += 1;
            }

            // Array.Sort with a second array reorders the indices alongside the keys. The sort is
            // not stable, so curves with equal keys can come out in either order.
            var arrDistance = distances.ToArray();
            var arrIndex = indices.ToArray();

            //Sort
            Array.Sort(arrDistance, arrIndex);

            var sortedCrv = new List<Curve>();
            // After sorting, arrIndex lists original positions in sorted order. Example: keys
            // [0.8, 0.2, 0.5] give arrIndex [1, 2, 0].
            foreach (var originalIndex in arrIndex)
                sortedCrv.Add(crvList[originalIndex]);

            //Set outputs
            DA.SetDataList(0, sortedCrv);
            // Each output index is the original input index of the curve in that sorted slot, not
            // that curve's new position.
            DA.SetDataList(1, arrIndex.ToList());
        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Clean_SortCurves_01;
        public override Guid ComponentGuid => new Guid("36b14857-6ff5-4675-a5a3-f0a689a6a56a");
    }
}
