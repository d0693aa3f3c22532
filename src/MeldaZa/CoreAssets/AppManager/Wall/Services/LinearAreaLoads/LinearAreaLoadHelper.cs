/*
 * Answers yes-or-no questions about linear area load assignments: whether the shared validator
 * accepts one, and whether its load components are zero. Every zero test goes through AreEqual, so
 * changing Tolerance changes all of them.
 */
using App.WallModelValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using System;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Services.LinearAreaLoads
{
    public static class LinearAreaLoadHelper
    {
        /// <summary>
        /// One validator instance, built once, serves every call.
        /// </summary>
        private static readonly LinearAreaLoadAssignmentValidator Validator = new(ValidationContext2.CreateDefault(), null);

        private const double Tolerance = 0.0001;

        public static bool IsAssignmentValid(ILinearAreaLoadAssignment a)
        {
            return Validator.Validate(a).IsValid;
        }

        public static bool HasOnlyZeroComponents(ILinearAreaLoadAssignment a)
        {
            // Top and bottom values on all three axes must all be near zero.
            double[] components = [a.TopWx, a.TopWy, a.TopWz, a.BottomWx, a.BottomWy, a.BottomWz];
            return components.All(c => AreEqual(c, 0));
        }

        public static bool HasZeroVerticalLoads(ILinearAreaLoadAssignment a)
        {
            // Only the z components are checked; x and y are ignored.
            return AreEqual(a.TopWz, 0) && AreEqual(a.BottomWz, 0);
        }

        public static bool IsWzZero(LinearAreaLoadValue a)
        {
            return AreEqual(a.Wz, 0);
        }

        /// <summary>
        /// The difference must be strictly below Tolerance, so 0.00005 counts as zero but 0.0001
        /// does not.
        /// </summary>
        private static bool AreEqual(double a, double b)
        {
            return Math.Abs(a - b) < Tolerance;
        }
    }
}
