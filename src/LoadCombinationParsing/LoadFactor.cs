/*
 * Holds one load case type and its numeric factor; LoadCombinationFactors skips zero-valued
 * instances when it builds a combination.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace LoadCombinationParsing;

internal sealed class LoadFactor
{
  private LoadCaseType type;

  private double value;

  public LoadCaseType Type
  {
    get { return type; }
    set { type = value; }
  }

  public double Value
  {
    get { return this.value; }
    set { this.value = value; }
  }

  public LoadFactor(LoadCaseType type, double value)
  {
    Type = type;
    Value = value;
  }
}
