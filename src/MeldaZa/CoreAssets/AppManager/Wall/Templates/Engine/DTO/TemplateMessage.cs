/*
 * Carries a text message, optionally tagged with the function that produced it.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO
{
	public sealed class TemplateMessage
	{
		public TemplateMessage(string message)
		{
			this.Message = message;
		}

		public TemplateMessage()
		{
		}

		public string Function
		{
			get
			{
				return this.function;
			}
			set
			{
				this.function = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}

		/// <summary>
		/// Example: Function "Sum" and Message "no input" give "Sum - no input"; a blank Function
		/// yields Message alone.
		/// </summary>
		public string FullMessage
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(this.Function))
				{
					return this.Function + " - " + this.Message;
				}
				return this.Message;
			}
		}

		private string function;

		private string message;
	}
}
