/*
 * Shows release notes as a tree. One root is named after the product, with a child for each
 * release note. Under each child come an optional baseline node and release date node, then one
 * node per note category that has notes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TigerSwLoadUtils.Update.ReleaseNotes;

namespace TigerSwLoadUtils.UserControls
{
    public partial class ReleaseNotesUserControl : UserControl
    {
        public ReleaseNotesUserControl()
        {
            InitializeComponent();
        }

        #region InitializeTreeView

        /// <summary>
        /// Categories appear in NoteCategory declaration order, and null or empty category lists
        /// are skipped. The root is appended to any nodes already present, so a second call adds a
        /// second root. Only the root and the first release note are expanded, and a null list
        /// throws when iterated.
        /// </summary>
        public void InitializeTreeView(string productName, List<ReleaseNote> releaseNotes)
        {
            TreeNode mainNode = new TreeNode(productName);

            foreach (ReleaseNote rn in releaseNotes)
            {
                TreeNode rnNode = new TreeNode(rn.Version);

                if (!string.IsNullOrEmpty(rn.Baseline))
                {
                    TreeNode baselineNode = new TreeNode(string.Format("Baseline: {0}", rn.Baseline));
                    rnNode.Nodes.Add(baselineNode);
                }

                if (!string.IsNullOrEmpty(rn.ReleaseDate))
                {
                    TreeNode releaseDateNode = new TreeNode(string.Format("Release date: {0}", rn.ReleaseDate));
                    rnNode.Nodes.Add(releaseDateNode);
                }

                foreach (NoteCategory category in Enum.GetValues(typeof(NoteCategory)))
                {
                    List<Note> notes = rn.GetNotes(category);

                    if (notes != null && notes.Count > 0)
                    {
                        TreeNode categoryNode = new TreeNode(category.ToString());

                        foreach (Note note in notes)
                        {
                            TreeNode noteNode = new TreeNode(note.Description);
                            categoryNode.Nodes.Add(noteNode);
                        }

                        rnNode.Nodes.Add(categoryNode);
                    }
                }

                mainNode.Nodes.Add(rnNode);
            }

            treeView.Nodes.Add(mainNode);
            mainNode.Expand();

            if (mainNode.Nodes.Count > 0)
            {
                mainNode.Nodes[0].ExpandAll();
            }
        }

        #endregion
    }
}
