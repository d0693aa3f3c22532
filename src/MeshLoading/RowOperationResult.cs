/*
 * Carries the outcome of a row operation as three values: a row count, whether the target was
 * empty before, and a success flag. All three are set by the constructor and stay publicly
 * writable with no checks, so a negative count or a contradictory flag pair is kept as given.
 */
namespace MeshLoading
{
    internal sealed class RowOperationResult
    {
        private int _numOfRows;
        private bool _wasEmptyBefore;
        private bool _success;

        public RowOperationResult(int numOfRows, bool wasEmptyBefore, bool success)
        {
            NumOfRows = numOfRows;
            WasEmptyBefore = wasEmptyBefore;
            Success = success;
        }

        public int NumOfRows
        {
            get
            {
                return _numOfRows;
            }

            set
            {
                _numOfRows = value;
            }
        }

        public bool WasEmptyBefore
        {
            get
            {
                return _wasEmptyBefore;
            }

            set
            {
                _wasEmptyBefore = value;
            }
        }

        public bool Success
        {
            get
            {
                return _success;
            }

            set
            {
                _success = value;
            }
        }
    }
}
