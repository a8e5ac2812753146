/*
 * Wraps one file path for a recently used list and builds its display name: if the file name
 * without extension is a key in VariantManager.Variants, the name becomes a backslash-separated
 * product path built from that Variant, otherwise it is the bare file name.
 */
using System.IO;
using TigerSwLoadUtils.Variants.Objects;

namespace TigerSwLoadUtils.MRU {
	/// <summary>
	/// MRU item.
	/// </summary>
	public class MRUItem {
		#region Private member variables

		private string m_filePath = string.Empty;

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filePath">File path.</param>
		public MRUItem(string filePath) {
			m_filePath = filePath;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public string DisplayName {
			get {
				string str = Path.GetFileNameWithoutExtension(m_filePath);
				if (Variants.VariantManager.Variants[str] != null) {
					Variant v = Variants.VariantManager.Variants[str] as Variant;
					str = string.Empty;
					// Once any field from ProductSeries through SoftwareVersion is empty, concat
					// stays false and every later field in that chain is skipped; e.g. series "S"
					// with an empty series version yields "S " followed only by Configuration.
					bool concat = true;
					if (!string.IsNullOrEmpty(v.ProductSeries)) {
						str = v.ProductSeries + " ";
					}
					else {
						concat = false;
					}

					if (!string.IsNullOrEmpty(v.ProductSeriesVersion) && concat != false) {
						str = str + v.ProductSeriesVersion + " products\\";
					}
					else {
						concat = false;
					}

					if (!string.IsNullOrEmpty(v.MarketingArea) && concat != false) {
						str = str + v.MarketingArea + "\\";
					}
					else {
						concat = false;
					}

					if (!string.IsNullOrEmpty(v.ProductName) && concat != false) {
						str = str + v.ProductName + "\\";
					}
					else {
						concat = false;
					}

					if (!string.IsNullOrEmpty(v.SoftwareVersion) && concat != false) {
						str = str + v.SoftwareVersion + "\\";
					}
					else {
						concat = false;
					}

					// Configuration is appended whatever concat is, so with no ProductSeries the
					// result is just Configuration, or empty.
					if (!string.IsNullOrEmpty(v.Configuration)) {
						str += v.Configuration;
					}
				}

				return str;
			}
		}

		/// <summary>
		/// Gets the file path.
		/// </summary>
		public string FilePath {
			get {
				return m_filePath;
			}
		}

		#endregion
	}
}
