/// <summary>
/// A button of the song panel (play, buy, trial, level lock): hidden by Init, pops in on Show
/// and out on Hide like a Popup.
/// </summary>
public class SongViewButtonController : Popup
{
    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        show();
    }

    public void Hide()
    {
        hide();
    }
}
