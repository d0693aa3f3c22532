/*
 * A start-page link made of a command and its display text, optionally with a URL and an image.
 * The two-argument constructor does the shared validation and the others chain to it.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace StartPage;

internal sealed class NavigationLink : NotifyPropertyChangedObjectBase
{
	private readonly string url;

	private readonly string displayValue;

	private readonly ICommand command;

	private ImageSource image;

	public string Url => url;

	public string DisplayValue => displayValue;

	public ICommand Command => command;

	public ImageSource Image
	{
		get
		{
			return image;
		}
		set
		{
			// No notification is raised, so the image should be set before the link is displayed.
			image = value;
		}
	}

	/// <summary>
	/// The chained constructor runs first, so a null command or display value throws before the url
	/// check.
	/// </summary>
	public NavigationLink(ICommand command, string displayValue, string url)
		: this(command, displayValue)
	{
		this.url = url ?? throw new ArgumentNullException("url");
	}

	public NavigationLink(ICommand command, string displayValue, string url, ImageSource image)
		: this(command, displayValue)
	{
		this.url = url ?? throw new ArgumentNullException("url");
		Image = image;
	}

	/// <summary>
	/// Links built here have a null Url.
	/// </summary>
	public NavigationLink(ICommand command, string displayValue)
	{
		this.displayValue = displayValue ?? throw new ArgumentNullException("displayValue");
		this.command = command ?? throw new ArgumentNullException("command");
	}
}
