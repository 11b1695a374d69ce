/*
 * Attribute holding a single Type, set once and read through its Type property.
 */
using System;

namespace ZalvoNia.Attributes
{
    public class PageAttribute : Attribute
    {
        public PageAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
