/*
 * Exports geometry with optional attributes to a DWG or DXF file. SolveInstance reads the geometry
 * list, attributes, directory, file name, extension choice and Save flag, and builds the target
 * path on every solve. Only when Save is true does it compile a temporary RhinoDoc with
 * GhExtensions.CompileRhDoc, export it to that path and dispose it. On success the output is the
 * path; a failed export raises an error message instead.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;

namespace CORE.Toolbox.Grasshopper.Components
{
    // A Class to export geometry directly to a CAD file
    public class GH_ExportCad :  GH_Component
    {
        public GH_ExportCad() : base("Export CAD", "CAD Out", "Export Geometry and Attributes to an Autocad Drawing DXF or DWG file", Constants.ProjectName, "Files") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometries", "G", $"The geometry to export{Environment.NewLine}(Brep, Curve, Mesh, Point, PointCloud, SubD, Surface)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Attributes", "A", "The attributes to apply", GH_ParamAccess.list);
            pManager[1].Optional = true; 

            pManager.AddTextParameter("Directory Path", "D", "The directory path to save the file", GH_ParamAccess.item); // D
            pManager[2].Optional = true; 

            pManager.AddTextParameter("File Name", "N", "The new file name", GH_ParamAccess.item); // N
            pManager[3].Optional = true; 

            pManager.AddIntegerParameter("Extension", "E", "The cad extension", GH_ParamAccess.item, 0);
            pManager[4].Optional = true; 
            // Named values show DWG for 0 and DXF for 1 on the Extension input.
            global::Grasshopper.Kernel.Parameters.Param_Integer parameter = (global::Grasshopper.Kernel.Parameters.Param_Integer)pManager[4];
            parameter.AddNamedValue("DWG", 0);
            parameter.AddNamedValue("DXF", 1);

            pManager.AddBooleanParameter("Save", "S", "If true, the new file will be written or overwritten", GH_ParamAccess.item, false);
            pManager[5].Optional = true; 
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File path", "P", "The new file path location", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get the geometry
            List<IGH_Goo> geometries = new List<IGH_Goo>();
            // Geometry is the only required input; with nothing connected the solve ends before
            // any path is built.
            if (!DA.GetDataList(0, geometries))
            {
                return;
            }

            // Attributes are Optional
            List<Attribute> attributes = new List<Attribute>();
            DA.GetDataList(1, attributes);

            // Use the user file-path as default
            string filePath = string.Empty;
            bool pathExists = DA.GetData(2, ref filePath);

            // use a default name
            string fileName = DateTime.UtcNow.ToString("yyyy-dd-M_HH-mm-ss");
            bool nameExists = DA.GetData(3, ref fileName);

            // Use a default extension
            int type = 0;
            DA.GetData(4, ref type);
            string fileExtension = ".dwg";
            // Only 0 keeps .dwg; any other integer, not just 1, selects .dxf.
            if (type != 0) { fileExtension = ".dxf"; }
            
            // Check for execution
            bool execute = false;
            if (!DA.GetData(5, ref execute))
            {
                return;
            }

            // VerifyPath is called with the component and directory on every solve, including when
            // Save is false.
            GhExtensions.VerifyPath(this, filePath);

            // The parts are joined with a backslash, so directory exports and name plan give
            // exports\plan.dwg; an empty directory gives \plan.dwg.
            string newFilePath = $"{filePath}\\{fileName}{fileExtension}";

            if (execute)
            {
                RhinoDoc newDocument = GhExtensions.CompileRhDoc(geometries, attributes);
                // Export's bool result, not an exception, chooses between the path output and the
                // error message, and the temporary document is disposed right after the call
                // either way.
                bool exported = newDocument.Export(newFilePath);

                // Dispose the new rhino document
                newDocument.Dispose();

                // Send back the path of the new CAD file
                if (exported) { DA.SetData(0, newFilePath); }
                else { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not export " + newFilePath); }
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Files_DWG_01;

        public override Guid ComponentGuid => new Guid("a1027ec2-f8c1-4f61-bcae-39d050f3258c");
    }
}
