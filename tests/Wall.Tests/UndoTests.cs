/*
 * Drives edits through UndoAction.Run and checks the model, the undo and redo stacks and the dirty
 * flag after each step. Every snapshot is a full copy of the model made by ProjectOwner, and undo
 * or redo swaps owner.Model for a restored copy, so the tests always read owner.Model again rather
 * than holding an earlier reference. xUnit creates a new instance for each test, so every test
 * starts with project "Original", empty stacks and no changes.
 */
using System;
using Data.Validation;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Undo and redo: an edit run through UndoAction.Run (what EditorService's runner calls)
    /// with the DefaultUndoManager, whose owner saves and restores the whole model as
    /// MainWindowViewModel does, and the UndoChangeTracker's dirty flag following the undo stack.
    /// </summary>
    public sealed class UndoTests
    {
        private readonly ProjectOwner owner = new ProjectOwner();
        private readonly DefaultUndoManager undoManager = new DefaultUndoManager();
        private readonly UndoChangeTracker changeTracker;

        /// <summary>
        /// The project name is set before AcceptChanges, so that state is the clean baseline and
        /// HasChanges starts false.
        /// </summary>
        public UndoTests()
        {
            owner.Model.ModelInfo.Project = "Original";
            // The owner is what the undo manager snapshots with SaveState and rolls back with
            // RestoreState.
            undoManager.Owner = owner;
            changeTracker = new UndoChangeTracker(undoManager);
            changeTracker.AcceptChanges();
        }

        [Fact]
        public void ModelChangeIsUndoneAndRedoneWithTheDirtyFlagFollowing()
        {
            // The lambda is an assignment with no bool result, so this is the form of Run that
            // always counts the edit as a change.
            UndoAction.Run(undoManager, () => owner.Model.ModelInfo.Project = "Changed");

            Assert.Equal("Changed", owner.Model.ModelInfo.Project);
            Assert.True(changeTracker.HasChanges);
            Assert.True(undoManager.CanUndo);

            // EnableRedo keeps the undone step available; the later CanRedo assertion depends on
            // this flag.
            undoManager.Undo(UndoManagerFlags.EnableRedo);

            Assert.Equal("Original", owner.Model.ModelInfo.Project);
            Assert.False(changeTracker.HasChanges);
            Assert.False(undoManager.CanUndo);
            Assert.True(undoManager.CanRedo);

            undoManager.Redo();

            Assert.Equal("Changed", owner.Model.ModelInfo.Project);
            Assert.True(changeTracker.HasChanges);
            Assert.False(undoManager.CanRedo);
        }

        [Fact]
        public void UndoWithNothingToUndoChangesNothing()
        {
            // Undo on an empty stack must not call RestoreState, which the Restores count of 0
            // shows.
            undoManager.Undo(UndoManagerFlags.EnableRedo);

            Assert.Equal("Original", owner.Model.ModelInfo.Project);
            Assert.Equal(0, owner.Restores);
            Assert.Empty(undoManager.UndoActions);
            Assert.Empty(undoManager.RedoActions);
            Assert.False(changeTracker.HasChanges);
        }

        [Fact]
        public void EditReportingNoChangeLeavesNoUndoStep()
        {
            // With a function that returns false, Run reports no change and pushes no undo step.
            bool changed = UndoAction.Run(undoManager, () => false);

            Assert.False(changed);
            Assert.Empty(undoManager.UndoActions);
            Assert.False(changeTracker.HasChanges);
        }

        [Fact]
        public void FailedEditIsRolledBackAndCannotBeRedone()
        {
            // The edit's exception reaches the caller wrapped as UndoActionException. The
            // half-done name must be rolled back, and a TransactionDepth of 0 shows the
            // transaction was closed.
            Assert.Throws<UndoAction.UndoActionException>(() => UndoAction.Run(undoManager, () =>
            {
                owner.Model.ModelInfo.Project = "Half done";
                throw new InvalidOperationException("edit failed");
            }));

            Assert.Equal("Original", owner.Model.ModelInfo.Project);
            Assert.Empty(undoManager.UndoActions);
            Assert.Empty(undoManager.RedoActions);
            Assert.Equal(0, undoManager.TransactionDepth);
            Assert.False(changeTracker.HasChanges);
        }

        [Fact]
        public void NestedEditsMakeOneUndoStep()
        {
            // The inner Run happens inside the outer one, so both edits fall into one undo step,
            // and a single Undo reverts both.
            UndoAction.Run(undoManager, () =>
            {
                owner.Model.ModelInfo.Project = "Outer";
                UndoAction.Run(undoManager, () => owner.Model.ModelInfo.Description = "Inner");
            });

            Assert.Single(undoManager.UndoActions);

            undoManager.Undo(UndoManagerFlags.EnableRedo);

            Assert.Equal("Original", owner.Model.ModelInfo.Project);
            // The starting description is never set, so the test only checks that the inner edit
            // is gone.
            Assert.NotEqual("Inner", owner.Model.ModelInfo.Description);
        }

        /// <summary>
        /// Stands in for MainWindowViewModel (a WPF view model): saves the project as a storage
        /// copy in a WallModelMemento and restores it as a fresh copy.
        /// </summary>
        private sealed class ProjectOwner : IMementoOwner
        {
            public WallStorageModel Model { get; private set; } = new WallStorageModel();

            public int Restores { get; private set; }

            public IMemento SaveState()
            {
                // The snapshot is a clone, so later edits to Model cannot change what an undo
                // restores.
                return new WallModelMemento(Model.Clone());
            }

            public void RestoreState(IMemento memento, UndoManagerFlags flags)
            {
                Restores++;
                // Restoring from a clone leaves the memento itself untouched, so the same snapshot
                // can be applied again.
                Model = ((WallModelMemento)memento).Model.Clone();
            }
        }
    }
}
