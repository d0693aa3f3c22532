/*
 * An option with an id string that is fixed at construction and never checked for null.
 */
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace ReportGeneration;

internal class IdentifiedOption : Option
{
	private readonly string id;

	public IdentifiedOption(Option parent, string id, string title = null) : base(parent, title)
	{
		this.id = id;
	}

	public string Id
	{
		get { return id; }
	}
}
