/*
 * Plain holder for a position, the character at it, and a description. Only Description can be
 * changed after construction.
 */
using System;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class OrdercodeCharDetail
    {
        public string Index { get; private set; }
        public string Character { get; private set; }
        public string Description { get; set; }

        public OrdercodeCharDetail(string index, string character, string description)
        {
            this.Index = index;
            this.Character = character;
            this.Description = description;
        }
    }
}
