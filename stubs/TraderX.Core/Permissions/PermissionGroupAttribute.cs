// Stand-in for the maker's framework (TraderX.Core): names the group of a permission enum.
namespace TraderX.Core.Permissions;

[AttributeUsage(AttributeTargets.Enum)]
public class PermissionGroupAttribute : Attribute
{
    public PermissionGroupAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
