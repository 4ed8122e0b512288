/*
 * Keeps the EditorWithCombo made by either CreateEditorWithText override. IsFilteredDropDown uses
 * it to report whether the filtered auto-complete drop-down is visible, and IsInputKey uses it to
 * claim Escape while editing with nothing selected.
 */
using System.Windows.Forms;
using Infragistics.Win;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class UltraComboEditorEx : DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor
{
	//
	// Private Data
	//
	private EditorWithCombo _editor;

	//
	// Public Members
	//
	public bool IsFilteredDropDown
	{
		get
		{
			// False before any editor is created, or when the created editor isn't an
			// EditorWithCombo.
			return _editor != null && _editor.AutoCompleteModeInfo.IsFilteredDropDownVisible;
		}
	}

	//
	// Overrides
	//
	protected override EditorWithText CreateEditorWithText()
	{
		EditorWithText editorWithText = base.CreateEditorWithText();
		_editor = editorWithText as EditorWithCombo;

		return editorWithText;
	}

	protected override EditorWithText? CreateEditorWithText(EmbeddableEditorOwnerBase owner)
	{
		EditorWithText editorWithText = base.CreateEditorWithText(owner);
		_editor = editorWithText as EditorWithCombo;

		return editorWithText;
	}

	protected override bool IsInputKey(Keys keyData)
	{
		if (IsInEditMode && 
			keyData == Keys.Escape && 
			_editor != null && _editor.SelectedIndex == -1)
		{
			// Treating Escape as an input key lets the control handle it rather than the form's
			// dialog-key processing.
			return true;
		}

		return base.IsInputKey(keyData);
	}
}
