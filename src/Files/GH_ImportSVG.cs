/*
 * Imports geometry from an existing .svg file through GhExtensions.ImportGeometry when Import is
 * true, outputting the returned geometry and attribute lists. It differs from the CAD importer
 * only in the single accepted extension.
 */
using System;
using System.Drawing;
using System.IO;
using Grasshopper.Kernel;
using CORE.Toolbox.Grasshopper.Properties;

namespace CORE.Toolbox.Grasshopper.Components.Files
{
  public class GH_ImportSvg : GH_Component
  {
    public GH_ImportSvg()
      : base("Import SVG", "SVG In", "Import Geometry from a Scalable Vector Graphics file", Constants.ProjectName, "Files") { }
   
    public override GH_Exposure Exposure => GH_Exposure.senary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("FilePath", "P", "The full path to the .svg file", GH_ParamAccess.item);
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
      // The check is case-insensitive, so "Drawing.SVG" passes; any other extension ends the solve
      // silently.
      if (Path.GetExtension(filePath).ToLowerInvariant() != ".svg") return;

      // Validation runs even with Import false, but the file is read only when the toggle is true.
      if (import)
      {
        // import the file
        GhExtensions.ImportGeometry(filePath, out var geometryList, out var attributeList);

        DA.SetDataList(0, geometryList);
        DA.SetDataList(1, attributeList);
      }
    }

    protected override Bitmap Icon => Resources.LORVELOR_Files_SVG_A_01;

    public override Guid ComponentGuid => new Guid("a430e691-0fcb-4bc7-8317-e7627c79fa53");
  }
}
