/*
 * Validates a meshed analytical model with FluentValidation against the wall storage model passed
 * to the constructor. Four rules apply in order. Element and joint counts must stay within the
 * program limits, nodes carrying assigned properties must land on a meshed element or a joint, and
 * every non-stiffener linear element must lie on the plate. Each rule inspects the whole model and
 * reports one localized message.
 */
using System.Linq;
using FluentValidation;
using MeshGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    public sealed class AnalyticalModelValidator : AbstractValidator<AnalyticalModel>
    {
        private readonly WallStorageModel _model;

        public AnalyticalModelValidator(WallStorageModel model)
        {
            _model = model;
            // A null model fails both count rules; a count equal to the limit passes, because only
            // a greater count fails.
            RuleFor(m => m).Must(a => a != null && !(a.NumberOfElements > AnalyticalModel.MaxSupportedNumberOfElements))
                .WithMessage(Strings.StringNoOfElementsExceedsProgramLimitationOf0.Format(AnalyticalModel.MaxSupportedNumberOfElements).ToDisplayString());
            RuleFor(m => m).Must(a => a != null && (!(a.Joints.Count > AnalyticalModel.MaxSupportedNumberOfJoints)))
                .WithMessage(Strings.StringNoOfNodesExceedsProgramLimitationOf0.Format(AnalyticalModel.MaxSupportedNumberOfJoints).ToDisplayString());
            RuleFor(m => m).Must(AreAssignedNodesAttached)
                .WithMessage(Strings.StringNodeSWithAssignedPropertiesMustBeAttachedToAnElement.ToDisplayString());
            RuleFor(m => m).Must(AreNonStiffenerElementsInsidePlate)
                .WithMessage(Strings.StringNullStiffenerElementsDetectedOutOfPlateElements.ToDisplayString());
        }

        /// <summary>
        /// A non-stiffener line passes when both of its joints are plate joints, it has an element,
        /// and either that element or its neighbour across the line is assigned: the left neighbour
        /// for vertical lines, the one below for horizontal lines.
        /// </summary>
        private bool AreNonStiffenerElementsInsidePlate(AnalyticalModel a)
        {
            foreach (LinearMeshElement linearElement in a.LinearElements)
            {
                if (!string.IsNullOrWhiteSpace(linearElement.LinearObject.Assignments.StiffenerLabel))
                {
                    continue;
                }
                if (!a.PlateRelatedJoints.Contains(linearElement.StartJoint.JointId)
                    || !a.PlateRelatedJoints.Contains(linearElement.EndJoint.JointId)
                    || linearElement.Element == null)
                {
                    return false;
                }
                MeshElement element = linearElement.Element;
                if (element.IsAssigned)
                {
                    continue;
                }
                if (DefinitionsHelper.IsVertical(linearElement.LinearObject))
                {
                    // A neighbour that GetElementAt returns as null counts as unassigned and fails
                    // the check.
                    if (!(a.GetElementAt(element.Column - 1, element.Row)?.IsAssigned ?? false))
                    {
                        return false;
                    }
                    continue;
                }
                // Lines that are neither vertical nor horizontal pass without any neighbour check.
                if (DefinitionsHelper.IsHorizontal(linearElement.LinearObject)
                    && !(a.GetElementAt(element.Column, element.Row - 1)?.IsAssigned ?? false))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A node passes when the element found at its location has both shapes; otherwise it needs
        /// a joint that both joint lookups find.
        /// </summary>
        private bool AreAssignedNodesAttached(AnalyticalModel a)
        {
            // ToHashSet drops duplicate nodes after sorting, and the sort only decides which node
            // is checked first, because the method returns at the first failure.
            foreach (Node node in _model.Nodes
                .Where(it => it.HasAssignedProperties())
                .OrderBy(it => it.Location.X)
                .ThenBy(it => it.Location.Y)
                .ToHashSet())
            {
                // The node's coordinates are rounded before being located among the X and Y grid
                // lines, which gives the column and row of the element to inspect.
                int row = MeshMath.FindLowerBoundIndex(a.Lines.LinesY, MeshMath.RoundToPrecision(node.Location.Y));
                int column = MeshMath.FindLowerBoundIndex(a.Lines.LinesX, MeshMath.RoundToPrecision(node.Location.X));
                MeshElement element = a.GetElementAt(column, row);
                if (element?.Shape == null || element.ModelShape == null)
                {
                    if (!a.FindJointIdAtNode(node).HasValue)
                    {
                        return false;
                    }
                    if (a.FindJointAt(node.Location.X, node.Location.Y) == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
