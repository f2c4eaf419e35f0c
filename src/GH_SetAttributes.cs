/*
 * Applies an attribute object to an object in the active Rhino document, identified by a GUID
 * given as text. It then outputs the id of the object returned by the update. The text is parsed
 * with the Guid constructor, so text that is not a valid GUID throws and ends the solve.
 */
using System;
using Grasshopper.Kernel;
using Rhino;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_SetAttributes : GH_Component
    {
        public GH_SetAttributes() : base("Set Attributes", "Set Attr", "Sets the user data associated with a document object", Constants.ProjectName, "Document") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("GUID", "G", "Guid of referenced geometry", GH_ParamAccess.item);
            pManager.AddGenericParameter("Attribute", "A", "A CORE Attribute object", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("GUID", "G", "Guid of updated geometry", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var guid = string.Empty;
            var att = new Attribute();

            DA.GetData(0, ref guid);
            DA.GetData(1, ref att);

            // The Attribute(Attribute) constructor is applied to the input, and the value it
            // produces is what gets passed to the update.
            att = new Attribute(att);

            var currentId = new Guid(guid);
            var docObj = RhinoDoc.ActiveDoc.UpdateAttributes(currentId, att);
            // The null-conditional sets a null output when UpdateAttributes returns null, instead
            // of throwing.
            DA.SetData(0, docObj?.ObjectId);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Attr_Set_01;
        public override Guid ComponentGuid => new Guid("1bd8da3f-fbc6-4445-9a63-c0e5ce429900");
    }
}
