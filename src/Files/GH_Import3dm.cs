/*
 * Reads a Rhino .3dm file from a path once the Import toggle is true and outputs its objects'
 * geometry and attributes as two lists. The file is opened with File3dm.Read inside a using block,
 * and each object's geometry and attributes are taken out before the file is disposed. The layer
 * name is resolved against the file's own layer table, not against the active document.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;
using Rhino.FileIO;
using Rhino.Geometry;
using CORE.Toolbox.Grasshopper.Properties;
using Rhino.DocObjects;

namespace CORE.Toolbox.Grasshopper.Components.Files
{
  public class GH_Import3dm : GH_Component
  {
    public GH_Import3dm()
      : base("Import 3DM", "3DM In", "Import Geometry and Attributes from a Rhino 3D Model file", Constants.ProjectName, "Files") { }

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("FilePath", "P", "The full path to the .3dm file", GH_ParamAccess.item);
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
      // Without a path nothing is output; a missing file below also returns silently, with no
      // message.
      if (!DA.GetData(0, ref filePath)) return;

      bool import = false;
      DA.GetData(1, ref import);
      if (!File.Exists(filePath)) return;

      if (import)
      {
        // import the file
        List<GeometryBase> GeometryList = new List<GeometryBase>();
        List<Attribute> AttributeList = new List<Attribute>();
        using (File3dm file3Dm = File3dm.Read(filePath))
        {
          if (file3Dm == null)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not read " + filePath);
            return;
          }
          foreach (File3dmObject o in file3Dm.Objects)
          {
            if (o.Geometry != null)
            {
              // Duplicate gives geometry that is independent of file3Dm, which is disposed when
              // the using block ends.
              GeometryList.Add(o.Geometry.Duplicate());
            }
            // An attribute is added for every object, while geometry is skipped when null, so the
            // two lists line up only if every object has geometry. The ?. yields a null LayerName
            // when the index is not found among the file's layers.
            AttributeList.Add(new Attribute(o.Attributes) { LayerName = file3Dm.AllLayers.FindIndex(o.Attributes.LayerIndex)?.Name });
          }
        }

        DA.SetDataList(0, GeometryList);
        DA.SetDataList(1, AttributeList);
      }
    }

    protected override Bitmap Icon => Resources.LORVELOR_Files_3DM_A_01;

    public override Guid ComponentGuid => new Guid("29c0cbd0-eca5-4b7a-929a-1ae6fbe466d7");
  }
}
