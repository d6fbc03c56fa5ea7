namespace RalneNex.Model.AttributeModel;

/// <summary>
/// ビューがバインドするプロパティを示します。値の変更時に変更通知が発生します。
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class DependencyPropertyAttribute : Attribute
{
}
