/*
 * Writes a list of attributes to a JSON or CSV file when the Save input is true, then outputs the
 * written file's path. The directory, file name and format inputs are optional. The name falls
 * back to a UTC timestamp. Format 0 selects JSON, and any other value selects CSV. The directory
 * is passed to VerifyPath before the file path is built. Writing uses File.WriteAllText, which
 * replaces any existing file with the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;

namespace CORE.Toolbox.Grasshopper.Components
{
    public class GH_SaveAttributes : GH_Component
    {
        public GH_SaveAttributes() : base("Save Attributes", "Save Attr", "Saves attributes to a JSON or CSV file", Constants.ProjectName, "Document") { }
        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "The attributes to apply", GH_ParamAccess.list);
            pManager.AddTextParameter("Directory Path", "D", "The directory path to save the file", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("File Name", "N", "The new file name", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddIntegerParameter("Format", "F", "The export format", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddBooleanParameter("Save", "S", "If true, the new file will be written or overwritten", GH_ParamAccess.item, false);
            pManager[4].Optional = true;

            // The cast gives the format input named values, so JSON and CSV can be picked instead
            // of typing 0 or 1. It relies on AddIntegerParameter having created a Param_Integer.
            var param = (global::Grasshopper.Kernel.Parameters.Param_Integer)pManager[3];
            param.AddNamedValue("JSON", 0);
            param.AddNamedValue("CSV", 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File path", "P", "The new file path location", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var attributeList = new List<Attribute>();
            DA.GetDataList(0, attributeList);

            var path = string.Empty;
            var hasDir = DA.GetData(1, ref path);

            // The fallback name holds year, day, month and time in that order, with the day placed
            // before the month. A connected name replaces it.
            var name = DateTime.UtcNow.ToString("yyyy-dd-M_HH-mm-ss");
            var hasName = DA.GetData(2, ref name);

            var format = 0;
            DA.GetData(3, ref format);

            var confirm = false;
            // Save is optional and defaults to false. If it cannot be read, nothing is written and
            // the output stays unset.
            if (!DA.GetData(4, ref confirm)) return;

            this.VerifyPath(path);
            // The directory and name are joined with a backslash. The extension is appended below
            // according to the format.
            var newFile = path + "\\" + name;

            // When Save is false, no file is written and the output path is left unset. The path
            // appears only on a run that writes.
            if (confirm)
            {
                //Write using JSON
                if (format == 0)
                {
                    //Set file name and extension
                    newFile = newFile + ".json";

                    //Write new file
                    System.IO.File.WriteAllText(newFile, attributeList.ToJson());
                }

                //Write using CSV
                else
                {
                    //Set file name and extension
                    newFile = newFile + ".csv";

                    //Write new file
                    System.IO.File.WriteAllText(newFile, attributeList.ToCsv());
                }

                //Set outputs
                DA.SetData(0, newFile);
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.LORVELOR_Attr_SaveB_01;
        public override Guid ComponentGuid => new Guid("e96082f8-9bb1-438c-ae58-4e1267c7090a");
    }
}
