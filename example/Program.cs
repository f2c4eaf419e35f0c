// The host's part, as Grasshopper does it on its canvas: loads the plug-in, creates a component by name,
// sets its inputs from text, solves it and prints its messages and outputs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;

namespace Example
{
    static class Program
    {
        /// <summary>
        /// Runs the components named on the command line one after another, each solved as soon as
        /// its inputs are set. It returns 1 for the usage text, an unknown component name or an
        /// unknown input, and 0 otherwise.
        /// </summary>
        static int Main(string[] args)
        {
            Assembly plugin = Assembly.Load("CORE.Toolbox.Grasshopper");
            List<Type> types = plugin.GetTypes().Where(t => !t.IsAbstract).ToList();
            // First throws when the plug-in holds no concrete GH_AssemblyInfo type; its Name and
            // Description appear only in the usage text.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            List<Type> components = types.Where(t => typeof(GH_Component).IsAssignableFrom(t)).ToList();

            List<string> arguments = args.ToList();
            // The document option is recognised only as the first two arguments, and both are
            // removed before the component runs are split.
            bool showDoc = arguments.Count > 1 && arguments[0] == "--doc";
            if (showDoc)
            {
                // The file is imported into the active document before any component runs, so
                // components that read that document see its objects.
                RhinoDoc.ActiveDoc.Import(arguments[1]);
                arguments.RemoveRange(0, 2);
            }

            // This tests the original args, so the usage text shows only for an empty command
            // line; with just --doc FILE no component runs and only the document listing is
            // printed.
            if (args.Length == 0)
            {
                Console.WriteLine(info.Name + ": " + info.Description);
                Console.WriteLine("usage: Example.exe [--doc FILE.3dm] \"Component\" [NICK=value ...] [-- \"Component\" ...]");
                // Every component type is instantiated just to read its names and input nicknames,
                // sorted by subcategory.
                foreach (var component in components.Select(t => (GH_Component)Activator.CreateInstance(t)).OrderBy(c => c.SubCategory))
                    Console.WriteLine("  " + component.SubCategory + " / " + component.Name + " (" + component.NickName + "): " + string.Join(" ", component.Params.Input.Select(p => p.NickName)));
                return 1;
            }

            GH_Component previous = null;
            while (arguments.Count > 0)
            {
                // Each run is the arguments up to the next "--". For A X=1 -- B, the first pass
                // takes [A, X=1] and removes three items; the second finds no separator, takes [B]
                // and removes one, since Math.Min keeps the count within the list.
                int end = arguments.IndexOf("--");
                if (end < 0) end = arguments.Count;
                List<string> run = arguments.GetRange(0, end);
                arguments.RemoveRange(0, Math.Min(end + 1, arguments.Count));

                // Types are tried in plug-in order, each through a fresh instance, and the first
                // whose Name or NickName equals the first word wins.
                Type type = components.FirstOrDefault(t =>
                {
                    var candidate = (GH_Component)Activator.CreateInstance(t);
                    return candidate.Name == run[0] || candidate.NickName == run[0];
                });
                if (type == null)
                {
                    Console.Error.WriteLine("No component is named \"" + run[0] + "\"");
                    return 1;
                }

                var component = (GH_Component)Activator.CreateInstance(type);
                foreach (string assignment in run.Skip(1))
                {
                    // Without '=' the index is -1, so the nickname is empty and the whole word
                    // becomes the value; P=1,2,3 gives nickname P and value 1,2,3.
                    int equals = assignment.IndexOf('=');
                    string nickname = assignment.Substring(0, Math.Max(equals, 0));
                    IGH_Param input = component.Params.Input.FirstOrDefault(p => p.NickName == nickname);
                    if (input == null)
                    {
                        Console.Error.WriteLine(component.Name + " has no input \"" + nickname + "\": " + string.Join(" ", component.Params.Input.Select(p => p.NickName)));
                        return 1;
                    }
                    // The previous component is passed so that a value such as @OUT can read that
                    // component's already solved output.
                    SetInput(input, assignment.Substring(equals + 1), previous);
                }

                // Inputs set above stay in the component; ComputeData fills defaults for the empty
                // ones and then solves.
                component.ComputeData();
                Print(component);
                // Only the component just solved is remembered, so @ references reach back one
                // run.
                previous = component;
            }

            if (showDoc)
            {
                Console.WriteLine("Active document");
                // Each object is listed with its id, name, layer name and every user string as
                // key=value.
                foreach (var obj in RhinoDoc.ActiveDoc.Objects)
                {
                    var strings = obj.Attributes.GetUserStrings();
                    Console.WriteLine("  " + obj.Id + " name=" + obj.Attributes.Name + " layer=" + RhinoDoc.ActiveDoc.Layers.FindIndex(obj.Attributes.LayerIndex)?.Name
                        + string.Concat(strings.AllKeys.Select(k => " " + k + "=" + strings[k])));
                }
            }
            return 0;
        }

        // ';' separates items and '|' branches; @NICK passes the previous component's output NICK
        static void SetInput(IGH_Param input, string text, GH_Component previous)
        {
            // An @ value in the first run, with no previous component, falls through and is parsed
            // as ordinary text; First throws when the previous component has no output with that
            // nickname.
            if (text.StartsWith("@") && previous != null)
            {
                IGH_Structure source = previous.Params.Output.First(p => p.NickName == text.Substring(1)).VolatileData;
                foreach (GH_Path path in source.Paths)
                {
                    int index = 0;
                    // Paths and item positions are copied unchanged, so the input gets the same
                    // tree shape as the output.
                    foreach (object item in source.get_Branch(path)) input.AddVolatileData(path, index++, item);
                }
                return;
            }

            // Branch b gets path {b} and item i gets index i, so 1;2|3 gives {0} holding 1 and 2,
            // and {1} holding 3.
            string[] branches = text.Split('|');
            for (int b = 0; b < branches.Length; b++)
            {
                string[] items = branches[b].Split(';');
                for (int i = 0; i < items.Length; i++)
                    input.AddVolatileData(new GH_Path(b), i, Parse(items[i], input));
            }
        }

        /// <summary>
        /// Picks the parse by the input's declared type; any other type falls through to the point
        /// syntax below.
        /// </summary>
        static object Parse(string text, IGH_Param input)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (input.Type == typeof(string)) return text;
            if (input.Type == typeof(double)) return double.Parse(text, invariant);
            // A Param_Integer tries its named values first, so a name registered with
            // AddNamedValue maps to its number before int.Parse is tried.
            if (input.Type == typeof(int)) return input is Param_Integer named && named.NamedValues.TryGetValue(text, out int value) ? value : int.Parse(text, invariant);
            if (input.Type == typeof(bool)) return bool.Parse(text);
            if (input.Type == typeof(Color))
            {
                string[] rgb = text.Split(',');
                // Exactly three comma-separated parts give an RGB colour, such as 255,0,0;
                // anything else is taken as a colour name.
                return rgb.Length == 3 ? Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2])) : Color.FromName(text);
            }

            var points = new List<Point3d>();
            // Points are separated by '>' and written as x,y,z; if any part is not three
            // invariant-culture numbers, the text itself is returned unchanged.
            foreach (string point in text.Split('>'))
            {
                double[] xyz = point.Split(',').Select(s => double.TryParse(s, NumberStyles.Float, invariant, out double d) ? d : double.NaN).ToArray();
                if (xyz.Length != 3 || xyz.Any(double.IsNaN)) return text;
                points.Add(new Point3d(xyz[0], xyz[1], xyz[2]));
            }
            // 0,0,0>1,0,0 becomes a Line for a Line input and a LineCurve otherwise; one point
            // becomes a Point3d, and three or more become a PolylineCurve.
            if (input.Type == typeof(Line) && points.Count == 2) return new Line(points[0], points[1]);
            if (points.Count == 1) return points[0];
            return points.Count == 2 ? new LineCurve(points[0], points[1]) : (object)new PolylineCurve(points);
        }

        static void Print(GH_Component component)
        {
            Console.WriteLine(component.Name);
            // Messages print grouped by level: errors first, then warnings, then remarks.
            foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                foreach (string message in component.RuntimeMessages(level))
                    Console.WriteLine("  " + level + ": " + message);

            foreach (IGH_Param output in component.Params.Output)
            {
                Console.WriteLine("  " + output.NickName + ":");
                IGH_Structure data = output.VolatileData;
                foreach (GH_Path path in data.Paths)
                {
                    // Path headers appear only when the output has more than one branch, and items
                    // are then indented one step further.
                    if (data.Paths.Count > 1) Console.WriteLine("    " + path);
                    foreach (object item in data.get_Branch(path))
                        Console.WriteLine((data.Paths.Count > 1 ? "      " : "    ") + item);
                }
            }
        }
    }
}
