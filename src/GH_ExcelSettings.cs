/*
 * Builds one comma-separated settings string from four boolean toggles. Each toggle defaults to
 * false and is written as key:value with a lowercase true or false, always in the order
 * clearValues, clearFormatting, save, close. This text matches the Settings input of the Excel
 * components, which pass it to Excel.SetSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;

namespace CORE.Toolbox.Grasshopper.Components
{
    // Class to compose text based settings for Excel workbooks
    public class GH_ExcelSettings : GH_Component
    {
        public GH_ExcelSettings() : base("Excel Settings", "XL Settings", "Sets optional settings for workbooks and worksheets.", Constants.ProjectName, "Excel") { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Clear Values", "V", "Clear the content of a Worksheet", GH_ParamAccess.item, false);
            pManager[0].Optional = true;

            pManager.AddBooleanParameter("Clear Formatting", "F", "Clear the formatting of a Worksheet", GH_ParamAccess.item, false);
            pManager[1].Optional = true;

            pManager.AddBooleanParameter("Save", "S", "Save the Worksheet", GH_ParamAccess.item, false);
            pManager[2].Optional = true;

            pManager.AddBooleanParameter("Close", "C", "Close the Worksheet", GH_ParamAccess.item, false);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Excel Settings", "O", "Text based settings", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<string> settings = new List<string>();

            bool clearValues = false;
            DA.GetData(0, ref clearValues);
            // bool.ToString gives True or False, so ToLower yields true or false; each key is
            // written even when its value is false.
            settings.Add("clearValues:" + clearValues.ToString().ToLower());

            bool clearFormatting = false;
            DA.GetData(1, ref clearFormatting);
            settings.Add("clearFormatting:" + clearFormatting.ToString().ToLower());

            bool save = false;
            DA.GetData(2, ref save);
            settings.Add("save:" + save.ToString().ToLower());

            bool close = false;
            DA.GetData(3, ref close);
            settings.Add("close:" + close.ToString().ToLower());

            // With only Save set to true the output is
            // clearValues:false,clearFormatting:false,save:true,close:false.
            DA.SetData(0, string.Join(",", settings));
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Excel_Settings_01;

        public override Guid ComponentGuid => new Guid("2a28aed9-336f-43a3-aa4e-50c2747f3623");
    }
}
