// Stand-in for Fclp (FluentCommandLineParser): the option setup and parsing the command-line program calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace Fclp
{
	public interface ICommandLineParserResult
	{
		bool HasErrors { get; }

		string ErrorText { get; }

		bool HelpCalled { get; }

		/// <summary>Options given on the command line that were not set up: key without its dashes, value or null.</summary>
		IEnumerable<KeyValuePair<string, string>> AdditionalOptionsFound { get; }
	}

	internal interface ICommandLineOption
	{
		char ShortName { get; }

		string LongName { get; }

		bool IsRequired { get; }

		bool IsFlag { get; }

		/// <summary>Binds the value; returns an error text or null.</summary>
		string Bind(string value);

		void BindDefault();
	}

	public class CommandLineOption<TProperty> : ICommandLineOption
	{
		private Action<TProperty> callback;
		private bool hasDefault;
		private TProperty defaultValue;

		internal CommandLineOption()
		{
		}

		public char ShortName { get; private set; }

		public string LongName { get; private set; }

		public bool IsRequired { get; private set; }

		public bool IsFlag => typeof(TProperty) == typeof(bool);

		private string Name => ShortName + ":" + LongName;

		public CommandLineOption<TProperty> As(char shortOption, string longOption)
		{
			ShortName = shortOption;
			LongName = longOption;
			return this;
		}

		public CommandLineOption<TProperty> Required()
		{
			IsRequired = true;
			return this;
		}

		public CommandLineOption<TProperty> SetDefault(TProperty value)
		{
			hasDefault = true;
			defaultValue = value;
			return this;
		}

		public CommandLineOption<TProperty> Callback(Action<TProperty> callback)
		{
			this.callback = callback;
			return this;
		}

		string ICommandLineOption.Bind(string value)
		{
			object parsed;
			if (IsFlag)
			{
				if (value == null)
					parsed = true;
				else if (bool.TryParse(value, out var flag))
					parsed = flag;
				else
					return "Option '" + Name + "' parse error: could not parse '" + value + "' to a boolean.";
			}
			else
			{
				if (value == null)
					return "Option '" + Name + "' expects a value.";
				try
				{
					parsed = System.Convert.ChangeType(value, typeof(TProperty), CultureInfo.InvariantCulture);
				}
				catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
				{
					return "Option '" + Name + "' parse error: could not parse '" + value + "' to " + typeof(TProperty).Name + ".";
				}
			}

			callback?.Invoke((TProperty)parsed);
			return null;
		}

		void ICommandLineOption.BindDefault()
		{
			if (hasDefault)
				callback?.Invoke(defaultValue);
		}
	}

	/// <summary>
	/// Parses "-k value", "--key value" and "--key=value" forms. A key matches a set-up option by its short or
	/// long name (case-sensitive), whichever dash prefix it has. Flags (bool options) take an optional
	/// true/false. Options not set up are returned in AdditionalOptionsFound; "h", "help" and "?" mark a help call.
	/// </summary>
	public class FluentCommandLineParser<T>
	{
		private static readonly string[] HelpKeys = { "h", "help", "?" };

		private readonly List<ICommandLineOption> options = new List<ICommandLineOption>();

		public CommandLineOption<TProperty> Setup<TProperty>(Expression<Func<T, TProperty>> propertyPicker)
		{
			var option = new CommandLineOption<TProperty>();
			options.Add(option);
			return option;
		}

		public ICommandLineParserResult Parse(string[] args)
		{
			var result = new ParserResult();
			var found = new HashSet<ICommandLineOption>();

			for (int i = 0; i < args.Length; i++)
			{
				string key = OptionKey(args[i]);
				if (key == null)
					continue; // a value with no option before it

				string value = null;
				int separator = key.IndexOf('=');
				if (separator >= 0)
				{
					value = key.Substring(separator + 1);
					key = key.Substring(0, separator);
				}

				var option = options.FirstOrDefault(o => key == o.LongName || (key.Length == 1 && key[0] == o.ShortName));

				if (value == null && i + 1 < args.Length && OptionKey(args[i + 1]) == null)
				{
					// A flag only takes a following true/false.
					if (option == null || !option.IsFlag || bool.TryParse(args[i + 1], out _))
						value = args[++i];
				}

				if (option == null)
				{
					result.Additional.Add(new KeyValuePair<string, string>(key, value));
					if (HelpKeys.Contains(key))
						result.HelpCalled = true;
					continue;
				}

				found.Add(option);
				string error = option.Bind(value);
				if (error != null)
					result.Errors.Add(error);
			}

			foreach (var option in options.Where(o => !found.Contains(o)))
			{
				if (option.IsRequired)
					result.Errors.Add("Option '" + option.ShortName + ":" + option.LongName + "' is required.");
				else
					option.BindDefault();
			}

			return result;
		}

		/// <summary>The key of an option argument ("-i", "--input") without its dashes; null for a value.</summary>
		private static string OptionKey(string arg)
		{
			if (arg == null || arg.Length < 2 || arg[0] != '-')
				return null;
			return arg.StartsWith("--", StringComparison.Ordinal) ? (arg.Length > 2 ? arg.Substring(2) : null) : arg.Substring(1);
		}

		private sealed class ParserResult : ICommandLineParserResult
		{
			public readonly List<string> Errors = new List<string>();

			public readonly List<KeyValuePair<string, string>> Additional = new List<KeyValuePair<string, string>>();

			public bool HasErrors => Errors.Count > 0;

			public string ErrorText => string.Join(Environment.NewLine, Errors);

			public bool HelpCalled { get; set; }

			public IEnumerable<KeyValuePair<string, string>> AdditionalOptionsFound => Additional;
		}
	}
}
