/*
 * Exports geometry with optional attributes to an OBJ file. SolveInstance reads the geometry,
 * attributes, directory, file name and Save flag, then verifies the directory and builds the path
 * on every solve. Only when Save is true does it compile a temporary RhinoDoc, export it and
 * dispose it. After a successful export the output carries the file path; otherwise an error
 * message is raised.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;

namespace CORE.Toolbox.Grasshopper.Components
{
    // A Class to export geometry directly to an OBJ file
    public class GH_ExportObj : GH_Component
    {
        public GH_ExportObj() : base("Export OBJ", "OBJ Out", "Export Geometry to an OBJ file", Constants.ProjectName, "Files") { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "G", "The geometry to export", GH_ParamAccess.list);
            pManager.AddGenericParameter("Attributes", "A", "The attributes to apply", GH_ParamAccess.list);
            pManager[1].Optional = true; 

            pManager.AddTextParameter("Directory Path", "D", "The directory path to save the file", GH_ParamAccess.item); // D
            pManager[2].Optional = true;

            pManager.AddTextParameter("File Name", "N", "The new file name", GH_ParamAccess.item); // N
            pManager[3].Optional = true;

            pManager.AddBooleanParameter("Save", "S", "If true, the new file will be written or overwritten", GH_ParamAccess.item, false);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File path", "P", "The new file path location", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get the geometry
            List<IGH_Goo> geometries = new List<IGH_Goo>();
            if (!DA.GetDataList(0, geometries)) { return; }

            // Attributes are Optional
            List<Attribute> attributes = new List<Attribute>();
            // Attributes is optional; when unconnected the list stays empty and is still passed to
            // CompileRhDoc.
            DA.GetDataList(1, attributes);

            // Use the user file-path as default
            string filePath = string.Empty;
            bool pathExists = DA.GetData(2, ref filePath);
            
            // use a default name
            string fileName = DateTime.UtcNow.ToString("yyyy-dd-M_HH-mm-ss");
            bool nameExists = DA.GetData(3, ref fileName);

            // Check for execution
            bool execute = false;
            // Save defaults to false, so this return is reached only when the input holds no
            // value; a false value still builds the path and calls VerifyPath.
            if (!DA.GetData(4, ref execute)) { return; }

            GhExtensions.VerifyPath(this, filePath);
            // The .obj extension is fixed, so directory out and name model give out\model.obj.
            string newFilePath = $"{filePath}\\{fileName}.obj";
            
            if (execute)
            {
                RhinoDoc newDocument = GhExtensions.CompileRhDoc(geometries,attributes);
                // Export's bool result decides between the path output and the error message; the
                // temporary document is disposed after the call either way.
                bool exported = newDocument.Export(newFilePath);

                // Dispose the new rhino document
                newDocument.Dispose();

                // Send back the path of the new OBJ file
                if (exported) { DA.SetData(0, newFilePath); }
                else { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not export " + newFilePath); }
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Files_OBJ_01;

        public override Guid ComponentGuid => new Guid("d02337fa-c1d1-45bc-8391-78c0d42cce3e");
    }
}
