/*
 * Validates a parsed loads model of load cases, points and point load assignments with
 * FluentValidation rules built in the constructor from the injected wall limits. Each rule pairs a
 * private predicate with a localized message that carries the offending item's file position
 * through FormatError. Uniqueness checks compare an item only with the items before it in list
 * order. When more than one case label is blank, the per-assignment duplicate check is switched
 * off and a per-point count check applies instead.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads;

public sealed class LoadsValidator : FluentValidation.AbstractValidator<MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads>
{
	/// <summary>
	/// When self-weight is on, the first load case must have one of these two types.
	/// </summary>
	private static readonly HashSet<LoadCaseType> SelfWeightCaseTypes = new HashSet<LoadCaseType>
	{
		LoadCaseType.Dead,
		LoadCaseType.Others
	};

	/// <summary>
	/// A label counts as a duplicate only when an earlier definition has the same trimmed label. So
	/// the first occurrence passes and each later one fails. Blank labels always pass.
	/// </summary>
	/// <summary>
	/// Load case labels must be unique and within the load case limit, self-weight only on a Dead
	/// or Others first case; point numbers unique; each load on a defined point and case, once.
	/// </summary>
	public LoadsValidator(IWallLimits wallLimits)
	{
		// Equal to the limit is allowed: with a limit of 10, ten definitions pass and eleven fail.
		RuleFor((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.LoadCases.Definitions)
			.Must((List<LoadCaseDefinition> definitions) => definitions.Count <= wallLimits.LoadCases)
			.WithMessage(loads => Strings.StringValidationErrorX.FormatString(Strings.StringNoOfLoadCaseDefinitionsShouldBeLessOrEqualToX.FormatString(wallLimits.LoadCases)).Localize());
		// The message reads the first definition's position; it is built only on failure, and
		// IsSelfWeightAllowed fails only when at least one definition exists.
		RuleFor((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads)
			.Must(IsSelfWeightAllowed)
			.WithMessage(loads => FormatError(loads.LoadCases.Definitions.First().FilePosition, Strings.StringSelfWeightCanOnlyBeAppliedToLoadCasesDeadAndOthers));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.LoadCases.Definitions)
			.Must((loads, definition) => IsUniqueCaseLabel(definition, loads.LoadCases.Definitions))
			.WithMessage((loads, definition) => FormatError(definition.FilePosition, Strings.StringLabelIsNotUnique));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.Points)
			.Must((loads, point) => IsUniquePointNumber(point, loads.Points))
			.WithMessage((loads, point) => FormatError(point.FilePosition, Strings.StringDuplicate + " " + Strings.StringNode + " " + point.PointNumber));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.Points)
			.Must((loads, point) => HasLoadsForAllCases(point, loads))
			.WithMessage((loads, point) => FormatError(point.FilePosition, Strings.StringNode + " " + point.PointNumber + ": " + Strings.StringLoadCases));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.PointLoads)
			.Must((loads, assignment) => PointExists(assignment, loads.Points))
			.WithMessage((loads, assignment) => FormatError(assignment.FilePosition, Strings.StringNode + " " + assignment.PointNumber));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.PointLoads)
			.Must((loads, assignment) => CaseLabelExists(assignment, loads.LoadCases.Definitions))
			.WithMessage((loads, assignment) => FormatError(assignment.FilePosition, Strings.StringPointLoadLoadCase0NotDefined.FormatString(assignment.CaseLabel)));
		RuleForEach((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads) => loads.PointLoads)
			.Must((loads, assignment) => IsUniqueAssignment(assignment, loads))
			.WithMessage((loads, assignment) => FormatError(assignment.FilePosition, Strings.StringDuplicate + " " + Strings.StringPointLoad));
	}

	private static bool IsUniqueCaseLabel(LoadCaseDefinition definition, IEnumerable<LoadCaseDefinition> definitions)
	{
		if (string.IsNullOrWhiteSpace(definition.Label))
		{
			return true;
		}
		// TakeWhile stops at this very instance by reference, so only earlier definitions are
		// collected; for labels "A", " A", "B" the second fails because trimmed "A" is already in
		// the set.
		return !definitions.TakeWhile((LoadCaseDefinition other) => other != definition).Select((LoadCaseDefinition other) => other.Label.Trim()).ToHashSet()
			.Contains(definition.Label.Trim());
	}

	private static bool IsSelfWeightAllowed(MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads)
	{
		// No self-weight, or no load cases to attach it to, passes; otherwise only the first
		// definition's type decides.
		if (loads.LoadCases.SelfWeight && loads.LoadCases.Definitions.Any())
		{
			LoadCaseDefinition loadCaseDefinition = loads.LoadCases.Definitions.FirstOrDefault();
			if (loadCaseDefinition == null)
			{
				return false;
			}
			return SelfWeightCaseTypes.Contains(loadCaseDefinition.LoadCaseType);
		}
		return true;
	}

	private static bool IsUniquePointNumber(MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point point, IEnumerable<MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point> points)
	{
		// Only points before this one are searched; for numbers 1, 2, 1 the third point fails and
		// the first passes.
		return !points.TakeWhile((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point other) => other != point).ToList().Any((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point other) => point.PointNumber.Equals(other.PointNumber));
	}

	private static bool HasLoadsForAllCases(MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point point, MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads)
	{
		LoadCases loadCases = loads.LoadCases;
		List<LoadAssignment> list = loads.PointLoads.Where((LoadAssignment assignment) => assignment.PointNumber == point.PointNumber).ToList();
		// The count check applies only when more than one label is blank, the same condition under
		// which IsUniqueAssignment stops checking.
		if (!HasMultipleBlankLabels(loads))
		{
			return true;
		}
		// With no assignments at all every point passes; otherwise a point's assignment count must
		// equal the definition count, so three definitions and two assignments on point 5 make
		// point 5 fail.
		if (loads.PointLoads.Any())
		{
			return list.Count == loadCases.Definitions.Count;
		}
		return true;
	}

	private static bool PointExists(LoadAssignment assignment, IEnumerable<MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point> points)
	{
		return points.Any((MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Point point) => point.PointNumber.Equals(assignment.PointNumber));
	}

	private static bool CaseLabelExists(LoadAssignment assignment, IEnumerable<LoadCaseDefinition> definitions)
	{
		// Labels are compared exactly and case-sensitively, without the trimming IsUniqueCaseLabel
		// applies, so " A" does not match a case labelled "A".
		return definitions.Any((LoadCaseDefinition definition) => string.Equals(definition.Label, assignment.CaseLabel));
	}

	private static bool HasMultipleBlankLabels(MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads)
	{
		// Null, empty and whitespace-only labels all count as blank.
		return loads.LoadCases.Definitions.Count((LoadCaseDefinition definition) => string.IsNullOrWhiteSpace(definition.Label)) > 1;
	}

	private static bool IsUniqueAssignment(LoadAssignment assignment, MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model.Loads loads)
	{
		if (HasMultipleBlankLabels(loads))
		{
			return true;
		}
		// Only earlier assignments on the same point are searched, so for point 3 with labels A,
		// B, A the third assignment is the duplicate.
		return !(from other in loads.PointLoads
				where other.PointNumber.Equals(assignment.PointNumber)
				select other).TakeWhile((LoadAssignment other) => other != assignment)
			.ToList()
			.Any((LoadAssignment other) => string.Equals(other.CaseLabel, assignment.CaseLabel));
	}

	private static string FormatError(MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Position position, string message)
	{
		// The position and message fill the validation-error format before the result is
		// localized.
		return Strings.StringValidationErrorXY.FormatString(position, message).Localize();
	}
}
