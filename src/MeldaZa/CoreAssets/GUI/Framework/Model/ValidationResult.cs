/*
 * Three validation outcomes, in the order Ok, Warning, Error, with values 0, 1 and 2.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model;

public enum ValidationResult
{
	Ok,
	Warning,
	Error
}
