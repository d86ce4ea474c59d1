/*
 * Settings panel that, on each open, shows the sound state, the player's UUID, the version name
 * and, when GdprManager allows it, the GDPR button. Its other buttons toggle sound, send review,
 * Facebook and reward requests through the adapter, and open the GDPR popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : UIScreen
{
    [SerializeField]
    private Image _soundImage;

    [SerializeField]
    private Image _pushImage;

    [SerializeField]
    private Text _uuid;

    [SerializeField]
    private Sprite _spriteSoundOn;
    [SerializeField]
    private Sprite _spriteSoundOff;
    [SerializeField]
    private Sprite _spritePushOn;
    [SerializeField]
    private Sprite _spritePushOff;

    [SerializeField]
    private Text _txtVersion;

    [SerializeField]
    private GameObject _btnGdpr;


    void OnEnable()
    {
        refreshSoundBtn();
        refreshPushBtn();

        _uuid.text = PlayerInfo.Instance.UUID;
        _txtVersion.text = Adapter.Instance.getVersionName();
        _btnGdpr.SetActive(GdprManager.Instance.isGDPROptionBtnOn);
    }

    public void setSound()
    {
        // The flag is flipped and the button redrawn at once, the same way PausePopup toggles
        // sound with its own sprites.
        PlayerInfo.Instance.IsSound = !PlayerInfo.Instance.IsSound;
        refreshSoundBtn();

        SoundManager.PlaySound(_soundButton);
    }

    void refreshSoundBtn()
    {
        _soundImage.sprite = PlayerInfo.Instance.IsSound == true ? _spriteSoundOn : _spriteSoundOff;
    }

    public void setPush()
    {
        SoundManager.PlaySound(_soundButton);
    }

    void refreshPushBtn()
    {

    }

    public void showReview()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, "com.velrovo.bowling");
    }

    public void showFacebook()
    {
        SoundManager.PlaySound(_soundButton);
        Adapter.Instance.send(MESSAGE.SHOW_FACEBOOK);
    }

    public void getReward()
    {
        SoundManager.PlaySound(_soundButton);
        // The reward request carries the player's UUID, the same value shown in _uuid.
        Adapter.Instance.send(MESSAGE.REWARD, PlayerInfo.Instance.UUID);
    }

    public void showGdprPopup()
    {
        UIManager.Instance.showPopup("GdprPopup");
    }

}
