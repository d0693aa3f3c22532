/*
 * Holds a template error message with an optional template name; the message is fixed at
 * construction, while the name stays null with the message-only constructor until set.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    public sealed class TemplateError
    {
        private readonly string _message;

        private string _templateName;

        public TemplateError(string templateName, string message)
        {
            TemplateName = templateName;
            _message = message;
        }

        public TemplateError(string message)
        {
            _message = message;
        }

        public string Message => _message;

        public string TemplateName
        {
            get => _templateName;
            set => _templateName = value;
        }
    }
}
