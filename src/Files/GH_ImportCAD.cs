/*
 * Passes an existing DWG or DXF file path to GhExtensions.ImportGeometry when Import is true and
 * outputs the geometry and attribute lists it returns through its out parameters. A path that is
 * missing, names no existing file or has another extension ends the solve with no outputs and no
 * message.
 */
using System;
using System.Drawing;
using System.IO;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using CORE.Toolbox.Grasshopper.Properties;

namespace CORE.Toolbox.Grasshopper.Components.Files
{
  public class GH_ImportCad : GH_Component
  {
    public GH_ImportCad()
      : base("Import CAD", "CAD In", "Import Geometry and Attributes from an Autocad Drawing DXF or DWG file", Constants.ProjectName, "Files") { }

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("FilePath", "P", "The full path to the .dwg file", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Import", "I", "If true, the file will be imported", GH_ParamAccess.item, false);
      pManager[1].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGeometryParameter("Geometry", "G", "The file's geometry", GH_ParamAccess.list);
      pManager.AddGenericParameter("Attributes", "A", "The object attributes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      string filePath = string.Empty;
      if (!DA.GetData(0, ref filePath)) return;

      bool import = false;
      DA.GetData(1, ref import);
      if (!File.Exists(filePath)) return;
      // The extension is lowercased before comparing, so "Plan.DXF" is accepted as ".dxf".
      if (Path.GetExtension(filePath).ToLowerInvariant() != ".dwg" && Path.GetExtension(filePath).ToLowerInvariant() != ".dxf") return;

      // The toggle is checked last, so with Import false the path is still validated but nothing
      // is read.
      if (import)
      {
        // import the file
        GhExtensions.ImportGeometry(filePath, out var geometryList, out var attributeList);

        DA.SetDataList(0, geometryList);
        DA.SetDataList(1, attributeList);
      }
    }

    protected override Bitmap Icon => Resources.LORVELOR_Files_DWG_A_01;

    public override Guid ComponentGuid => new Guid("08f0859b-a3c0-49c0-b5a6-b298becdc763");
  }
}
