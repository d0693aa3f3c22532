/*
 * Immutable pairing of a Plate with an owner count, both set once in the constructor and exposed
 * as read-only properties.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;

    internal sealed class OwnerOfShape
    {
        public OwnerOfShape(Plate shape, int numberOfOwners)
        {
            this.Plate = shape;
            this.NumberOfOwners = numberOfOwners;
        }

        public Plate Plate { get; }

        public int NumberOfOwners { get; }
    }
}
