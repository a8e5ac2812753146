using System;

namespace TigerSwLoadUtils.Converters
{
    /// <summary>
    /// Conversion functions for file sizes
    /// </summary>
    public static class FileSizeConverter
    {
        /// <summary>
        /// Utility function: Converts file sizes to human readable format
        /// </summary>
        /// <param name="source">The size in bytes.</param>
        /// <returns>A string that tells the file size in bytes, kB, MB or GB.</returns>
        public static string ToFileSize(int source)
        {
            return ToFileSize(Convert.ToInt64(source));
        }

        /// <summary>
        /// Uses binary units of 1024; for example, 1536 becomes "1.5 KB" and 1073741824 becomes "1
        /// GB".
        /// </summary>
        public static string ToFileSize(long source)
        {
            double dblSrce = Convert.ToDouble(source);
            if (dblSrce >= Math.Pow(1024, 3))
            {
                return Math.Round((dblSrce / Math.Pow(1024, 3)), 2) + " GB";
            }
            else if (dblSrce >= Math.Pow(1024, 2))
            {
                return Math.Round((dblSrce / Math.Pow(1024, 2)), 2) + " MB";
            }
            else if (dblSrce >= 1024)
            {
                return Math.Round((dblSrce / 1024), 2) + " KB";
            }
            else
            {
                return dblSrce + " Bytes";
            }
        }
    }

    /// <summary>
    /// Conversion functions for strings
    /// </summary>
    public static class StringConverter
    {
        /// <summary>
        /// Converts string to int[] with char codes
        /// </summary>
        /// <param name="text"></param>
        /// <returns>int[] containing char codes</returns>
        public static int[] Convert(string text) 
        {
            int[] codes = new int[text.Length];
            for (int i = 0; i < text.Length; i++) 
            {
                codes[i] = text[i];
            }
            return codes;
        }

        /// <summary>
        /// Converts int[] with char codes to string
        /// </summary>
        /// <param name="codes"></param>
        /// <returns>string built from the char codes</returns>
        public static string Convert(int[] codes)
        {
            string text = string.Empty;
            for (int i = 0; i < codes.Length; i++)
            {
                // Casting to char keeps only the low 16 bits of each code.
                text += (char)codes[i];
            }
            return text;
        }
    }
}
