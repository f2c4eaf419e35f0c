using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace CORE.Toolbox.Grasshopper.Components
{
    /// <summary>
    /// It is hidden from the ribbon, registers no parameters and solves nothing, so it produces no
    /// data.
    /// </summary>
    public class GH_Camera : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GH_Camera class.
        /// </summary>
        public GH_Camera() : base("Camera", "Camera", "Description", Constants.ProjectName, "Visualize") { }
        /// <summary>
        /// The hidden exposure keeps the component out of the toolbar. Its fixed ComponentGuid
        /// still lets documents that contain it load.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// It reads no inputs and sets no outputs.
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
        public override Guid ComponentGuid => new Guid("dd3b3473-f17b-4fab-8a30-468a1f177c38");
    }
}
