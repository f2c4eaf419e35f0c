/*
 * Gives each component its icon bitmap through a property named after it. All 24 properties are
 * expression bodies over the one Placeholder method, so they differ only in name.
 */
using System.Drawing;

namespace CORE.Toolbox.Grasshopper.Properties
{
    // The component icons, each a blank 24 x 24 placeholder
    internal static class Resources
    {
        internal static Bitmap LORVELOR_Attr_Add_01 => Placeholder();
        internal static Bitmap LORVELOR_Attr_De_01 => Placeholder();
        internal static Bitmap LORVELOR_Attr_Graphics_01 => Placeholder();
        internal static Bitmap LORVELOR_Attr_Material_01 => Placeholder();
        internal static Bitmap LORVELOR_Attr_SaveB_01 => Placeholder();
        internal static Bitmap LORVELOR_Attr_Set_01 => Placeholder();
        internal static Bitmap LORVELOR_Clean_DupCurves_01 => Placeholder();
        internal static Bitmap LORVELOR_Clean_DupPoints_01 => Placeholder();
        internal static Bitmap LORVELOR_Clean_Nodes_01 => Placeholder();
        internal static Bitmap LORVELOR_Clean_SortCurves_01 => Placeholder();
        internal static Bitmap LORVELOR_Excel_ConditionalV_01 => Placeholder();
        internal static Bitmap LORVELOR_Excel_From_01 => Placeholder();
        internal static Bitmap LORVELOR_Excel_Settings_01 => Placeholder();
        internal static Bitmap LORVELOR_Excel_ToFast_01 => Placeholder();
        internal static Bitmap LORVELOR_Excel_To_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_3DM_A_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_DWG_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_DWG_A_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_EXP_A_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_GLTF_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_OBJ_01 => Placeholder();
        internal static Bitmap LORVELOR_Files_SVG_A_01 => Placeholder();
        internal static Bitmap LORVELOR_Path_Item_01 => Placeholder();
        internal static Bitmap LORVELOR_Path_Path_01 => Placeholder();

        /// <summary>
        /// A new bitmap is created on every read, so two reads of the same property give different
        /// objects, each owned by whoever keeps it.
        /// </summary>
        static Bitmap Placeholder() => new Bitmap(24, 24);
    }
}
