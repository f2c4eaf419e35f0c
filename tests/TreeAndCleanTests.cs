/*
 * Runs the tree, clean and sort components on small hand-built trees and checks their outputs and
 * error messages.
 */
using System.Linq;
using CORE.Toolbox.Grasshopper.Components;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using static CORE.Toolbox.Tests.Host;

namespace CORE.Toolbox.Tests
{
    public class TreeAndCleanTests
    {
        [Fact]
        public void Branch_by_index_returns_the_items_of_the_nth_branch()
        {
            // B set to 1 picks the second branch, on path {1}.
            var component = Run(new GH_BranchIndex(), ("T", Tree(new object[] { "a", "b" }, new object[] { "c", "d" })), ("B", 1));
            Assert.Equal(new object[] { "c", "d" }, component.Out("R"));
        }

        [Fact]
        public void Branch_by_index_out_of_range_gives_an_error_and_no_result()
        {
            // Index 5 on a one-branch tree gives one error and an empty R.
            var component = Run(new GH_BranchIndex(), ("T", Tree(new object[] { "a" })), ("B", 5));
            Assert.Single(component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.Empty(component.Out("R"));
        }

        [Fact]
        public void Item_by_branch_indices_checks_the_branch_then_the_item_in_that_branch()
        {
            var tree = Tree(new object[] { "a", "b", "c" }, new object[] { "d" });
            // Each branch index pairs with item 0, so branch 0 gives a and branch 1 gives d.
            Assert.Equal(new object[] { "a", "d" }, Run(new GH_ItemIndex(), ("T", tree), ("B", new[] { 0, 1 }), ("I", 0)).Out("R"));

            // Branch 1 holds only d, so item 1 fails with an Item index error. Branch 0's item 1,
            // b, is still output.
            var shortBranch = Run(new GH_ItemIndex(), ("T", tree), ("B", new[] { 1, 0 }), ("I", 1));
            Assert.Contains("Item index", shortBranch.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
            Assert.Equal(new object[] { "b" }, shortBranch.Out("R"));

            // With two branches, index 2 fails with a Branch index error.
            var noBranch = Run(new GH_ItemIndex(), ("T", tree), ("B", 2), ("I", 0));
            Assert.Contains("Branch index", noBranch.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
        }

        [Fact]
        public void Clean_duplicate_points_keeps_the_first_of_each_cluster()
        {
            // At tolerance 0.01, (0.005,0,0) falls in the cluster of the origin. The (1,0,0) in
            // branch 1 is kept although it equals one in branch 0, since each branch is cleaned on
            // its own.
            var points = Tree(new object[] { new Point3d(0, 0, 0), new Point3d(0.005, 0, 0), new Point3d(1, 0, 0) }, new object[] { new Point3d(1, 0, 0) });
            var component = Run(new GH_CleanDuplicatePoints(), ("P", points), ("T", 0.01));
            Assert.Equal(new[] { "0,0,0", "1,0,0" }, component.Out("P", 0).Select(p => p.ToString()));
            Assert.Equal(new object[] { 0, 0, 1 }, component.Out("I", 0));
            Assert.Equal(new object[] { true, false, true }, component.Out("S", 0));
            Assert.Equal(new object[] { true }, component.Out("S", 1));
        }

        [Fact]
        public void Clean_duplicate_lines_finds_reversed_lines_within_tolerance()
        {
            var a = new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
            var b = new Line(new Point3d(0, 1, 0), new Point3d(1, 1, 0));
            var reversedA = new Line(new Point3d(1.005, 0, 0), new Point3d(0, 0, 0));
            var farFromB = new Line(new Point3d(0, 1, 0), new Point3d(1.1, 1, 0));
            // No tolerance is given. reversedA differs from a by 0.005 with its ends swapped and
            // counts as a duplicate, while farFromB's end is 0.1 from b's, so it stays.
            var component = Run(new GH_CleanDuplicateLines(), ("L", new[] { a, b, reversedA, farFromB }));
            Assert.Equal(3, component.Out("L").Count);
            Assert.Equal(new object[] { 0, 1, 0, 2 }, component.Out("I"));
            Assert.Equal(new object[] { true, true, false, true }, component.Out("S"));
        }

        [Fact]
        public void Shared_nodes_merges_ends_within_the_tolerance_into_one_node()
        {
            var first = new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
            var second = new LineCurve(new Point3d(1.005, 0, 0), new Point3d(2, 0, 0));
            // The ends at x 1 and x 1.005 merge, leaving three nodes and three branches in C.
            // Branch 1, the shared node, holds both curves.
            var component = Run(new GH_SharedNodes(), ("C", new[] { first, second }), ("T", 0.01));
            Assert.Equal(3, component.Output("C").Paths.Count);
            Assert.Equal(new object[] { first, second }, component.Out("C", 1));
            Assert.Equal(3, component.Out("P").Count);
        }

        [Fact]
        public void Sort_by_curve_reads_each_curve_at_its_normalised_parameter()
        {
            var long_ = new LineCurve(new Point3d(0, 5, 0), new Point3d(40, 5, 0));
            var short_ = new LineCurve(new Point3d(10, -5, 0), new Point3d(20, -5, 0));
            var guide = new LineCurve(new Point3d(0, 0, 0), new Point3d(100, 0, 0));
            // The guide runs along x. At the curves' start points long_ (x 0) would come before
            // short_ (x 10). The expected order puts short_ first, as at the middle (x 15 against
            // 20) or the end (20 against 40).
            var component = Run(new GH_SortByCurve(), ("C", new[] { long_, short_ }), ("G", guide));
            Assert.Equal(new object[] { 1, 0 }, component.Out("I"));
            Assert.Equal(new object[] { short_, long_ }, component.Out("C"));
        }
    }
}
