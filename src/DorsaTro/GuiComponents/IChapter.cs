/*
 * Container layout control with a page, a modem display flag, a cross-chapter alignment switch and
 * a scope.
 */
namespace DorsaTro.GuiComponents
{
    public interface IChapter : IDSEContainerControl, IGUILayoutControl
    {
        IPage ChapterPage { get; }
        bool DisplayOnIncomingModem { get; }
        bool PreventCrossChapterAlignment { get; set; }
        string Scope { get; }
    }
}
