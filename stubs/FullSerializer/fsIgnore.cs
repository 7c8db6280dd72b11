// Stand-in for FullSerializer's attributes: a field or property marked [fsIgnore] is never serialized.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsIgnoreAttribute : Attribute
    {
    }
}
