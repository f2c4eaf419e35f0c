/*
 * Four Grasshopper components that build or read the plugin's Attribute objects. Each setter
 * starts from an optional incoming Attribute, or a fresh one when none is wired, and passes it
 * through the Attribute constructor. It then overwrites only the fields whose inputs actually
 * received data and emits the result on its single output. The deconstruct component goes the
 * other way, unpacking name, layer, groups and user-string pairs into lists. Layer handling uses
 * the active Rhino document: names are checked against its layer table when assembling, and an
 * index is resolved through it when deconstructing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using CORE.Toolbox.Grasshopper.Properties;

namespace CORE.Toolbox.Grasshopper.Components.Attributes
{
  /// <summary>
  /// Builds an Attribute from name, layer, groups and key/value inputs; output is produced only
  /// when the key and value inputs agree.
  /// </summary>
  public class GH_AssembleAttributes : GH_Component
  {
    public GH_AssembleAttributes()
      : base("Construct Attributes", "Attributes", "Construct or update Attributes from key values pairs", Constants.ProjectName, "Document") { }

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Every input is marked optional so the component solves with any subset wired; an absent
      // input leaves its matching field untouched.
      pManager.AddGenericParameter("Attribute", "*A", "An optional attribute object to update. If empty a new attribute object will be created.", GH_ParamAccess.item);
      pManager[0].Optional = true;
      pManager.AddTextParameter("Name", "N", "Change geometry name", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddTextParameter("Layer", "L", "Move geometry to an existing layer", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Groups", "G", "Assign / update group IDs", GH_ParamAccess.list);
      pManager[3].Optional = true;
      pManager.AddTextParameter("Keys", "K", "Attribute keys", GH_ParamAccess.list);
      pManager[4].Optional = true;
      pManager.AddTextParameter("Values", "V", "Attribute values", GH_ParamAccess.list);
      pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "A", "A CORE Attribute object", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // This default instance is what remains if input 0 has no data, because GetData leaves the
      // ref target unchanged when it returns false.
      Attribute att = new Attribute();
      DA.GetData(0, ref att);
      // Later assignments are made on the Attribute constructed here from the fetched one, not on
      // the fetched reference itself.
      att = new Attribute(att);

      string name = string.Empty;
      string layer = string.Empty;
      List<string> groups = new List<string>();
      List<string> keys = new List<string>();
      List<string> values = new List<string>();

      bool hasName = DA.GetData(1, ref name);
      if (hasName) att.Name = name;
      // HasName is overwritten on every solve: with no name wired it becomes false even if the
      // incoming attribute carried a name.
      att.HasName = hasName;

      bool hasLayer = DA.GetData(2, ref layer);
      if (hasLayer)
      {
        // The lookup only decides whether to emit a remark; an unknown name is still stored, so
        // "Walls" with no such layer gives a remark plus LayerName = "Walls".
        Layer active = RhinoDoc.ActiveDoc.Layers.FindName(layer);
        if (active == null)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Layer \"" + layer + "\" is not in the current document and will be a new layer");
        }
        att.LayerName = layer;
      }

      bool hasGroups = DA.GetDataList(3, groups);

      bool hasKeys = DA.GetDataList(4, keys);
      bool hasValues = DA.GetDataList(5, values);
      
      // A supplied list replaces the groups wholesale rather than merging with the existing ones.
      if(hasGroups) att.Groups = groups;

      // Exactly one of Keys or Values has data: warn and set no output. When neither has data,
      // both flags are false and both lists are empty, so the else branch runs with zero
      // iterations and the attribute is still output.
      if (hasKeys != hasValues) 
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "To add User Data to attributes both Keys and Values must be provided"); 
      } 
      
      else if (keys.Count != values.Count)
      {
        // Reached when both lists arrived but differ in length, e.g. 3 keys and 2 values; as with
        // the previous warning, the output stays empty.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Keys and Values must have the same count");
      }

      else
      {
        // Pairs are matched by position, so keys[i] receives values[i].
        for(int i = 0; i < keys.Count; i++)
        {
          string key = keys[i];
          string value = values[i];

          att.SetUserString(key, value);
        }

        // SetData sits inside the else branch, which is why either warning leaves the output
        // without data.
        DA.SetData(0, att);
      }
    }

    protected override Bitmap Icon => Resources.LORVELOR_Attr_Add_01;

    public override Guid ComponentGuid => new Guid("4371ddfd-a93a-4a14-9c42-e295c6c53c09");
  }

  /// <summary>
  /// Unpacks an Attribute into a name, a layer name, a group list and two parallel key/value lists.
  /// </summary>
  public class GH_DeAttribute : GH_Component
  {
    public GH_DeAttribute() 
      : base("Deconstruct Attributes", "DeAttr", "Deconstructs attribute into User String key value pairs and layer name", Constants.ProjectName, "Document") { }

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "A", "A CORE Attribute object", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "Geometry name", GH_ParamAccess.item);
      pManager.AddTextParameter("Layer", "L", "Geometry layer name", GH_ParamAccess.item);
      pManager.AddTextParameter("Groups", "G", "The group names", GH_ParamAccess.list);
      pManager.AddTextParameter("Keys", "K", "Attribute keys", GH_ParamAccess.list);
      pManager.AddTextParameter("Values", "V", "Attribute values", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Attribute att = new Attribute();
      DA.GetData(0, ref att);
      att = new Attribute(att);
      List<string> groups = new List<string>();
      List<string> keys = new List<string>();
      List<string> values = new List<string>();

      // Groups are only read when HasGroups is true; otherwise the Groups output is an empty list.
      if (att.HasGroups)
      {
        foreach (string s in att.Groups)
        {
          groups.Add(s);
        }
      }

      // Keys and values are appended in the same loop, so index i of both output lists belongs to
      // one pair.
      foreach (string key in att.GetUserStrings().Keys)
      {
        keys.Add(key);
        values.Add(att.GetUserStrings()[key]);
      }

      // The layer is looked up from the attribute's index in the active document on every solve,
      // though the result is used only when LayerName is null or empty.
      Layer lay = RhinoDoc.ActiveDoc.Layers.FindIndex(att.LayerIndex);

      DA.SetData(0, att.Name);
      // A stored LayerName wins over the document lookup, so an attribute assembled with a
      // not-yet-existing layer name still reports that name.
      DA.SetData(1, string.IsNullOrEmpty(att.LayerName) ? lay.Name : att.LayerName);
      DA.SetDataList(2, groups);
      DA.SetDataList(3, keys);
      DA.SetDataList(4, values);
    }

    protected override Bitmap Icon => Resources.LORVELOR_Attr_De_01;

    public override Guid ComponentGuid => new Guid("b883e3c4-b952-464c-8602-a29e500d657d");
  }

  /// <summary>
  /// Sets stroke color, stroke weight, stroke pattern and object color on an Attribute.
  /// </summary>
  public class GH_SetGraphics : GH_Component
  {
    public GH_SetGraphics() 
      : base("Set Graphics", "Set Graphic", "Sets the drawn graphics associated with a document object", Constants.ProjectName, "Document") { }

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "*A", "An optional attribute object to update. If empty a new attribute object will be created.", GH_ParamAccess.item);
      pManager[0].Optional = true;
      pManager.AddColourParameter("Stroke Color", "S", "The stroke color", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddNumberParameter("Stroke Weight", "W", "The stroke weight", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddNumberParameter("Stroke Pattern", "P", "The stroke pattern", GH_ParamAccess.list);
      pManager[3].Optional = true;
      pManager.AddColourParameter("Object Color", "O", "The object color, or fill color for SVG exports", GH_ParamAccess.item);
      pManager[4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "A", "A CORE Attribute object", GH_ParamAccess.item);

    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Attribute att = new Attribute();
      DA.GetData(0, ref att);
      att = new Attribute(att);

      // These initial values only serve as ref targets; a field changes only when its input
      // returned data, so an unwired input never writes Black or 1.0.
      Color strC = Color.Black;
      if (DA.GetData(1, ref strC)) att.StrokeColor = strC;

      double strW = 1.0;
      if (DA.GetData(2, ref strW)) att.StrokeWeight = strW;

      List<double> strP = new List<double>();
      // Pattern numbers are joined with the invariant culture, so [2.5, 1] becomes "2.5,1" on
      // every locale instead of "2,5,1" where the comma is the decimal separator.
      if (DA.GetDataList(3, strP)) att.StrokePattern = string.Join(",", strP.ConvertAll(p => p.ToString(CultureInfo.InvariantCulture)));

      Color objC = Color.Black;
      if (DA.GetData(4, ref objC)) att.ObjColor = objC;

      // Unlike the assemble component, this one always sets its output.
      DA.SetData(0, att);
    }

    protected override Bitmap Icon => Resources.LORVELOR_Attr_Graphics_01;

    public override Guid ComponentGuid => new Guid("a9fb9240-717a-46db-8d4d-3f6cf8f301f2");
  }

  /// <summary>
  /// Sets diffuse and emissive colors plus roughness, metalness and opacity on an Attribute.
  /// </summary>
  public class GH_SetMaterial : GH_Component
  {
    public GH_SetMaterial()
      : base("Set Material", "Set Material", "Sets the material associated with a document object", Constants.ProjectName, "Document") { }

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "*A", "An optional attribute object to update. If empty a new attribute object will be created.", GH_ParamAccess.item);
      pManager[0].Optional = true;
      pManager.AddColourParameter("Diffuse Color", "D", "The base color", GH_ParamAccess.item);
      pManager[1].Optional = true;
      // The 0.0 to 1.0 ranges in these descriptions are not checked in SolveInstance; numbers are
      // stored as given.
      pManager.AddNumberParameter("Roughness", "R", "Roughness of the surface from 0.0 mirror to 1.0 diffuse", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddNumberParameter("Metalness", "M", "Metalness of the surface from 0.0 stone to 1.0 metal", GH_ParamAccess.item);
      pManager[3].Optional = true;
      pManager.AddNumberParameter("Opacity", "O", "The opacity of the surface from 0.0 transparent to 1.0 opaque", GH_ParamAccess.item);
      pManager[4].Optional = true;
      pManager.AddColourParameter("Emissive Color", "E", "The fill color", GH_ParamAccess.item);
      pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Attribute", "A", "A CORE Attribute object", GH_ParamAccess.item);

    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Attribute att = new Attribute();
      DA.GetData(0, ref att);
      att = new Attribute(att);

      // Wheat and the 1.0 values are placeholders only; none reaches the attribute unless the
      // matching input supplied data.
      Color diff = Color.Wheat;
      if (DA.GetData(1, ref diff)) att.Diffuse = diff; 

      double rough = 1.0;
      if (DA.GetData(2, ref rough)) att.Roughness = rough;

      double metal = 1.0;
      if (DA.GetData(3, ref metal)) att.Metalness = metal;

      double opaq = 1.0;
      if (DA.GetData(4, ref opaq)) att.Opacity = opaq;

      Color emis = Color.Black;
      if (DA.GetData(5, ref emis)) att.Emissive = emis;

      DA.SetData(0, att);
    }

    protected override Bitmap Icon => Resources.LORVELOR_Attr_Material_01;

    public override Guid ComponentGuid => new Guid("0fa1bb0a-393b-4766-abd3-0b3e2feb4954");
  }
}
