/*
 * Gives the context menu twenty-one numbered command slots, then names twenty of them by the
 * command they hold; each name is an alias with the same value as its slot.
 */
namespace MeldaZa.Products.Wall.Editor.Core.UI
{
    public enum EditorContextMenuCommands
    {
        /// <summary>
        /// The slots are numbered from zero in declaration order, so ContextCommand01 is zero and
        /// ContextCommand21 is twenty.
        /// </summary>
        ContextCommand01,
        ContextCommand02,
        ContextCommand03,
        ContextCommand04,
        ContextCommand05,
        ContextCommand06,
        ContextCommand07,
        ContextCommand08,
        ContextCommand09,
        ContextCommand10,
        ContextCommand11,
        ContextCommand12,
        ContextCommand13,
        ContextCommand14,
        ContextCommand15,
        ContextCommand16,
        ContextCommand17,
        ContextCommand18,
        ContextCommand19,
        ContextCommand20,
        ContextCommand21,

        // The names the main window view model sets the slots up under.
        Select = ContextCommand01,
        /// <summary>
        /// Since each alias equals a slot, ToString on such a value may return either the slot name
        /// or the alias.
        /// </summary>
        Undo = ContextCommand02,
        Redo = ContextCommand03,
        MovePlateToTop = ContextCommand04,
        MovePlateUp = ContextCommand05,
        MovePlateDown = ContextCommand06,
        MovePlateToBottom = ContextCommand07,
        SelectAll = ContextCommand08,
        SelectNodes = ContextCommand09,
        SelectOpenings = ContextCommand10,
        SelectPlates = ContextCommand11,
        SelectRestraints = ContextCommand12,
        SelectPointLoads = ContextCommand13,
        SelectLineLoads = ContextCommand14,
        SelectPressures = ContextCommand15,
        SelectAreaLoads = ContextCommand16,
        AddToReport = ContextCommand17,
        Print = ContextCommand18,
        UndockGrid = ContextCommand19,
        /// <summary>
        /// ContextCommand21 has no alias and is reachable only by its slot name.
        /// </summary>
        DockGrid = ContextCommand20,
    }
}
