// Stand-in for FullSerializer's attributes: a field or property marked [fsProperty] is serialized even when private.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
    }
}
