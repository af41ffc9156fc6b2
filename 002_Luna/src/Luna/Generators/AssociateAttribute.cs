using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Luna.Generators;

[GeneratedCode("Luna.Generators", "1.1.0.7")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal class AssociateAttribute<T>(T Value, bool Associate = true, bool DefaultName = false) : Attribute
    where T : Enum
{
    [OverloadResolutionPriority(100)]
    public AssociateAttribute(bool Associate = true) : this(default!, Associate, true) { }
}
