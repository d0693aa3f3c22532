/*
 * Routes editor events from a single IEditorTool entry point to several child tools, giving
 * precedence to whichever child reports IsWorking. Each event passes through ForEachTool, which
 * puts working children first. Unless told to process every child, it stops at the first one that
 * is working after the call, whose working state changed, or that is a SelectObjectsToolImpl. A
 * change in a child's working state makes every child rebuild its vertex caches through Reset.
 */
using EditorContracts;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using Point = System.Drawing.Point;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    internal sealed class MultiToolManager : IEditorTool
    {
        private readonly List<IMultiToolChild> tools = new List<IMultiToolChild>();

        /// <summary>
        /// Children are added before primary, so among tools with equal IsWorking the primary comes
        /// last in normal order and first when reversed.
        /// </summary>
        public MultiToolManager(IMultiToolChild primary, params IMultiToolChild[] children)
        {
            tools.AddRange(children);
            tools.Add(primary);
        }

        public void ActivateChildren()
        {
            // Because processAll is false, activation stops at the first child that is working
            // afterwards, changed state, or is a SelectObjectsToolImpl, and later children are not
            // activated.
            ForEachTool(a => a.OnActivated(), false);
        }

        public void DeactivateChildren()
        {
            ForEachTool(a => a.OnDeactivated(), false);
        }

        public void NotifyStateChanged()
        {
            ForEachTool(a => a.HandleChangedState(), false);
        }

        public void Cancel()
        {
            ForEachTool(a => a.Cancel(), false);
        }

        public void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            ForEachTool(delegate(IMultiToolChild a) { a.HandleMouseUp(args, screenPosition, planePosition); }, false, true);
        }

        public void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            // A right click reaches only working tools and SelectObjectsToolImpl instances; other
            // buttons reach idle tools too.
            bool onlyWorking = args.ChangedButton == MouseButton.Right;
            ForEachTool(delegate(IMultiToolChild a) { a.HandleMouseDown(args, screenPosition, planePosition); }, false, onlyWorking);
        }

        public void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            ForEachTool(delegate(IMultiToolChild a) { a.HandleMouseMove(args, screenPosition, planePosition); });
        }

        public void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            // Every tool draws, in reversed order, so idle tools draw first and working tools
            // last.
            ForEachTool(delegate(IMultiToolChild a) { a.HandleDrawOverlay(data, screenPosition, planePosition); }, true, false,
                true);
        }

        public void HandleKeyDown(KeyEventArgs args)
        {
            ForEachTool(delegate(IMultiToolChild a) { a.HandleKeyDown(args); }, false);
        }

        public void HandleKeyUp(KeyEventArgs args)
        {
            ForEachTool(delegate(IMultiToolChild a) { a.HandleKeyUp(args); }, false, true);
        }

        public void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Dynamic input events go only to working tools and SelectObjectsToolImpl instances,
            // stopping at the first that qualifies under ForEachTool's rule.
            ForEachTool(a => a.HandleDynamicInputCoordinateChange(args), false, true);
        }

        public void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            ForEachTool(a => a.HandleDynamicInputCoordinateCommited(args), false, true);
        }

        public void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            ForEachTool(a => a.HandleDynamicInputCoordinateValidation(args), false, true);
        }

        public void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            ForEachTool(a => a.HandleDynamicInputCoordinateSnapRequested(args), false, true);
        }

        public void RebuildAllVertexCaches()
        {
            // Calls Reset on every child regardless of its state.
            tools.ForEach(delegate(IMultiToolChild a) { a.Reset(); });
        }

        public bool AnyChildWorking()
        {
            return tools.Any(delegate(IMultiToolChild a) { return a.IsWorking; });
        }

        /// <summary>
        ///     Executes the specified action on the tools, working tools first
        /// </summary>
        /// <param name="action">The action to execute</param>
        /// <param name="processAll">Set to true to go on after a tool has handled the action</param>
        /// <param name="onlyWorking">Set to true to skip tools that are not working</param>
        /// <param name="reverse">Set to true to process from last to first</param>
        private void ForEachTool(Action<IMultiToolChild> action, bool processAll = false, bool onlyWorking = false, bool reverse = false)
        {
            // OrderByDescending is stable, so working tools move ahead while each group keeps its
            // constructor order.
            List<IMultiToolChild> list = tools.OrderByDescending(j => j.IsWorking)
                .ToList();
            if (reverse)
            {
                list.Reverse();
            }

            foreach (IMultiToolChild multiToolChild in list)
            {
                // A SelectObjectsToolImpl counts as eligible even when idle.
                bool flag = multiToolChild is SelectObjectsToolImpl;
                bool flag2 = multiToolChild.IsWorking || flag;
                if (!onlyWorking || flag2)
                {
                    action(multiToolChild);
                    if (!processAll)
                    {
                        // Example: an idle child that starts working gives flag2 false and
                        // IsWorking true, so caches are rebuilt and the loop stops; a child that
                        // stays idle lets the loop go on; a SelectObjectsToolImpl always stops it,
                        // with a rebuild if it is idle afterwards.
                        bool flag3 = flag2 != multiToolChild.IsWorking;
                        if (multiToolChild.IsWorking || flag3)
                        {
                            if (flag3)
                            {
                                RebuildAllVertexCaches();
                            }

                            return;
                        }
                    }
                }
            }
        }
    }
}
