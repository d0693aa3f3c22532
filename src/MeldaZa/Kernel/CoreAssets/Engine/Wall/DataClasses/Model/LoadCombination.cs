/*
 * Holds one load combination: a LoadLevel and a table of double factors keyed by load case,
 * serialized under MessagePack keys 0 and 1. Both constructors start Factors as an empty
 * dictionary.
 */
using MessagePack;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using System;
using System.Collections.Generic;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    [MessagePackObject()]
    [Serializable()]
    public sealed class LoadCombination
    {
        [MessagePack.Key(0)]
        public LoadLevel LoadLevel { get; set; }
        [MessagePack.Key(1)]
        public Dictionary<LoadCases, double> Factors { get; set; } = new Dictionary<LoadCases, double>();

        public LoadCombination(LoadLevel loadLevel)
        {
            LoadLevel = loadLevel;
        }

        public LoadCombination()
        {
        }
    }
}
