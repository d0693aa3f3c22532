/*
 * Marks an engine feedback item as either information or an error; the enum is marked Serializable
 * so it can be binary-serialized.
 */
#region Using directives

using System;

using MeldaZa.Kernel.Fem;
using MeldaZa.Kernel.Fem.ResFiles.Output;
using MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

#endregion

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business
{
    [Serializable]
    public enum EngineFeedbackItemType { Info, Error }
}
