/*
 * Declares an attribute with no data, so applying it records only its presence.
 */
using System;

namespace _WildCity.Procedual
{
    public class CodeOnlyAttribute : Attribute
    {
        public CodeOnlyAttribute()
        {
        }
    }
}
