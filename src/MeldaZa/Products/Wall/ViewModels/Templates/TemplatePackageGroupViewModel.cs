/*
 * Holds one template group for the selector: the full list of templates given at construction and
 * an observable subset shown for the current unit system and design code. ApplyFilter rebuilds
 * that subset, so Templates stays empty until it is first called.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using Telerik.Windows.Data;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using DesignCodeSupport;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
   public sealed class TemplatePackageGroupViewModel : NotifyPropertyChangedObjectBase
   {
      #region Private Fields

      private readonly List<TemplateViewModel> _allTemplates = new List<TemplateViewModel>();
      private readonly RadObservableCollection<TemplateViewModel> _currentTemplatesForUnitSystem = new RadObservableCollection<TemplateViewModel>();
      private string _name;
      private TemplatesGroup _templatesGroup;
      private int _templatesPerRow;

      #endregion

      public TemplatePackageGroupViewModel(IList<TemplateViewModel> templates)
      {
         _allTemplates.AddRange(templates);
      }

      #region Properties

      public string Name
      {
         get { return _name; }
         set { _name = value; }
      }

      public TemplatesGroup TemplatesGroup
      {
         get { return _templatesGroup; }
         set { _templatesGroup = value; }
      }

      public RadObservableCollection<TemplateViewModel> Templates
      {
         get { return _currentTemplatesForUnitSystem; }
      }

      public int DisplayColumnsCount
      {
         get { return _templatesPerRow; }
         set { _templatesPerRow = value; }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Clears the visible list, keeps the templates whose definition matches the unit system and
      /// design code, loads each kept template's preview for those settings, then adds them in
      /// their original order.
      /// </summary>
      public void ApplyFilter(UnitSystem unitSystem, DesignCode designCode)
      {
         _currentTemplatesForUnitSystem.Clear();
         var templates = _allTemplates.Where(t => DesignCodeExtensions.MatchesSpecs(t.Definition, unitSystem, designCode)).ToList();
         templates.ForEach(t => t.LoadPreviewImage(unitSystem, designCode));
         _currentTemplatesForUnitSystem.AddRange(templates);
      }

      #endregion
   }
}
