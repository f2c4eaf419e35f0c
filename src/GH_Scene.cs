using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace CORE.Toolbox.Grasshopper.Components
{
    /// <summary>
    /// It collects geometry, cameras, a path and a Save flag, yet its solve writes nothing and
    /// outputs nothing.
    /// </summary>
    public class GH_Scene : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GH_Scene class.
        /// </summary>
        public GH_Scene() : base("Compile Scene", "Scene", "Description", Constants.ProjectName, "Visualize") { }
        /// <summary>
        /// The hidden exposure takes it off the toolbar, while its fixed ComponentGuid still lets
        /// existing documents load it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All four inputs are required, so the component reports missing data until geometry,
            // cameras, path and Save are all connected.
            pManager.AddGeometryParameter("Geometry", "G", "Description", GH_ParamAccess.list);
            pManager.AddGenericParameter("Cameras", "C", "Description", GH_ParamAccess.list);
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
        /// None of the inputs is read here, so the File Path output stays empty even when Save is
        /// true.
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
        public override Guid ComponentGuid => new Guid("e2e73654-c904-4e8f-b80f-fb807cefd021");
    }
}
