/*
 * Builds a five-node TreeModel tree for each test and checks check-box propagation, expansion of
 * descendants and property-change notifications. Click replays the steps a check-box click takes:
 * set the node, push the value down to all descendants, then up through the ancestors. Checking
 * marks every ancestor, while unchecking clears an ancestor only when none of its children stays
 * checked.
 */
using System.Collections.Generic;
using CalraNor.Views.Panels.ControlTool;
using Xunit;

namespace Tests.CalraNor.Views
{
    public class TreeModelTests
    {
        // root ─┬ a ─┬ a1
        //       │    └ a2 ─ a2x
        //       └ b
        private readonly TreeModel root = new TreeModel { Id = "root" };
        private readonly TreeModel a, a1, a2, a2x, b;

        public TreeModelTests()
        {
            a = Add(root, "a");
            a1 = Add(a, "a1");
            a2 = Add(a, "a2");
            a2x = Add(a2, "a2x");
            b = Add(root, "b");
        }

        private static TreeModel Add(TreeModel parent, string id)
        {
            // Linked the way TreeDialog.SetChildren links a node.
            TreeModel node = new TreeModel { Id = id, Name = id, Parent = parent };
            // Both links are needed: descendants are reached through Children and ancestors
            // through Parent.
            parent.Children.Add(node);
            return node;
        }

        /// <summary>
        /// What a click on a node's check box does in TreeDialog.
        /// </summary>
        private static void Click(TreeModel node, bool value)
        {
            node.IsChecked = value;
            node.SetChildrenChecked(value);
            node.SetParentChecked(value);
        }

        [Fact]
        public void CheckingReachesEveryDescendantAndEveryAncestorButNoSibling()
        {
            Click(a2, true);

            Assert.True(a2x.IsChecked);
            Assert.True(a.IsChecked);
            Assert.True(root.IsChecked);
            Assert.False(a1.IsChecked);
            Assert.False(b.IsChecked);
        }

        [Fact]
        public void UncheckingClearsAParentOnlyWhenNoneOfItsChildrenStaysChecked()
        {
            Click(root, true);

            // With all five checked, unchecking a2 clears a2x, but a keeps a1; unchecking a1
            // leaves a with no checked child, so a clears while root keeps b; unchecking b then
            // clears root.
            Click(a2, false);
            Assert.False(a2x.IsChecked);
            Assert.True(a.IsChecked);

            Click(a1, false);
            Assert.False(a.IsChecked);
            Assert.True(root.IsChecked);

            Click(b, false);
            Assert.False(root.IsChecked);
        }

        [Fact]
        public void ExpandingReachesEveryDescendantButNotTheNodeItself()
        {
            root.SetChildrenExpanded(true);
            // The node itself keeps its own state; b stays expanded below because it is not under
            // a.
            Assert.False(root.IsExpanded);
            Assert.All(new[] { a, a1, a2, a2x, b }, n => Assert.True(n.IsExpanded));

            a.SetChildrenExpanded(false);
            Assert.All(new[] { a1, a2, a2x }, n => Assert.False(n.IsExpanded));
            Assert.True(b.IsExpanded);
        }

        [Fact]
        public void BindingIsNotifiedOnlyOfRealChanges()
        {
            List<string> changed = new List<string>();
            a.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            a.IsChecked = true;
            a.IsChecked = true;
            a.IsExpanded = true;
            a.Name = "a";
            a.Name = "renamed";
            Click(a1, false);

            // The repeated true and the unchanged name "a" raise nothing; the last IsChecked comes
            // from Click(a1, false) clearing a, whose other child a2 is unchecked.
            Assert.Equal(new[] { "IsChecked", "IsExpanded", "Name", "IsChecked" }, changed);
        }
    }
}
