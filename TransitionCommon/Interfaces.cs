namespace TransitionCommon
{
	/// <summary>A click on a view: the clicked item's name and its path (such as "Edit > Paste").</summary>
	public delegate void ClickEventHandler(string senderName, string pathText);

	public interface ITransitionView
	{
		void Localize(string culture);
	}

	/// <summary>A view whose clicks start a sequence (the old screen).</summary>
	public interface ITransitionViewInteractive
	{
		event ClickEventHandler Click;
	}

	/// <summary>A view whose clicks end a sequence (the 2010 screens).</summary>
	public interface ITransitionViewPassive
	{
		event ClickEventHandler Click;
	}
}
