/*
 * Adds lookup by column name to the per-column right-to-left store: each access resolves the name
 * through the grid, then reads or writes the base dictionary.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class RTLColumnInfo : RTLInfo<UltraGridColumn>
{
	//
	// Private data
	//
	private readonly UltraGrid _ultraGrid;

	//
	// Constructors
	//
	public RTLColumnInfo(UltraGrid ultraGrid) : base()
	{
		_ultraGrid = ultraGrid;
	}

	//
	// Public Members
	//
	public RightToLeft this[string columnName]
	{
		get
		{
			// Only band 0 is searched, so child-band columns can't be addressed by name.
			UltraGridColumn column = _ultraGrid.DisplayLayout.Bands[0].Columns[columnName];
			return base[column];

		}
		set
		{
			UltraGridColumn column = _ultraGrid.DisplayLayout.Bands[0].Columns[columnName];
			base[column] = value;
		}
	}
}
