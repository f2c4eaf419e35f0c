/*
 * Gives the host the plug-in's name, description and fixed Id; the example program prints Name and
 * Description in its usage text.
 */
using System;
using Grasshopper.Kernel;

namespace CORE.Toolbox.Grasshopper
{
    public class ToolboxInfo : GH_AssemblyInfo
    {
        public override string Name => "CORE Toolbox";

        public override string Description => "Components for data trees, geometry clean-up, object attributes, Excel workbooks and file import/export";

        public override Guid Id => new Guid("5b0f7d2e-8c4a-4f1e-9a63-2d7c1e4b8f90");
    }
}
