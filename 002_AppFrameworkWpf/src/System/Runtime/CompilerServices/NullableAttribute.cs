/*
 * Declares NullableAttribute, which holds a byte array of flags. The single-byte constructor wraps
 * its value in a one-element array, and the array constructor keeps the array it is given.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte b)
        {
            NullableFlags = new byte[] { b };
        }

        public NullableAttribute(byte[] attrs)
        {
            NullableFlags = attrs;
        }
    }
}
