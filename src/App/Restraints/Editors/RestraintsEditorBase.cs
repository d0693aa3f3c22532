/*
 * Applies the selected support and spring definitions to chosen nodes and linear objects inside
 * one undoable action, then raises EditionCompleted. The mode fixed at construction decides which
 * object kinds are touched. Nodal and Combined edit nodes, but only while ShowSpring is true.
 * Linear and Combined edit linear objects. Callers set the two selected definitions, usually
 * through bindings, before calling ApplyDefinitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace App.Restraints.Editors;

internal class RestraintsEditorBase : NotifyPropertyChangedObjectWithValidation, INotifyPropertyChanged, IRestraintsEditor, IRestraintModelWriter
{
	private readonly EditorService _editorService;

	private readonly IWallProjectContext _projectContext;

	private SpringDefinitionModel _selectedSpringDefinition;

	private SupportDefinitionModel _selectedSupportDefinition;

	private bool _showSpring = true;

	/// <summary>
	/// Set once in the constructor; Mode and every capability flag below derive from it.
	/// </summary>
	private readonly EditorMode _scopeType;

	public SpringDefinitionModel SelectedSpringDefinition
	{
		get
		{
			return _selectedSpringDefinition;
		}
		set
		{
			SetProperty(ref _selectedSpringDefinition, value, "SelectedSpringDefinition");
		}
	}

	public SupportDefinitionModel SelectedSupportDefinition
	{
		get
		{
			return _selectedSupportDefinition;
		}
		set
		{
			SetProperty(ref _selectedSupportDefinition, value, "SelectedSupportDefinition");
		}
	}

	public bool ShowSpring
	{
		get
		{
			return _showSpring;
		}
		set
		{
			// SupportsNodes depends on ShowSpring, so both notifications are raised.
			_showSpring = value;
			RaisePropertyChanged("ShowSpring");
			RaisePropertyChanged("SupportsNodes");
		}
	}

	public EditorMode Mode => _scopeType;

	/// <summary>
	/// With ShowSpring false, even a Nodal editor leaves nodes untouched in ApplyDefinitions.
	/// </summary>
	public bool SupportsNodes => (Mode == EditorMode.Nodal || Mode == EditorMode.Combined) && ShowSpring;

	public bool SupportsLinearObjects => Mode == EditorMode.Linear || Mode == EditorMode.Combined;

	public bool IsSelectMode
	{
		get
		{
			// True for Nodal and Linear and false for Combined, the only other mode tested here.
			if (Mode != EditorMode.Nodal)
			{
				return Mode == EditorMode.Linear;
			}
			return true;
		}
	}

	public event EventHandler EditionCompleted;

	public RestraintsEditorBase(IWallProjectContext projectContext, EditorService editorService, EditorMode scopeType)
	{
		_projectContext = projectContext;
		_editorService = editorService;
		_scopeType = scopeType;
	}

	protected virtual void OnEditionCompleted()
	{
		this.EditionCompleted?.Invoke(this, EventArgs.Empty);
	}

	public bool ApplyDefinitions(IList<NodeModel> selectedNodes, IList<LinearObjectModel> selectedLinearObjects, bool applyToSprings = true, bool applyToSupports = true, Action onRefreshViewModel = null)
	{
		// Both lists must be non-null; Any() is called on each before anything else.
		if (!selectedNodes.Any() && !selectedLinearObjects.Any())
		{
			return false;
		}
		// Nothing is changed while the project context reports that it can save.
		if (_projectContext.CanSaveProject())
		{
			return false;
		}
		_editorService.RunUndoableAction(delegate
		{
			bool result = false;
			// Labels are read once, before the loops, and compared with each object's current
			// label; a null selection gives a null label.
			string supportDefinitionLabel = SelectedSupportDefinition?.Label;
			string springDefinitionLabel = SelectedSpringDefinition?.Label;
			if (SupportsNodes)
			{
				foreach (NodeModel selectedNode in selectedNodes)
				{
					// An object is reassigned only when its label differs and the matching flag is
					// set. For example, with support "A" selected, a node already labelled "A" is
					// skipped.
					if (!ModelHelper.LabelEquals(selectedNode.Assignments.SupportLabel, supportDefinitionLabel) && applyToSupports)
					{
						selectedNode.Assignments.SupportDefinition = SelectedSupportDefinition;
						result = true;
					}
					if (!ModelHelper.LabelEquals(selectedNode.Assignments.SpringLabel, springDefinitionLabel) && applyToSprings)
					{
						selectedNode.Assignments.SpringDefinition = SelectedSpringDefinition;
						result = true;
					}
				}
			}
			if (SupportsLinearObjects)
			{
				foreach (LinearObjectModel selectedLinearObject in selectedLinearObjects)
				{
					// Linear objects take only support definitions; springs apply to nodes alone.
					if (!ModelHelper.LabelEquals(selectedLinearObject.LinearObjectAssignments.SupportLabel, supportDefinitionLabel) && applyToSupports)
					{
						selectedLinearObject.LinearObjectAssignments.SupportDefinition = SelectedSupportDefinition;
						result = true;
					}
				}
			}
			// The refresh callback runs inside the undoable action, after all assignments.
			onRefreshViewModel?.Invoke();
			return result;
		});
		// Listeners are notified, and true is returned, whatever the inner result reports.
		OnEditionCompleted();
		return true;
	}
}
