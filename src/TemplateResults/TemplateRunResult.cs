/*
 * Collects the outcome of a template run: the resulting storage model, plates to show as colored
 * zones, error and debug messages, validation failures from FluentValidation, and the names of
 * evaluated parameters.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;

namespace TemplateResults
{
	public sealed class TemplateRunResult
	{
		/// <summary>
		/// Null until a caller sets it.
		/// </summary>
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

		/// <summary>
		/// Starts as an empty list but, unlike the other lists, can be replaced, including with
		/// null, so readers should not assume it is non-null.
		/// </summary>
		public List<Plate> ColoredZones
		{
			get
			{
				return this.coloredZones;
			}
			set
			{
				this.coloredZones = value;
			}
		}

		/// <summary>
		/// Read-only reference, so callers add to this list rather than assign a new one. The same
		/// holds for DebugMessages, ResultValidationFailures and ParameterNames.
		/// </summary>
		public List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage> Errors
		{
			get
			{
				return this.errors;
			}
		}

		public List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage> DebugMessages
		{
			get
			{
				return this.debugMessages;
			}
		}

		public List<FluentValidation.Results.ValidationFailure> ResultValidationFailures
		{
			get
			{
				return this.resultValidationFailures;
			}
		}

		public List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateParameterName> ParameterNames
		{
			get
			{
				return this.parameterNames;
			}
		}

		private WallStorageModel model;

		private List<Plate> coloredZones = new List<Plate>();

		private readonly List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage> errors = new List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage>();

		private readonly List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage> debugMessages = new List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateMessage>();

		private readonly List<FluentValidation.Results.ValidationFailure> resultValidationFailures = new List<FluentValidation.Results.ValidationFailure>();

		private readonly List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateParameterName> parameterNames = new List<MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO.TemplateParameterName>();
	}
}
