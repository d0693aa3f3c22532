#nullable disable
namespace Data.Validation
{
  /// <summary>
  /// Marks the bindable edit model of the wall settings.
  /// </summary>
  internal interface IEditableWallSettings
  {
  }
}
