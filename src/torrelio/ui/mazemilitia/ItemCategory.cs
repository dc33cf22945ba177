namespace torrelio.ui.mazemilitia
{
	/// <summary>The part of the body a customisable item is worn on.</summary>
	public enum ItemCategory
	{
		body,
		head,
		pant
	}
}
