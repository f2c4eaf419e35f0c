/*
 * Holds the project name and the file extensions, with 3dm prefixed by an underscore so it can be
 * an identifier.
 */
namespace CORE.Toolbox.Grasshopper
{
    public static class Constants
    {
        public const string ProjectName = "CORE";

        // The file extensions GH_ImportFile accepts
        public enum Extensions
        {
            _3dm,
            dwg,
            dxf,
            obj,
            svg
        }
    }
}
