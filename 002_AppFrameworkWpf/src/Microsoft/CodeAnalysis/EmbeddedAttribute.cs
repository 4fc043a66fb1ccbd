/*
 * Declares an empty marker attribute named EmbeddedAttribute with no members.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : Attribute
    {
    }
}
