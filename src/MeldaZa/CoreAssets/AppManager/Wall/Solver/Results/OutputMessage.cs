/*
 * Wraps a single text message in a mutable object; FromString is shorthand for the constructor,
 * and neither checks the text, so null is kept as given.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Results
{
    public sealed class OutputMessage
    {
        private string _message;

        public OutputMessage(string message)
        {
            Message = message;
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public static OutputMessage FromString(string message)
        {
            return new OutputMessage(message);
        }
    }
}
