/*
 * Handles exceptions through overloads that differ by an optional message, a tracking GUID string
 * and an OperationSourceInfo; one try-variant reports whether it handled an unauthorized-access
 * case.
 */
using System;
using MeldaZa.CoreAssets.GUI.Framework.Tools;

namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IErrorsHandlingService
{
	void HandleUnexpectedException(Exception exception, string trackingGuid, OperationSourceInfo source);

	void HandleUnexpectedException(Exception exception, string message, string trackingGuid, OperationSourceInfo sourceInfo);

	/// <summary>
	/// Here the message comes before the exception, the reverse of the four-argument overload.
	/// </summary>
	void HandleUnexpectedException(string message, Exception exception, OperationSourceInfo source);

	bool TryHandleUnauthorizedAccessException(string message, Exception exception, OperationSourceInfo sourceInfo);

	void HandleUnexpectedException(Exception exception, OperationSourceInfo source);

	void HandleException(string message, Exception exception);
}
