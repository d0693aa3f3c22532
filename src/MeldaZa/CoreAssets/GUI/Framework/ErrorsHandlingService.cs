/*
 * Routes every overload to the four-argument HandleUnexpectedException, which logs the exception
 * at error level with its source, tracking id and message, then shows an error dialog over the
 * active window. Overloads pass null for the pieces they lack.
 */
using System;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Logger;

namespace MeldaZa.CoreAssets.GUI.Framework;

/// <summary>
/// Logs an exception with the operation it came from and shows its message to the user.
/// </summary>
public sealed class ErrorsHandlingService : IErrorsHandlingService
{
	private readonly IDialogService _dialogService;
	private readonly ILogger _logger;

	public ErrorsHandlingService(IDialogService dialogService, ILogger logger)
	{
		_dialogService = dialogService;
		_logger = logger;
	}

	public void HandleUnexpectedException(Exception exception, string trackingGuid, OperationSourceInfo source)
	{
		HandleUnexpectedException(exception, null, trackingGuid, source);
	}

	public void HandleUnexpectedException(Exception exception, string message, string trackingGuid, OperationSourceInfo sourceInfo)
	{
		// The text is built only when the logger asks for it; null parts print empty and Trim
		// removes the outer spaces, so a message "Save failed" alone logs as "Save failed".
		_logger.Log(LoggingLevel.Error, () => $"{sourceInfo?.CallerInfo} {sourceInfo?.FilePath} {trackingGuid} {message}".Trim(), exception);
		// With a message, it is the main text and the exception's message is the detail; without
		// one, the exception's message is the main text and there is no detail.
		_dialogService.Error(_dialogService.ActiveWindow, _dialogService.PrepareMessage(message ?? exception?.Message, message == null ? null : exception?.Message));
	}

	public void HandleUnexpectedException(string message, Exception exception, OperationSourceInfo source)
	{
		HandleUnexpectedException(exception, message, null, source);
	}

	/// <summary>
	/// Only an <see cref="UnauthorizedAccessException"/> is handled (reported as access denied).
	/// </summary>
	public bool TryHandleUnauthorizedAccessException(string message, Exception exception, OperationSourceInfo sourceInfo)
	{
		// Any other exception, or null, returns false and leaves it to the caller.
		if (!(exception is UnauthorizedAccessException))
		{
			return false;
		}

		HandleUnexpectedException(exception, message, null, sourceInfo);
		return true;
	}

	public void HandleUnexpectedException(Exception exception, OperationSourceInfo source)
	{
		HandleUnexpectedException(exception, null, null, source);
	}

	public void HandleException(string message, Exception exception)
	{
		HandleUnexpectedException(exception, message, null, null);
	}
}
