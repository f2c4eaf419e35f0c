/*
 * Exports a list of meshes to a .gltf file. It reads the inputs and builds the path, and when Save
 * is true it compiles a temporary RhinoDoc, exports it and disposes it. It passes an empty
 * attribute list to CompileRhDoc. The component's exposure is hidden.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;

namespace CORE.Toolbox.Grasshopper.Components
{
    // A Class to export meshes to a GLTF file
    public class GH_ExportGltf : GH_Component
    {
        public GH_ExportGltf() : base("Export GLTF", "GLTF Out", "Description", Constants.ProjectName, "Files") { }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "M", "The meshes to export", GH_ParamAccess.list);

            pManager.AddTextParameter("Directory Path", "D", "The directory path to save the file", GH_ParamAccess.item); // D
            pManager[1].Optional = true;

            pManager.AddTextParameter("File Name", "N", "The new file name", GH_ParamAccess.item); // N
            pManager[2].Optional = true;

            pManager.AddBooleanParameter("Save", "S", "If true, the new file will be written or overwritten", GH_ParamAccess.item, false);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File path", "P", "The new file path location", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get the meshes
            List<IGH_Goo> meshes = new List<IGH_Goo>();
            // Meshes is the only required input; an empty input ends the solve.
            if (!DA.GetDataList(0, meshes)) { return; }

            // Use the user file-path as default
            string filePath = string.Empty;
            DA.GetData(1, ref filePath);

            // use a default name
            string fileName = DateTime.UtcNow.ToString("yyyy-dd-M_HH-mm-ss");
            DA.GetData(2, ref fileName);

            // Check for execution
            bool execute = false;
            if (!DA.GetData(3, ref execute)) { return; }

            // VerifyPath runs on every solve, even when Save is false.
            GhExtensions.VerifyPath(this, filePath);
            // The extension is fixed, so directory out and name site give out\site.gltf.
            string newFilePath = $"{filePath}\\{fileName}.gltf";

            if (execute)
            {
                // An empty attribute list is passed because this component has no Attributes
                // input.
                RhinoDoc newDocument = GhExtensions.CompileRhDoc(meshes, new List<Attribute>());
                // Failure is reported through the returned bool, and the document is disposed in
                // both cases.
                bool exported = newDocument.Export(newFilePath);
                newDocument.Dispose();

                // Send back the path of the new GLTF file
                if (exported) { DA.SetData(0, newFilePath); }
                else { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not export " + newFilePath); }
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Files_GLTF_01;

        public override Guid ComponentGuid => new Guid("39fe8559-3543-490f-8187-003bd206e92e");
    }
}
