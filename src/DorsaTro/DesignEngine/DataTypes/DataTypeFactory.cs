namespace DorsaTro.DesignEngine.DataTypes
{
    /// <summary>
    /// Naming rule of the data type factory: a compound name is the type name and the alias
    /// joined by AliasSplitter, which is how the factory splits a name it is asked to find.
    /// </summary>
    public static class DataTypeFactory
    {
        public const string AliasSplitter = ".";
    }
}
