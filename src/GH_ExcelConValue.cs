/*
 * Applies one value-based conditional format to an Excel range when the Stream input is true.
 * SolveInstance reads the workbook path, sheet, range, condition type, comparison value, colour
 * and optional settings, then opens an Excel object. It applies any settings, clears the range's
 * existing conditions, adds the new one and saves, with Close in a finally block. The address
 * returned by SetConditionalValue becomes the single output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

// ReSharper disable once CheckNamespace
namespace CORE.Toolbox.Grasshopper.Components
{
    // Class to apply value based conditional formatting to an Excel range
    public class GH_ExcelConValue : GH_Component
    {
        public GH_ExcelConValue() : base("Excel Conditional Value", "XL Value", "Applies Value based Conditional Formatting to an Excel Range", Constants.ProjectName, "Excel") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Workbook Filepath", "Wb", "Path to the excel file to open. If none is provided, the open workbook will be read or a new one will be created.", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Worksheet Name", "Ws", "Worksheet name or index (starting from 1). If none is provided, the frontmost worksheet will be used", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddTextParameter("Range", "R", "An optional Range to select", GH_ParamAccess.item); // R
            pManager[2].Optional = true;

            // The Type input carries an integer that SolveInstance casts straight to
            // Excel.Conditions; the default 0 becomes the Excel.Conditions value 0.
            pManager.AddIntegerParameter("Type", "T", "The conditional formatting type", GH_ParamAccess.item, 0);
            pManager[3].Optional = true;

            // Casting to Param_Integer lets each Excel.Conditions member appear as a named value,
            // so the user picks a condition by name while the input still carries its integer.
            global::Grasshopper.Kernel.Parameters.Param_Integer parameter = (global::Grasshopper.Kernel.Parameters.Param_Integer)pManager[3];
            foreach (Excel.Conditions condition in Enum.GetValues(typeof(Excel.Conditions)))
            {
                parameter.AddNamedValue(condition.ToString(), (int)condition);
            }

            // Value is the only input not marked optional, so an unconnected Value makes
            // SolveInstance return before any Excel work.
            pManager.AddTextParameter("Value", "V", "The value to check against", GH_ParamAccess.item); // V
            pManager.AddColourParameter("Color", "C", "The conditional formatting color", GH_ParamAccess.item, System.Drawing.Color.CornflowerBlue);
            pManager[5].Optional = true;

            pManager.AddTextParameter("Settings", "O", "Excel Workbook options", GH_ParamAccess.item);
            pManager[6].Optional = true;

            pManager.AddBooleanParameter("Stream", "_S", "Write data to excel", GH_ParamAccess.item, false);
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Range Address", "R", "The range address", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Check for execution
            bool execute = false;
            // Stream has a default of false, so GetData normally succeeds; nothing is read or
            // written unless the value is true.
            if (!DA.GetData(7, ref execute)) { return; }

            if (execute)
            {
                // Filepath
                string excelWorkbookFilepath = "";
                DA.GetData(0, ref excelWorkbookFilepath);

                // WorksheestName 
                string excelWorksheetName = "";
                DA.GetData(1, ref excelWorksheetName);

                // Range 
                string excelRange = "";
                DA.GetData(2, ref excelRange);
                // Conditional value
                string excelValue = "";
                // Value, Type and Color each end the solve if missing; Type and Color have
                // defaults, so in practice an unset Value is what stops here.
                if (!DA.GetData(4, ref excelValue)) { return; }

                // Conditional on operator
                int excelConType = 0;
                if (!DA.GetData(3, ref excelConType)) { return; }

                // Lastly Color
                System.Drawing.Color clr = System.Drawing.Color.CornflowerBlue;
                if (!DA.GetData(5, ref clr)) { return; }


                string settings = "";
                // useSetting records whether the optional Settings text arrived, so SetSettings is
                // only called when something was supplied.
                bool useSetting = DA.GetData(6, ref settings);

                Excel excel = new Excel(excelWorkbookFilepath, excelWorksheetName);
                string rangeAddress;

                // Close sits in finally so it runs even if a settings, condition or save call
                // throws; the exception then leaves SolveInstance before the output is set.
                try
                {
                    if (useSetting) { excel.SetSettings(settings); }

                    // ClearConditions is called on the same range string before the new condition
                    // is added, and both happen before Save.
                    excel.ClearConditions(excelRange);

                    rangeAddress = excel.SetConditionalValue(excelRange, (Excel.Conditions)excelConType, excelValue, clr);

                    excel.Save();
                }
                finally { excel.Close(); }

                // Only reached when every call in the try succeeded, which is why the compiler
                // treats rangeAddress as assigned here.
                DA.SetData(0, rangeAddress);
            }
        }

        protected override System.Drawing.Bitmap Icon => CORE.Toolbox.Grasshopper.Properties.Resources.LORVELOR_Excel_ConditionalV_01;

        public override Guid ComponentGuid => new Guid("673997b0-f2dc-4f4c-a7c9-ca4bc2e6f939");
    }
}
