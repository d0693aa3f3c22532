/*
 * Describes one clickable resource entry: its display text, the command it runs, and optionally a
 * URL and an image. Every constructor requires the display text and the command. The two
 * URL-taking constructors chain to the two-argument one and then reject a null URL, while the
 * two-argument one leaves Url null.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace ResourceLinks
{
    internal sealed class ResourceLinkItem : NotifyPropertyChangedObjectBase
    {
        private readonly string url;
        private readonly string displayValue;
        private readonly ICommand command;
        private ImageSource image;

        public ResourceLinkItem(ICommand command, string displayValue, string url)
            : this(command, displayValue)
        {
            this.url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public ResourceLinkItem(ICommand command, string displayValue, string url, ImageSource image)
            : this(command, displayValue)
        {
            this.url = url ?? throw new ArgumentNullException(nameof(url));
            this.Image = image;
        }

        public ResourceLinkItem(ICommand command, string displayValue)
        {
            this.displayValue = displayValue ?? throw new ArgumentNullException(nameof(displayValue));
            this.command = command ?? throw new ArgumentNullException(nameof(command));
        }

        public string Url { get => this.url; }
        public string DisplayValue { get => this.displayValue; }
        public ICommand Command { get => this.command; }
        /// <summary>
        /// Image is assigned without SetProperty, so no change notification is raised. Whether it
        /// is non-null decides which template ResourceLInkTemplateSelector picks.
        /// </summary>
        public ImageSource Image { get => this.image; set => this.image = value; }
    }
}
