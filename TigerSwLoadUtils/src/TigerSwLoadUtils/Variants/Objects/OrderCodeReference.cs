/*
 * Holds one order-code reference read from XML as two comma-separated attribute strings, Indexes
 * and Characters. It exposes both split into arrays, with Indexes also parsed into integers.
 */
using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    //=========================================================================
    public class OrderCodeReference
    //=========================================================================
    {
        #region Properties
        //---------------------------------------------------------------------
        [XmlAttribute ("Indexes")]
        //---------------------------------------------------------------------
        public string  Indexes
        {
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlIgnore]
        //---------------------------------------------------------------------
        public int[]   IndexesInArray
        {
            get
            {
                string[] arrayString;

                // A null Indexes throws NullReferenceException here. Without a comma, the string
                // becomes a one-element array, which is the same result Split would give.
                if (Indexes.Contains (","))
                {
                    arrayString = Indexes.Split (new char[] { ',' });
                }
                else
                {
                    arrayString = new string[] { Indexes };                    
                }

                int[] arrayInt = new int[arrayString.Length];

                for (int x = 0; x < arrayString.Length; x++)
                {
                    int tempInt;

                    // TryParse with the default integer style accepts a leading sign and
                    // surrounding whitespace, so "3, 5" gives 3 and 5. An empty piece, as in
                    // "3,,5", or any non-number stops the whole conversion.
                    if (int.TryParse (arrayString[x], out tempInt))
                    {
                        arrayInt[x] = tempInt;
                    }
                    else
                    {
                        // Fails on the first bad piece; no partial array is returned.
                        throw new Exception (arrayString[x] + " is not valid integer!");
                    }
                }

                return arrayInt;
            }
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("Characters")]
        //---------------------------------------------------------------------
        public string  Characters
        {
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlIgnore]
        //---------------------------------------------------------------------
        public string[] CharactersInArray
        {
            get
            {
                string[] arrayString;

                // Pieces are neither trimmed nor filtered, so "A,,B" gives A, an empty string and
                // B, and the count can differ from IndexesInArray's. A null Characters throws
                // NullReferenceException.
                if (Characters.Contains (","))
                {
                    arrayString = Characters.Split (new char[] { ',' });
                }
                else
                {
                    arrayString = new string[] { Characters };
                }

                return arrayString;
            }
        }
        #endregion

        #region Methods
        //---------------------------------------------------------------------
        public override string ToString ()
        //---------------------------------------------------------------------
        {
            // Shows the raw attribute text: Indexes "3,5" and Characters "A,B" give "3,5 = A,B".
            return string.Format ("{0} = {1}", Indexes, Characters);
        }
        #endregion
    }
}
