/*
 * Tells whether a command runs synchronously or asynchronously.
 */
namespace MeldaZa.Products.Wall.Services
{
    public enum CommandExecutionMode
    {
        Synchronous,
        Async
    }
}
