// Stand-in for Grasshopper's data types: paths, trees and the goo that wraps values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IComparable<GH_Path>
    {
        public GH_Path(params int[] args) { Indices = args; }

        public int[] Indices { get; }

        public int CompareTo(GH_Path other)
        {
            for (var i = 0; i < Math.Min(Indices.Length, other.Indices.Length); i++)
                if (Indices[i] != other.Indices[i]) return Indices[i].CompareTo(other.Indices[i]);
            return Indices.Length.CompareTo(other.Indices.Length);
        }

        public override bool Equals(object obj) { return obj is GH_Path other && CompareTo(other) == 0; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        public override string ToString() { return "{" + string.Join(";", Indices) + "}"; }
    }

    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int DataCount { get; }
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    /// <summary>Branches stay sorted by path, as in Grasshopper.</summary>
    public class GH_Structure<T> : IGH_Structure
    {
        readonly List<GH_Path> paths = new List<GH_Path>();

        public List<List<T>> Branches { get; } = new List<List<T>>();
        public IList<GH_Path> Paths => paths;
        public int DataCount => Branches.Sum(b => b.Count);

        public void Append(T data, GH_Path path) { EnsurePath(path).Add(data); }

        public List<T> EnsurePath(GH_Path path)
        {
            var index = paths.FindIndex(p => p.CompareTo(path) >= 0);
            if (index < 0) index = paths.Count;
            if (index == paths.Count || !paths[index].Equals(path))
            {
                paths.Insert(index, path);
                Branches.Insert(index, new List<T>());
            }
            return Branches[index];
        }

        /// <summary>
        /// A path the tree does not hold throws here, because IndexOf gives -1, whereas
        /// Grasshopper's tree returns null for it.
        /// </summary>
        public IList get_Branch(GH_Path path) { return Branches[paths.IndexOf(path)]; }

        public IEnumerable<IGH_Goo> AllData(bool skipNulls)
        {
            return Branches.SelectMany(b => b).Select(item => GH_Convert.ToGoo(item)).Where(goo => !skipNulls || goo != null);
        }
    }
}

namespace Grasshopper
{
    public class DataTree<T> : GH_Structure<T>
    {
        public void Add(T data, GH_Path path) { Append(data, path); }
    }
}

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        object ScriptVariable();
    }

    public class GH_String : IGH_Goo
    {
        public GH_String(string value) { Value = value; }

        public string Value { get; set; }

        public object ScriptVariable() { return Value; }
        public override string ToString() { return Value; }
    }

    public class GH_ObjectWrapper : IGH_Goo
    {
        public GH_ObjectWrapper(object value) { Value = value; }

        public object Value { get; set; }

        public object ScriptVariable() { return Value; }
        public override string ToString() { return Value?.ToString(); }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_Param
    {
        public Dictionary<string, int> NamedValues { get; } = new Dictionary<string, int>();

        public void AddNamedValue(string name, int value) { NamedValues[name] = value; }
    }
}

namespace Grasshopper.Kernel.Special
{
    /// <summary>Grasshopper's number slider; nothing here uses it beyond its namespace.</summary>
    public class GH_NumberSlider
    {
    }
}
