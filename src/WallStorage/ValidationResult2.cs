/*
 * Holds the outcome of validating a stored wall model: the model, a validity flag, a cancel flag
 * and an optional error message.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace WallStorage
{
	public sealed class ValidationResult2
	{
		/// <summary>
		/// isValid defaults to true, so passing only a model gives a valid result. Canceled starts
		/// false and ErrorMessage starts null.
		/// </summary>
		public ValidationResult2(WallStorageModel model, bool isValid = true)
		{
			this.Model = model;
			this.IsValid = isValid;
		}

		public WallStorageModel Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.model = value;
			}
		}

		public bool Canceled
		{
			get
			{
				return this.canceled;
			}
			set
			{
				this.canceled = value;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.isValid;
			}
			set
			{
				this.isValid = value;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
			set
			{
				this.errorMessage = value;
			}
		}

		/// <summary>
		/// Both Invalid factories return a result with no model and IsValid false.
		/// </summary>
		public static ValidationResult2 Invalid()
		{
			return new ValidationResult2(null, false);
		}

		public static ValidationResult2 Invalid(string errorMessage)
		{
			return new ValidationResult2(null, false)
			{
				ErrorMessage = errorMessage
			};
		}

		private WallStorageModel model;

		private bool canceled;

		private bool isValid;

		private string errorMessage;
	}

	public sealed class ValidationStub
	{
	}
}
