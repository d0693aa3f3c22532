/*
 * Records a parameter's key along with its name before and after evaluation, built from a
 * ParameterRuntime.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO
{
	public sealed class TemplateParameterName
	{
		/// <summary>
		/// Both names start as runtime.Name, so they differ only after a caller sets one of them.
		/// </summary>
		internal TemplateParameterName(ParameterRuntime runtime)
		{
			this.Key = runtime.Definition.Key;
			this.OriginalName = runtime.Name;
			this.EvaluatedName = runtime.Name;
		}

		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public string OriginalName
		{
			get
			{
				return this.originalName;
			}
			set
			{
				this.originalName = value;
			}
		}

		public string EvaluatedName
		{
			get
			{
				return this.evaluatedName;
			}
			set
			{
				this.evaluatedName = value;
			}
		}

		private string key;

		private string originalName;

		private string evaluatedName;
	}
}
