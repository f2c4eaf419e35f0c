/*
 * Accepts any file whose extension matches a member of Constants.Extensions and imports it through
 * GhExtensions.ImportGeometry when Import is true. It applies the same path, existence and toggle
 * checks as the other import components. Its exposure is hidden, so it does not appear on the
 * component toolbar.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using CORE.Toolbox.Grasshopper.Properties;
using System.IO;

namespace CORE.Toolbox.Grasshopper.Components.Files
{
  public class GH_ImportFile : GH_Component
  {
    public GH_ImportFile() 
      : base("Import File", "File In", "Description", Constants.ProjectName, "Files") {}

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("FilePath", "P", "The full path to the .obj file", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Import", "I", "If true, the file will be imported", GH_ParamAccess.item, false);
      pManager[1].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGeometryParameter("Geometry", "G", "The files geometry", GH_ParamAccess.list);
      pManager.AddGenericParameter("Attributes", "A", "The object attributes", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Check File
      string filePath = string.Empty;
      if (!DA.GetData(0, ref filePath)) return;

      bool import = false;
      DA.GetData(1, ref import);
      if (!File.Exists(filePath)) return;

      // check ext.
      string extension = Path.GetExtension(filePath).ToLowerInvariant();
      var ValidExtension = false;
      foreach (Constants.Extensions ext in Enum.GetValues(typeof(Constants.Extensions)))
      {
        // Each enum name is turned into an extension by trimming leading underscores and adding a
        // dot, so a member named _obj would match ".obj". Only the file's extension is lowercased,
        // so an enum name containing uppercase letters can never match.
        if ("." + ext.ToString().TrimStart('_') == extension) ValidExtension = true;
      }

      // An unlisted extension ends the solve with no output and no message.
      if (!ValidExtension) return;

      if (import)
      {
        // import the file
        GhExtensions.ImportGeometry(filePath, out var geometryList, out var attributeList);

        DA.SetDataList(0, geometryList);
        DA.SetDataList(1, attributeList);
      }
    }

    protected override Bitmap Icon => Resources.LORVELOR_Files_EXP_A_01;

    public override Guid ComponentGuid => new Guid("e0b184c3-4465-44ec-84a7-5fb9637bbbcd");
  }
}
