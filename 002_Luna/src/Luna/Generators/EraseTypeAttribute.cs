using System.CodeDom.Compiler;

namespace Luna.Generators;

[GeneratedCode("Luna.Generators", "1.1.0.7")]
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
internal sealed class EraseTypeAttribute : Attribute
{
    public string Marshal { get; set; } = string.Empty;
    public string MarshalBack { get; set; } = string.Empty;
}

[GeneratedCode("Luna.Generators", "1.1.0.7")]
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
internal sealed class EraseTypeAttribute<T> : Attribute
{
    public string Marshal { get; set; } = string.Empty;
    public string MarshalBack { get; set; } = string.Empty;
}
