using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace CORE.Toolbox.Grasshopper.Components
{
    /// <summary>
    /// It takes one GUID text input and declares an Element output, but sets no data on that
    /// output.
    /// </summary>
    public class GH_ReferenceElement : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GH_ReferenceElement class.
        /// </summary>
        public GH_ReferenceElement() : base("Reference Element", "Element", "Description", Constants.ProjectName, "Visualize") { }
        /// <summary>
        /// The hidden exposure removes it from the toolbar. Saved documents still find it through
        /// its fixed ComponentGuid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The input is required, so Grasshopper does not solve until a value arrives.
            pManager.AddTextParameter("GUID", "I", "Description", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Element", "E", "Description", GH_ParamAccess.item);
        }

        /// <summary>
        /// The GUID input is never read, and Element stays empty.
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
        public override Guid ComponentGuid => new Guid("4c5611bb-7c21-48cd-aa0e-4b38395401d0");
    }
}
