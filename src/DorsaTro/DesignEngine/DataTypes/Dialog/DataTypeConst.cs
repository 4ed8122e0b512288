namespace DorsaTro.DesignEngine.DataTypes.Dialog
{
    /// <summary>
    /// Names of the enumeration dialog's controls and grid columns, and the attribute names its
    /// entries are written under (read back by Enumeration as "Value"+i, "Text"+i and "enumCount").
    /// </summary>
    internal static class DataTypeConst
    {
        public const string Control_dlgEnumerationType = "dlgEnumerationType";
        public const string Control_bOk = "bOk";
        public const string Control_bCancel = "bCancel";

        public const string ColumnValue = "ColumnValue";
        public const string ColumnDescriptionShow = "ColumnDescriptionShow";
        public const string ColumnEditButton = "ColumnEditButton";
        public const string ColumnDescriptionHidden = "ColumnDescriptionHidden";

        /// <summary>The edit-button column, hidden when the dialog is read-only.</summary>
        public const string ColumnEditName = ColumnEditButton;

        /// <summary>The hidden column holding each entry's dictionary key.</summary>
        public const string ColumnKey = ColumnDescriptionHidden;

        public const string Enumnumerated = "Value";
        public const string DescriptionKey = "Text";
        public const string EnumCount = "enumCount";
    }
}
