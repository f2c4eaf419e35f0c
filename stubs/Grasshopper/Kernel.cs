// Stand-in for Grasshopper.Kernel: components, their parameters and the data access of each solve.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, senary = 64, septenary = 128 }
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_RuntimeMessageLevel { Remark = 1, Warning = 10, Error = 20 }

    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
    }

    public interface IGH_Param
    {
        string NickName { get; }
        Type Type { get; }
        bool Optional { get; set; }
        IGH_Structure VolatileData { get; }
        void AddVolatileData(GH_Path path, int index, object data);
    }

    public class GH_Param : IGH_Param
    {
        internal readonly GH_Structure<IGH_Goo> Data = new GH_Structure<IGH_Goo>();
        internal object Default;

        public string NickName { get; internal set; }
        public Type Type { get; internal set; }
        public GH_ParamAccess Access { get; internal set; }
        public bool Optional { get; set; }
        public IGH_Structure VolatileData => Data;

        public void AddVolatileData(GH_Path path, int index, object data)
        {
            var branch = Data.EnsurePath(path);
            while (branch.Count <= index) branch.Add(null);
            branch[index] = GH_Convert.ToGoo(data);
        }
    }

    public static class GH_Convert
    {
        public static IGH_Goo ToGoo(object data)
        {
            return data == null ? null : data as IGH_Goo ?? (data is string text ? new GH_String(text) : (IGH_Goo)new GH_ObjectWrapper(data));
        }

        public static GeometryBase ToGeometryBase(object data)
        {
            var value = data is IGH_Goo goo ? goo.ScriptVariable() : data;
            if (value is Point3d point) return new Rhino.Geometry.Point(point);
            if (value is Line line) return new LineCurve(line);
            return value as GeometryBase;
        }

        /// <summary>Grasshopper's plain casts: goo wrap and unwrap, text, numbers and geometry.</summary>
        internal static bool CastTo<T>(IGH_Goo goo, out T target)
        {
            var value = goo.ScriptVariable();
            object result = goo is T ? goo : value is T ? value : null;
            if (result == null && typeof(T) == typeof(string)) result = value?.ToString();
            else if (result == null && typeof(T) == typeof(GH_String)) result = new GH_String(value?.ToString());
            else if (result == null && typeof(GeometryBase).IsAssignableFrom(typeof(T))) result = ToGeometryBase(value);
            else if (result == null && value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                try { result = Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
                catch (FormatException) { }
            }
            target = result is T cast ? cast : default(T);
            return result is T;
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
        bool SetDataTree(int paramIndex, IGH_Structure tree);
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component
    {
        readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        /// <summary>
        /// The description argument is dropped here, while Grasshopper keeps it as the component's
        /// Description.
        /// </summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Params.Input));
            RegisterOutputParams(new GH_OutputParamManager(Params.Output));
        }

        public string Name { get; }
        public string NickName { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;
        public abstract Guid ComponentGuid { get; }
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        public int RunCount { get; private set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            lock (messages) messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            lock (messages) return messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        }

        /// <summary>One solution: defaults fill empty inputs, a required input without data skips it, and the
        /// component is solved once per branch of its item and list inputs and per item of its item inputs.</summary>
        public void ComputeData()
        {
            lock (Params)
            {
                lock (messages) messages.Clear();
                foreach (GH_Param output in Params.Output)
                {
                    output.Data.Branches.Clear();
                    output.Data.Paths.Clear();
                }
                foreach (GH_Param input in Params.Input)
                    if (input.Data.DataCount == 0 && input.Default != null) input.AddVolatileData(new GH_Path(0), 0, input.Default);

                var missing = Params.Input.FirstOrDefault(p => !p.Optional && p.VolatileData.DataCount == 0);
                if (missing != null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + missing.NickName + " failed to collect data");
                    return;
                }

                var iterated = Params.Input.Cast<GH_Param>().Where(p => p.Access != GH_ParamAccess.tree && p.Data.DataCount > 0).ToList();
                var widest = iterated.OrderByDescending(p => p.Data.Paths.Count).FirstOrDefault();
                RunCount = 0;
                for (var branch = 0; branch < (widest?.Data.Paths.Count ?? 1); branch++)
                {
                    var items = iterated.Where(p => p.Access == GH_ParamAccess.item).Select(p => GH_StructureIterator.Branch(p, branch).Count).DefaultIfEmpty(1).Max();
                    for (var item = 0; item < items; item++)
                    {
                        RunCount++;
                        try { SolveInstance(new GH_StructureIterator(this, branch, item, items, widest?.Data.Paths[branch] ?? new GH_Path(0))); }
                        catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message); }
                    }
                }
            }
        }

        /// <summary>
        /// Here the component solves itself at once, on the calling thread. Grasshopper instead
        /// expires it together with its downstream objects and, when asked to recompute, schedules
        /// a new solution of the whole document.
        /// </summary>
        public void ExpireSolution(bool recompute)
        {
            if (recompute) ComputeData();
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(List<IGH_Param> list) : base(list) { }

            public IGH_Param this[int index] => Params[index];
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(List<IGH_Param> list) : base(list) { }
        }

        public abstract class GH_ParamManager
        {
            internal readonly List<IGH_Param> Params;

            internal GH_ParamManager(List<IGH_Param> list) { Params = list; }

            /// <summary>
            /// These methods ignore the name and description, which Grasshopper stores on the
            /// parameter, and they return nothing, whereas Grasshopper's versions return the new
            /// parameter's index.
            /// </summary>
            public void AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(object), nickname, access, null); }
            public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default = null) { Add(new GH_Param(), typeof(string), nickname, access, @default); }
            public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int? @default = null) { Add(new Param_Integer(), typeof(int), nickname, access, @default); }
            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double? @default = null) { Add(new GH_Param(), typeof(double), nickname, access, @default); }
            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool? @default = null) { Add(new GH_Param(), typeof(bool), nickname, access, @default); }
            public void AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color? @default = null) { Add(new GH_Param(), typeof(Color), nickname, access, @default); }
            public void AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(Point3d), nickname, access, null); }
            public void AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(Line), nickname, access, null); }
            public void AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(Curve), nickname, access, null); }
            public void AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(Mesh), nickname, access, null); }
            public void AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) { Add(new GH_Param(), typeof(GeometryBase), nickname, access, null); }

            void Add(GH_Param param, Type type, string nickname, GH_ParamAccess access, object @default)
            {
                param.Type = type;
                param.NickName = nickname;
                param.Access = access;
                param.Default = @default;
                Params.Add(param);
            }
        }
    }

    /// <summary>The data access of one solve: branch and item of the inputs, cast to what the component asks for.</summary>
    class GH_StructureIterator : IGH_DataAccess
    {
        readonly GH_Component component;
        readonly int branch, item, items;
        readonly GH_Path path;

        public GH_StructureIterator(GH_Component component, int branch, int item, int items, GH_Path path)
        {
            this.component = component;
            this.branch = branch;
            this.item = item;
            this.items = items;
            this.path = path;
        }

        // The input's branch of this solve, its last branch repeating; nothing when it has no data
        internal static List<IGH_Goo> Branch(GH_Param input, int branch)
        {
            return input.Data.DataCount == 0 ? new List<IGH_Goo>() : input.Data.Branches[Math.Min(branch, input.Data.Branches.Count - 1)];
        }

        bool Cast<T>(IGH_Goo goo, out T target)
        {
            if (GH_Convert.CastTo(goo, out target)) return true;
            component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + goo.GetType().Name + " to " + typeof(T).Name);
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var data = Branch((GH_Param)component.Params.Input[index], branch);
            var goo = data.Count == 0 ? null : data[Math.Min(item, data.Count - 1)];
            if (goo == null || !Cast(goo, out T value)) return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var count = list.Count;
            foreach (var goo in Branch((GH_Param)component.Params.Input[index], branch))
                if (goo != null && Cast(goo, out T value)) list.Add(value);
            return list.Count > count;
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree)
        {
            var data = component.Params.Input[index].VolatileData;
            tree = new GH_Structure<T>();
            foreach (var path in data.Paths)
            {
                var branch = tree.EnsurePath(path);
                foreach (IGH_Goo goo in data.get_Branch(path))
                    if (goo != null && Cast(goo, out T value)) branch.Add(value);
            }
            return true;
        }

        public bool SetData(int paramIndex, object data)
        {
            if (data == null) return false;
            ((GH_Param)component.Params.Output[paramIndex]).Data.Append(GH_Convert.ToGoo(data), path);
            return true;
        }

        public bool SetDataList(int paramIndex, IEnumerable data)
        {
            var target = items == 1 ? path : new GH_Path(path.Indices.Concat(new[] { item }).ToArray());
            foreach (var value in data) if (value != null) ((GH_Param)component.Params.Output[paramIndex]).Data.Append(GH_Convert.ToGoo(value), target);
            return true;
        }

        public bool SetDataTree(int paramIndex, IGH_Structure tree)
        {
            var output = component.Params.Output[paramIndex];
            foreach (var path in tree.Paths)
            {
                var index = 0;
                foreach (var item in tree.get_Branch(path)) output.AddVolatileData(path, index++, item);
            }
            return true;
        }
    }
}
