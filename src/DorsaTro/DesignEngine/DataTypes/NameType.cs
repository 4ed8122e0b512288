/*
 * Choice between the AliasOnly and CompoundName naming forms.
 */
namespace DorsaTro.DesignEngine.DataTypes
{
    public enum NameType
    {
        AliasOnly,
        CompoundName
    }
}
