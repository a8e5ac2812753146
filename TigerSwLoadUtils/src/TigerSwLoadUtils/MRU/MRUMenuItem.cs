/*
 * A menu entry for one MRUItem that shows its display name as the text and its full file path as
 * the tooltip, and exposes the item through MRUI.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TigerSwLoadUtils.MRU {
	/// <summary>
	/// MRU menu item.
	/// </summary>
	public class MRUMenuItem : ToolStripMenuItem {
		#region Private members
		
		MRUItem m_MRUI;
		#endregion
		#region Constructors
		public MRUMenuItem(MRUItem MRUI, Image image) {
			m_MRUI = MRUI;
			Text = m_MRUI.DisplayName;
			ToolTipText = m_MRUI.FilePath;
			Image = image;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets MRU item.
		/// </summary>
		public MRUItem MRUI {
			get {
				return m_MRUI;
			}
		}
		#endregion
	}
}
