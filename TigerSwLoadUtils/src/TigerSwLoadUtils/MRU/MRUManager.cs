using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace TigerSwLoadUtils.MRU {
	/// <summary>
	/// MRU manager.
	/// </summary>
	public class MRUManager {
		#region Private member variables

		/// <summary>
		/// Max MRUs.
		/// </summary>
		private const int m_maxMRUs = 5;
		
		/// <summary>
		/// List holding MRU items.
		/// </summary>
		private List<MRUItem> m_MRUItems = new List<MRUItem>();
		/// <summary>
		/// A list of MRU items.
		/// </summary>
		public List<MRUItem> MRUIsAsList {
			get {
				return m_MRUItems;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Init MRU list.
		/// </summary>
		/// <param name="collection">String collection.</param>
		private void InitializeMRUs(StringCollection collection) {
			// Stored order is kept, with the first entry treated as most recent.
			foreach (string filePath in collection) {
				m_MRUItems.Add(new MRUItem(filePath));
			}
		}
		
		/// <summary>
		/// Returns true if MRU already exists.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <returns></returns>
		private bool MRUAlreadyExists(string filePath) {
			try {
				foreach (MRUItem MRUI in m_MRUItems) {
					// Paths are compared as exact, case-sensitive strings.
					if (MRUI.FilePath == filePath) {
						return true;
					}
				}
				return false;
			}
			catch (Exception exc) {
				throw new Exception("Failed to check if MRU already exists. " + exc.Message);
			}
		}

		/// <summary>
		/// Removes MRU item.
		/// </summary>
		/// <param name="filePath">File path.</param>
		private void RemoveMRUI(string filePath) {
			try {
				foreach (MRUItem MRUI in m_MRUItems) {
					if (MRUI.FilePath == filePath) {
						// Returns at once after Remove, because changing the list would break the
						// foreach.
						m_MRUItems.Remove(MRUI);
						return;
					}
				}
				// Thrown inside the try, so it reaches the caller wrapped with the outer message.
				throw new Exception("MRU item for file path " + filePath + " not found.");
			}
			catch (Exception exc) {
				throw new Exception("Failed to remove MRU item. " + exc.Message);
			}
		}

		/// <summary>
		/// Gets MRU file paths as string collection.
		/// </summary>
		/// <returns></returns>
		private StringCollection GetMRUIsAsStringCollection() {
			StringCollection collection = new StringCollection();

			foreach (MRUItem MRUI in m_MRUItems) {
				collection.Add(MRUI.FilePath);
			}
			return collection;
		}

		#endregion

		#region Public methods

		public MRUManager(StringCollection collection) {
			try {
				if (collection != null) {
					InitializeMRUs(collection);
				}
			}
			catch (Exception exc) {
				throw new Exception("Failed to create MRU manager. " + exc.Message);
			}
		}

		/// <summary>
		/// Adds MRU.
		/// </summary>
		/// <param name="filePath">File path.</param>
		public void AddMRU(string filePath) {
			try {
				if (String.IsNullOrEmpty(filePath)) {
					throw new Exception("File path can not be null or empty.");
				}

				// A duplicate is removed so that re-adding moves it to the top instead of
				// repeating it.
				if (MRUAlreadyExists(filePath)) {
					RemoveMRUI(filePath);
				}

				// Count never goes above 5, because each add either replaces the duplicate or
				// drops the last, oldest entry.
				if (m_MRUItems.Count == m_maxMRUs) {
					//Remove MRU with oldest date
					m_MRUItems.RemoveAt(m_MRUItems.Count - 1);
				}

				m_MRUItems.Insert(0, new MRUItem(filePath));
			}
			catch (Exception exc) {
				throw new Exception("Failed to add MRU. " + exc.Message);
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets MRUs as string collection.
		/// </summary>
		public StringCollection MRUIsAsStringCollection {
			get {
				return GetMRUIsAsStringCollection();
			}
		}

		#endregion
	}
}
