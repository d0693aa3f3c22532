namespace App.Support
{
    internal interface DesignInput
    {
        /// <summary>
        /// Accepts one message string. How it is delivered depends on the implementation.
        /// </summary>
        void Post(string message);
    }
}
