/*
 * Reads a worksheet or range into a text tree when Stream is true. SolveInstance gathers the
 * optional path, sheet, range and settings plus the Live flag, then opens an Excel object and
 * applies settings if given. It takes the data with GetData and optionally calls GoLive with this
 * component. Save and Clear follow, and Close runs in a finally block. The resulting GH_Structure
 * goes out unchanged as a tree where, per the output description, each row is a branch.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

// ReSharper disable once CheckNamespace
namespace CORE.Toolbox.Grasshopper.Components
{
    // Class to read data from an excel sheet and output a grid of data
    public class GH_ExcelRead : GH_Component
    {
        public GH_ExcelRead() : base("Read From Excel", "XL In", "Read data from an Excel worksheet", Constants.ProjectName, "Excel") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Workbook Filepath", "Wb", "Path to the excel file to open. If none is provided, the open workbook will be read or a new one will be created.", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Worksheet Name", "Ws", "Worksheet name or index (starting from 1). If none is provided, the frontmost worksheet will be used", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddTextParameter("Range", "R", "An optional Range to select", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddBooleanParameter("Live", "L", "If true, any changes to the contents of the sheet will update this component", GH_ParamAccess.item, false);
            pManager[3].Optional = true;

            pManager.AddTextParameter("Settings", "O", "Excel Workbook options", GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddBooleanParameter("Stream", "_S", "True to Read data from excel", GH_ParamAccess.item, false);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Tree access is needed because the data comes back as a GH_Structure of branches, not
            // a flat list.
            pManager.AddTextParameter("Data", "D", "The data ready by row. Each Row is a branch with columns in a list.", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Check for execution
            bool execute = false;
            if (!DA.GetData(5, ref execute)) { return; }

            if (execute)
            {
                // Filepath
                string excelWorkbookFilepath = "";
                DA.GetData(0, ref excelWorkbookFilepath);

                // WorksheestName 
                string excelWorksheetName = "";
                DA.GetData(1, ref excelWorksheetName);

                // Get an optional range
                string excelRange = "";
                DA.GetData(2, ref excelRange);

                // Get the optional settings
                string excelSettings = "";
                // useSettings is false when no Settings text arrives, which skips SetSettings.
                bool useSettings = DA.GetData(4, ref excelSettings);

                // Get the live update flag
                bool getLive = false;
                // Live has a default of false, so this return triggers only if the input holds no
                // value at all.
                if (!DA.GetData(3, ref getLive)) { return; }

                Excel excel = new Excel(excelWorkbookFilepath, excelWorksheetName);
                GH_Structure<GH_String> data;
                // Close sits in finally so the Excel object is closed even when reading fails; a
                // failure then skips SetDataTree.
                try
                {
                    if (useSettings) { excel.SetSettings(excelSettings); }

                    // The data is captured before GoLive, Save and Clear run, so the output holds
                    // the values as read.
                    data = excel.GetData(excelRange);
                    // GoLive receives this component only when Live is true; with Live false the
                    // component reads once per solve.
                    if (getLive) { excel.GoLive(this); }

                    excel.Save();
                    excel.Clear();
                }
                finally { excel.Close(); }

                DA.SetDataTree(0, data);
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Excel_From_01;

        public override Guid ComponentGuid => new Guid("a803847f-e2eb-4bac-a8f3-bc57e7d55caa");
    }
}
