namespace App.Diagrams
{
    public enum SnapPointsCollectorMode
    {
        /// <summary>
        /// Keeps the candidate closest to the reference point and stops accepting further snap
        /// categories once one candidate is held.
        /// </summary>
        ClosestMatch,
    }
}
