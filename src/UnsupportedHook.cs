/*
 * Declares two enums: InputType, naming four input kinds, and State, with Idle and Running.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;

namespace CORE.Toolbox.Grasshopper.Components
{
  public enum InputType
  {
    Unsupported,
    Slider,
    Panel,
    ValueList
  }

  public enum State
  {
    Idle,
    Running
  }
}
