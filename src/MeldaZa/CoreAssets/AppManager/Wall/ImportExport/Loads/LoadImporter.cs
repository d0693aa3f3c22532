/*
 * Parses load text and merges it into a wall storage model. Parsed load cases become definitions
 * lettered from 'A', and parsed points become nodes keyed by point number. Point loads that are
 * not all zero are attached to those nodes. If the imported case list differs from the model's by
 * count, type, label or letter, all cases, point loads and plate area loads are replaced.
 * Otherwise only point loads are replaced and the self-weight flag is carried over. Combination
 * coefficients are adjusted on both paths.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads;
using System.Collections.Generic;
using System.Linq;
using App.WallModelValidation;
using AppManager.Wall.Core;
using AppManager.Wall.IO.Loads;
using AppManager.Wall.StorageModel;
using AppManager.Wall.StorageModel.Entities;
using AppManager.Wall.StorageModel.Entities.Assignments;
using AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using global::MeldaZa.CoreAssets.Geometry.Helpers;
using Infrastructure.Data;
using Infrastructure.Extensions;
using LoadCombinationExport;
using Localizer;

public sealed class LoadImporter : ICombinationImporter
{
    /// <summary>
    /// Letter of the first imported case; later cases take the following letters (A, B, C for three
    /// definitions), and only this one can include self weight.
    /// </summary>
    const char Case = 'A';

    public IOperationResult Import(string content, WallStorageModel model)
    {
        var parser = new LoadsParser(WallLimits.Instance, content);

        var parseResult = parser.ParseLoads();

        if (!parseResult.IsSuccess)
        {
            return new ImportResult()
            {
                Success = false,
                Error = parseResult.Error.Message
            };
        }

        var loadCaseDefinitions = new List<LoadCaseDefinition>();
        var loadPoints = new Dictionary<int, Node>();

        // Built from the model before anything changes, so IsChanged compares the imported list
        // against the prior state.
        var currentLoadCaseDefinitions = model.LoadCaseDefinitions.Select(x => new LoadCaseDefinition(x)).ToList();

        ConvertLoadCaseDefinitions(parseResult.Value, loadCaseDefinitions);
        ConvertLoadPointsDefinitions(parseResult.Value, loadPoints);
        // Runs after both conversions because it looks up nodes by point number and cases by label
        // or position.
        AdjustPointLoads(parseResult.Value, loadPoints, loadCaseDefinitions);

        // Points count here even if all their loads were skipped, so such a file passes and ends
        // with existing point loads cleared and none added.
        if (loadCaseDefinitions.Any() == false && loadPoints.Any() == false)
        {
            var error = Strings.StringNothingToImport.Localize();

            return new ImportResult
            {
                Success = false,
                Error = error,
                HasFoundNothingToImport = true,
            };
        }

        // Only nodes that received at least one point load enter the model.
        var loadPointsToImport = Filter(loadPoints.Values).ToList();

        var loadCaseDefinitionsChanged = IsChanged(currentLoadCaseDefinitions, loadCaseDefinitions);
        if (loadCaseDefinitionsChanged)
        {
            ResetModel(model, loadCaseDefinitions, loadPointsToImport);
        }
        else
        {
            var selfWeightCase = Case.ToString();

            var currentSelfWeightCaseDefinition =
                model.LoadCaseDefinitions.FirstOrDefault(x => x.Case == selfWeightCase);
            
            var selfWeightCaseDefinition = loadCaseDefinitions.FirstOrDefault(x => x.Case == selfWeightCase);
            
            if (currentSelfWeightCaseDefinition != null && selfWeightCaseDefinition != null)
            {
                currentSelfWeightCaseDefinition.IsSelfWeightIncluded = selfWeightCaseDefinition.IsSelfWeightIncluded;
            }

            AppendModel(model, loadPointsToImport);
        }

        ModelHelper.AdjustNumberOfLoadCombinationCoefficients(model);

        return new ImportResult
        {
            Success = true,
            LoadCaseDefinitionsChanged = loadCaseDefinitionsChanged,
        };
    }

    /// <summary>
    /// Clearing runs before adding, so the newly added nodes are not stripped by ClearLoadPoints.
    /// </summary>
    void ResetModel(
        WallStorageModel model,
        List<LoadCaseDefinition> newDefinitions,
        List<Node> newPointLoads)
    {
        model.LoadCaseDefinitions.Clear();

        ClearLoadPoints(model);
        ClearAreaLoads(model);

        AddLoadCases(model, newDefinitions);
        AddLoadPointsWithIds(newPointLoads, model);
    }

    /// <summary>
    /// Keeps the model's load cases and plate area loads; only point loads are replaced.
    /// </summary>
    void AppendModel(WallStorageModel model, List<Node> newPointLoads)
    {
        ClearLoadPoints(model);

        AddLoadPointsWithIds(newPointLoads, model);
    }

    void ConvertLoadCaseDefinitions(AppManager.Wall.IO.Loads.Model.Loads loads, List<LoadCaseDefinition> loadCaseDefinitions)
    {
        var number = Case;
        foreach (var item in loads.LoadCases.Definitions)
        {
            // Self weight is set only on the first definition, and only when the parsed file
            // enables it.
            var definitionToAdd = new LoadCaseDefinition(item, number == Case && loads.LoadCases.SelfWeight, number.ToString());
            loadCaseDefinitions.Add(definitionToAdd);

            number++;
        }
    }

    void ConvertLoadPointsDefinitions(AppManager.Wall.IO.Loads.Model.Loads loads, Dictionary<int, Node> loadPoints)
    {
        foreach(var item in loads.Points)
        {
            var number = item.PointNumber;
            var xCoordinate = item.X;
            var yCoordinate = item.Y;

            var point = new Point(xCoordinate, yCoordinate);
            var node = new Node(point);
                
            // A repeated point number makes Dictionary.Add throw, which leaves Import with an
            // exception.
            loadPoints.Add(number, node);
        }
    }

    void AdjustPointLoads(AppManager.Wall.IO.Loads.Model.Loads loads, Dictionary<int, Node> loadPoints, List<LoadCaseDefinition> loadCaseDefinitions)
    {
        var pointLoadAssignments = loads.PointLoads;

        if (pointLoadAssignments.Count == 0)
        {
            return;
        }

        var nodeGroupedLoads = pointLoadAssignments
            .GroupBy(x => x.PointNumber)
            .Select(x => new { PointNumber = x.Key, Loads = x.ToList() })
            .ToList();

        // With two or more blank labels, labels cannot tell cases apart, so the i-th load of a
        // point goes to the i-th definition; for example, two unlabeled cases and two loads on
        // point 3 give cases A and B.
        var convertCaseLabels = loadCaseDefinitions.Count(x => string.IsNullOrWhiteSpace(x.Label)) > 1;

        foreach (var nodeGroupedLoad in nodeGroupedLoads)
        {
            // A load naming a point number absent from the points list throws KeyNotFoundException
            // here.
            var node = loadPoints[nodeGroupedLoad.PointNumber];
            for (int i = 0; i < nodeGroupedLoad.Loads.Count; i++)
            {
                var load = nodeGroupedLoad.Loads[i];

                var loadCase = convertCaseLabels ? loadCaseDefinitions[i] : loadCaseDefinitions.FirstOrDefault(x => string.Equals(x.Label, load.CaseLabel));

                // A load with all seven components near zero adds nothing to the node.
                var isEmpty = PointsConverter.IsNear(load.Px, 0)
                              && PointsConverter.IsNear(load.Py, 0)
                              && PointsConverter.IsNear(load.Pz, 0)
                              && PointsConverter.IsNear(load.Ez, 0)
                              && PointsConverter.IsNear(load.Mx, 0)
                              && PointsConverter.IsNear(load.My, 0)
                              && PointsConverter.IsNear(load.Mz, 0);

                if (isEmpty)
                {
                    continue;
                }

                // A label that matches no definition drops the load without an error.
                if (loadCase == null)
                {
                    continue;
                }

                node.Assignments.PointLoads.Add(new PointLoadAssignment
                {
                    LoadCase = loadCase.Case,

                    Px = load.Px,
                    Py = load.Py,
                    Pz = load.Pz,

                    Ez = load.Ez,

                    Mx = load.Mx,
                    My = load.My,
                    Mz = load.Mz,
                });
            }
        }
    }

    /// <summary>
    /// Compares position by position, so the same cases in a different order count as changed.
    /// </summary>
    bool IsChanged(List<LoadCaseDefinition> currentDefinitions, List<LoadCaseDefinition> newDefinitions)
    {
        if (currentDefinitions.Count != newDefinitions.Count)
        {
            return true;
        }

        for (int i = 0; i < currentDefinitions.Count; i++)
        {
            var currentDefinition = currentDefinitions[i];
            var newDefinition = newDefinitions[i];

            if (currentDefinition.LoadCaseType != newDefinition.LoadCaseType ||
                currentDefinition.Label != newDefinition.Label ||
                currentDefinition.Case != newDefinition.Case)
            {
                return true;
            }
        }

        return false;
    }

    IEnumerable<Node> Filter(IEnumerable<Node> nodes)
    {
        return nodes.Where(x => x.Assignments.PointLoads.Any());
    }

    void ClearLoadPoints(WallStorageModel model)
    {
        // Copied to a list first because nodes may be removed from model.Nodes inside the loop.
        var currentPointLoads = model.Nodes.Where(x => x.Assignments.PointLoads.Any()).ToList();
        foreach (var item in currentPointLoads)
        {
            item.Assignments.PointLoads.Clear();

            // Nodes that still hold other assignments stay in the model; only nodes left with
            // nothing are removed.
            if (item.HasAssignedProperties() == false)
            {
                model.Nodes.Remove(item);
            }
        }
    }

    void ClearAreaLoads(WallStorageModel model)
    {
        // Every plate loses both its linear and its uniform area loads.
        foreach (var item in model.Plates)
        {
            item.Assignments.LinearAreaLoadAssignments.Clear();
            item.Assignments.UniformAreaLoadAssignments.Clear();
        }
    }

    void AddLoadCases(WallStorageModel model, List<LoadCaseDefinition> newDefinitions)
    {
        foreach (var item in newDefinitions)
        {
            // Adds a case only if its letter is not already present; after ResetModel the list is
            // empty, so every new case is added.
            var definition = model.LoadCaseDefinitions.FirstOrDefault(x => x.Case == item.Case);

            if (definition == null)
            {
                model.LoadCaseDefinitions.Add(item);
            }
        }

        // The list is rebuilt in case-letter order.
        var orderedDefinitions = model.LoadCaseDefinitions.OrderBy(x => x.Case).ToList();
        model.LoadCaseDefinitions.Clear();
        model.LoadCaseDefinitions.AddRange(orderedDefinitions);
    }

    void AddLoadPointsWithIds(IEnumerable<Node> newPoints, WallStorageModel model)
    {
        // Read before the new nodes are appended; every node with Id zero or below is then
        // numbered consecutively from it, e.g. 10 and 11 for two new nodes.
        var id = model.GetNewNodeId();

        var allNodes = model.Nodes.Concat(newPoints).ToList();
        model.Nodes.Clear();
        model.Nodes.AddRange(allNodes);

        foreach (var point in allNodes)
        {
            if (point.Id <= 0)
            {
                point.Id = id++;
            }
        }
    }
}
