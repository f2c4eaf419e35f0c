/*
 * Writes a list of Attribute objects to a worksheet, starting at a given address, when Stream is
 * true. SolveInstance collects the path, start address, sheet and optional settings, and returns
 * early if the Attributes list yields nothing. It then opens an Excel object, applies settings,
 * calls Clear, writes with SetData and saves, with Close in a finally block. The output joins the
 * start address and the address SetData returns into one range string.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

// ReSharper disable once CheckNamespace
namespace CORE.Toolbox.Grasshopper.Components
{
    // Class to write data to an Excel sheet
    public class GH_ExcelWrite : GH_Component
    {
        public GH_ExcelWrite() : base("Write To Excel", "XL Out", "Write attributes to an Excel worksheet", Constants.ProjectName, "Excel") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Workbook Filepath", "Wb", "Path to the excel file to open. If none is provided, the open workbook will be read or a new one will be created.", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Worksheet Name", "Ws", "Worksheet name or index (starting from 1). If none is provided, the frontmost worksheet will be used", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddGenericParameter("Attributes", "D", "A list of core attributes to write", GH_ParamAccess.list);
            pManager[2].Optional = true;

            // A1 is both the input default and the local fallback, so the start address is A1
            // unless the user supplies another.
            pManager.AddTextParameter("Location Address", "A", "The starting address", GH_ParamAccess.item, "A1");
            pManager[3].Optional = true;

            pManager.AddTextParameter("Settings", "O", "Excel Workbook options", GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddBooleanParameter("Stream", "_S", "True to Write data to Excel", GH_ParamAccess.item, false);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Range Address", "R", "The range address", GH_ParamAccess.item);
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
                
                // Starting address 
                string excelStart = "A1";
                DA.GetData(3, ref excelStart);

                // WorksheestName 
                string excelWorksheetName = "";
                DA.GetData(1, ref excelWorksheetName);
                
                string settings = "";
                bool useSettings = DA.GetData(4, ref settings);

                // Values last
                List<Attribute> attributes = new List<Attribute>();
                // Attributes is marked optional, but an empty or unconnected list still ends the
                // solve here, before any Excel object is created.
                if (!DA.GetDataList(2, attributes)) { return; }

                Excel excel = new Excel(excelWorkbookFilepath, excelWorksheetName);
                string rangeAddress;
                try
                {
                    if (useSettings) { excel.SetSettings(settings); }

                    // Clear runs before SetData on every write, after any settings have been
                    // applied.
                    excel.Clear();
                    rangeAddress = excel.SetData(attributes, excelStart);

                    excel.Save();
                }
                finally { excel.Close(); }

                // SetData's return is placed after the colon, so a start of A1 and a returned C4
                // produce A1:C4.
                DA.SetData(0, $"{excelStart}:{rangeAddress}");
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Excel_To_01;

        public override Guid ComponentGuid => new Guid("1868ba81-ceca-4520-8eb6-f324e31a40f0");
    }
}
