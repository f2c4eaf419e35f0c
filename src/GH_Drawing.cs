using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace CORE.Toolbox.Grasshopper.Components
{
    /// <summary>
    /// It declares inputs and a file path output but writes nothing.
    /// </summary>
    public class GH_Drawing : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GH_Drawing class.
        /// </summary>
        public GH_Drawing() : base("Compile Drawing", "Drawing", "Description", Constants.ProjectName, "Visualize") { }
        /// <summary>
        /// The hidden exposure keeps the component off the toolbar, while documents that already
        /// hold it still resolve through the fixed ComponentGuid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // None of the three inputs is marked optional, so Grasshopper reports missing data
            // until all of them are supplied.
            pManager.AddGeometryParameter("Geometry", "G", "Description", GH_ParamAccess.list);
            pManager.AddTextParameter("File Path", "P", "Description", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Save", "S", "Description", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File Path", "P", "Description", GH_ParamAccess.item);
        }

        /// <summary>
        /// The empty solve leaves the File Path output without data, whatever the Save input holds.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c30a1bc5-8bf9-48cb-84e9-39872d9a138f");
    }
}
