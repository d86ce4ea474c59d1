/*
 * Exit confirmation that shows the middle banner while open. It either quits the app or opens more
 * games, using the in-app MoreScene when MoreManager allows it and otherwise sending the adapter
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPopup : UIScreen
{
    [SerializeField]
    private Text _description;
    [SerializeField]
    private GameObject _btnMore;

    void OnEnable()
    {
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_MIDDLE);
        _description.text = XmlLocalization.GetValue(26);
    }

    void OnDisable()
    {
        Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
    }

    public void quitApplication()
    {
        SoundManager.PlaySound(_soundButton);
        Application.Quit();
    }

    public void showMoreGames()
    {
        SoundManager.PlaySound(_soundButton);
        if (MoreManager.Instance.isMoreViewOk())
        {
            UIManager.Instance.changeScene("MoreScene");
        }
        else
        {
            Adapter.Instance.send(MESSAGE.MOREGAMES_DEV);
        }
    }

    /// <summary>
    /// Overridden only to play the click sound before the base close.
    /// </summary>
    public override void close()
    {
        SoundManager.PlaySound(_soundButton);
        base.close();
    }
}
