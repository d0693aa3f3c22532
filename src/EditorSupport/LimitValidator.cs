/*
 * Checks whether adding stiffeners or nodes would take the wall model past the counts in a
 * WallLimits instance, and shows an error dialog when it would. Both checks send that dialog
 * through one NonBlockingLock, so a new dialog is queued only when TryAcquire succeeds.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace EditorSupport
{
  internal sealed class LimitValidator :
    ILayerVisibility
  {
    private readonly IWallProjectContext projectContext;
    private readonly IWindowProvider windowProvider;
    private readonly IDialogService dialogService;
    /// <summary>
    /// Each validator creates its own limits object, and both checks compare their predicted counts
    /// against it.
    /// </summary>
    private readonly IWallLimits limits = new App.WallModelValidation.WallLimits();

    private readonly MeldaZa.CoreAssets.Infrastructure.NonBlockingLock nonBlockingLock = new MeldaZa.CoreAssets.Infrastructure.NonBlockingLock();

    public LimitValidator(IWallProjectContext projectContext, IWindowProvider windowProvider, IDialogService dialogService
    )
    {
      this.projectContext = projectContext;
      this.windowProvider = windowProvider;
      this.dialogService = dialogService;
    }

    /// <summary>
    /// Returns true when the model's LinearObjects count plus the stiffeners to insert stays within
    /// TotalNoOfStiffeners, and an equal count passes. With a limit of 100 and 95 existing,
    /// inserting 5 gives 100 and returns true, while inserting 6 gives 101, queues the error and
    /// returns false.
    /// </summary>
    public bool IsLayerLocked(int numberOfStiffenersToInsert)
    {
      var predictedCount = this.projectContext.Model.LinearObjects.Count + numberOfStiffenersToInsert;
      if (predictedCount <= this.limits.TotalNoOfStiffeners)
      {
        return true;
      }

      var errorMessage = Strings.StringCannotAddMoreThanXStiffeners.FormatWith(this.limits.TotalNoOfStiffeners).ToSentenceForm();

      this.InvokeIfNotAlreadyInvoking(() => this.ShowErrorMessage(errorMessage));
      return false;
    }
    /// <summary>
    /// Same rule for Nodes against TotalNoOfNodes. Adding 0 nodes passes whenever the model is
    /// already within the limit.
    /// </summary>
    public bool IsLayerVisible(int numberOfNodesToAdd)
    {
      var predictedCount = this.projectContext.Model.Nodes.Count + numberOfNodesToAdd;
      if (predictedCount <= this.limits.TotalNoOfNodes)
      {
        return true;
      }

      var errorMessage = Strings.StringCannotAddMoreThanXNodes.FormatWith(this.limits.TotalNoOfNodes).ToSentenceForm();

      this.InvokeIfNotAlreadyInvoking(() => this.ShowErrorMessage(errorMessage));
      return false;
    }

    /// <summary>
    /// The lock is taken before the action is queued and is released in finally after the action
    /// runs, even if it throws. A call that fails TryAcquire while the lock is held queues nothing,
    /// so its message is dropped.
    /// </summary>
    private void InvokeIfNotAlreadyInvoking(Action action)
    {
      if (nonBlockingLock.TryAcquire())
      {
        LayoutHelper.BeginInvokeOnApplicationThread(() =>
        {
          try
          {
            action();
          }
          finally
          {
            nonBlockingLock.Release();
          }
        });
      }
    }

    /// <summary>
    /// Hand icon with an OK button only. The box is owned by the provider's owner window and titled
    /// with WallGlobalInfo.ShortName.
    /// </summary>
    private void ShowErrorMessage(string errorMessage)
    {
      dialogService.Show(
      windowProvider.GetOwnerWindow(),
      errorMessage,
      WallGlobalInfo.ShortName,
      System.Windows.MessageBoxButton.OK,
      System.Windows.MessageBoxImage.Hand,
      System.Windows.MessageBoxResult.OK);
    }
  }
}
