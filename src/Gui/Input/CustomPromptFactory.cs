/*
 * Factory contract that builds a prompt from the given prompt options.
 */
namespace Gui.Input
{
    internal interface CustomPromptFactory
    {
        IPrompt Create(Prompts.PromptOptions options);
    }
}
