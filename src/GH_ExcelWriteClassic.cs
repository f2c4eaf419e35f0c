/*
 * Writes a Grasshopper tree of text to a worksheet when Stream is true. It reads the same path,
 * sheet, start address and settings inputs as the attribute writer, then turns each branch of the
 * tree into one row of a List<List<GH_String>>. That grid goes to Excel.SetData after settings and
 * Clear. Close runs in a finally block, and the output is the start address joined to the address
 * SetData returns.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

// ReSharper disable once CheckNamespace
namespace CORE.Toolbox.Grasshopper.Components
{
    // Class to write data to an Excel sheet
    public class GH_ExcelWriteClassic : GH_Component
    {
        public GH_ExcelWriteClassic() : base("Write To Excel Classic", "XL Out*", "Write data to an Excel worksheet", Constants.ProjectName, "Excel") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
       

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Workbook Filepath", "Wb", "Path to the excel file to open. If none is provided, the open workbook will be read or a new one will be created.", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Worksheet Name", "Ws", "Worksheet name or index (starting from 1). If none is provided, the frontmost worksheet will be used", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddTextParameter("Data", "D", "A datatree of text values", GH_ParamAccess.tree);
            pManager[2].Optional = true;

            pManager.AddTextParameter("Location Address", "A", "The starting address", GH_ParamAccess.item, "A1");
            pManager[3].Optional = true;

            pManager.AddTextParameter("Settings", "O", "Excel Workbook options", GH_ParamAccess.item);
            pManager[4].Optional = true;
            
            pManager.AddBooleanParameter("Stream", "_S", "Write data to excel", GH_ParamAccess.item, false);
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
                GH_Structure<GH_String> data;
                List<List<GH_String>> grid = new List<List<GH_String>>();
                // A missing tree ends the solve before the grid is built or an Excel object is
                // created.
                if (!DA.GetDataTree(2, out data)) { return; }

                // Branches are taken in the tree's own order, so branch {0} becomes the first row
                // and branch {1} the second; this matches the row-per-branch layout of the read
                // component's output, and an empty branch gives an empty row.
                foreach (List<GH_String> row in data.Branches) { grid.Add(row); }

                Excel excel = new Excel(excelWorkbookFilepath, excelWorksheetName);
                string rangeAddress;
                try
                {
                    if (useSettings) { excel.SetSettings(settings); }

                    excel.Clear();
                    // The grid, not the tree, is handed to SetData, after Clear and after any
                    // settings.
                    rangeAddress = excel.SetData(grid, excelStart);

                    excel.Save();
                }
                finally { excel.Close(); }

                // For a start of B2 and a returned D5 the output is B2:D5.
                DA.SetData(0, $"{excelStart}:{rangeAddress}");
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Excel_ToFast_01;

        public override Guid ComponentGuid => new Guid("5fd2ddbd-369f-41b5-a7e2-ce0b55d5c439");
    }
}
