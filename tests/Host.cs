/*
 * Run fills a component's inputs and solves it, and Tree builds the data trees it takes. Output
 * and Out read results back, and TempDir gives each test its own folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace CORE.Toolbox.Tests
{
    // Sets a component's inputs and solves it, the way the host (and the example) does
    static class Host
    {
        public static T Run<T>(T component, params (string nick, object value)[] inputs) where T : GH_Component
        {
            foreach (var (nick, value) in inputs)
            {
                // Single throws when no input, or more than one, has this nickname. Inputs that
                // are not named stay empty.
                var input = component.Params.Input.Single(p => p.NickName == nick);
                // A tree is used as it is. Any other enumerable except a string becomes one branch
                // of its items, and anything else becomes a single item in branch 0.
                var data = value as IGH_Structure ?? Tree(value is IEnumerable list && !(value is string) ? list.Cast<object>().ToArray() : new[] { value });
                foreach (var path in data.Paths)
                {
                    var index = 0;
                    foreach (var item in data.get_Branch(path)) input.AddVolatileData(path, index++, item);
                }
            }
            component.ComputeData();
            return component;
        }

        public static GH_Structure<object> Tree(params object[][] branches)
        {
            var tree = new GH_Structure<object>();
            for (var b = 0; b < branches.Length; b++)
                foreach (var item in branches[b]) tree.Append(item, new GH_Path(b));
            return tree;
        }

        public static IGH_Structure Output(this GH_Component component, string nick)
        {
            return component.Params.Output.Single(p => p.NickName == nick).VolatileData;
        }

        // The output's items, or those of its nth branch
        public static List<object> Out(this GH_Component component, string nick, int branch = -1)
        {
            var data = component.Output(nick);
            // The branch number is a position in Paths, not a path number. AllData(true) skips
            // nulls, and ScriptVariable unwraps each goo to its plain value.
            var items = branch < 0 ? data.AllData(true) : data.get_Branch(data.Paths[branch]).Cast<IGH_Goo>();
            return items.Select(goo => goo.ScriptVariable()).ToList();
        }

        public static string TempDir()
        {
            // Uses a random name under temp/core-tests, and the folder is not deleted here.
            var dir = Path.Combine(Path.GetTempPath(), "core-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
