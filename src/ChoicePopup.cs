/*
 * Shows a yes/no prompt whose text and confirm action depend on a popup type passed in as an
 * integer through setExtraValue. OnClick runs the confirm action for that type. It can close and
 * open a shop popup, count a loss and leave, resume a stage from its checksummed save file, or
 * delete the mode's save file before leaving or restarting. close is the cancel path, and for the
 * two continue types it deletes the save file and changes scene instead of only hiding the popup.
 * Until a nonzero type arrives the field stays NONE, and both buttons just close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChoicePopup : UIScreen
{
    /// <summary>
    /// The numeric values are what callers pass to setExtraValue, so NONE is 0 and RETRY is 9;
    /// reordering the members changes which prompt an existing caller gets.
    /// </summary>
    public enum CHOICE_POPUP_TYPE
    {
        NONE,
        PURCHASE_DIAMOND,
        PURCHASE_GOLD,
        PURCHASE_DIAMOND_INGAME,
        PURCHASE_GOLD_INGAME,
        QUIT_INGAME,
        CONTINUE_STAGE,
        CONTINUE_OFFLINE,
        GOTO_MAIN,
        RETRY,
    };

    /// <summary>
    /// Set by setExtraValue and read by both OnClick and close, so the same type decides the
    /// confirm and the cancel behaviour.
    /// </summary>
    private CHOICE_POPUP_TYPE _popupType;

    [SerializeField]
    private Text _descriptionText;

    //Admob Banner Show
    private void OnEnable()
    {
        // The banner is requested on every show. close hides it for most types, but GOTO_MAIN and
        // RETRY close without sending the hide message.
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_MIDDLE);
    }

    public override void setExtraValue(int extraValue)
    {
        // Zero returns before the cast, so a reused popup keeps its previous type and text rather
        // than switching to NONE.
        if (extraValue == 0) return;

        // The integer is cast without a range check; a value outside the enum takes the default
        // branch and leaves the old text on screen.
        _popupType = (CHOICE_POPUP_TYPE)extraValue;

        switch (_popupType)
        {
            case CHOICE_POPUP_TYPE.NONE:
            default:
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND:
            case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME:
                _descriptionText.text = XmlLocalization.GetValue(25);   //다이아가 부족합니다. 상점으로 이동하시겠습니까?
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_GOLD:
            case CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME:
                _descriptionText.text = XmlLocalization.GetValue(24);   //골드가 부족합니다. 상점으로 이동하시겠습니까?
                break;
            case CHOICE_POPUP_TYPE.QUIT_INGAME:
                _descriptionText.text = XmlLocalization.GetValue(21);   //게임을 중도포기하면 패배 처리됩니다. 게임을 포기하시겠습니까?
                break;
            case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
            case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
                _descriptionText.text = XmlLocalization.GetValue(28);   //저장된 게임으로 이어하기 하시겠습니까?
                break;
            case CHOICE_POPUP_TYPE.GOTO_MAIN:
                _descriptionText.text = XmlLocalization.GetValue(36);   //게임을 포기하시겠습니까?
                break;
            case CHOICE_POPUP_TYPE.RETRY:
                _descriptionText.text = XmlLocalization.GetValue(37);   //다시 시작하시겠습니까?
                break;
        }
    }

    /// <summary>
    /// Confirm handler: plays the click sound and then runs the action for the current type. The
    /// four purchase types call close() first; since close has no special case for them, it hides
    /// the banner and the popup before the shop or purchase popup opens.
    /// </summary>
    public void OnClick()
    {
        SoundManager.PlaySound(_soundButton);

        string file_path = null;

        switch (_popupType)
        {
            case CHOICE_POPUP_TYPE.NONE:
            default:
                close();
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND:
                close();
                // The lobby shop receives 0 here and 1 for gold, while the in-game purchase types
                // open separate DiamondPopup and GoldPopup screens instead.
                UIManager.Instance.showPopup("ShopPopup", 0);
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME:
                close();
                UIManager.Instance.showPopup("DiamondPopup");
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_GOLD:
                close();
                UIManager.Instance.showPopup("ShopPopup", 1);
                break;
            case CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME:
                close();
                UIManager.Instance.showPopup("GoldPopup");
                break;
            case CHOICE_POPUP_TYPE.QUIT_INGAME:
                // Quitting counts as a loss before leaving; the popup is not closed here, and the
                // scene change in gotoMainWithAdmob replaces it.
                PlayerInfo.Instance.lose++;
                StartCoroutine(gotoMainWithAdmob());
                break;
            case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
                // Save layout read below: a 4-byte length N, then N payload bytes, then an 8-byte
                // checksum, so a complete file is at least 12 + N bytes long.
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");

                var fs = new System.IO.FileStream(file_path, System.IO.FileMode.Open);
                System.IO.BinaryReader br = new System.IO.BinaryReader(fs);

                // A file that an interrupted save left short is treated as on a mismatch below.
                int byte_length = fs.Length < 12 ? -1 : br.ReadInt32();
                // Example: a 20-byte file that declares N = 10 needs 22 bytes, so it goes back to
                // the stage scene without reading the payload. The long cast keeps 12 + N from
                // overflowing int when N is near int.MaxValue, and a negative N from garbage data
                // takes the same exit.
                if (byte_length < 0 || fs.Length < 12 + (long)byte_length)
                {
                    br.Close();
                    fs.Close();
                    UIManager.Instance.changeScene("StageScene");
                    return;
                }
                // The length check above guarantees that N payload bytes and the 8 checksum bytes
                // are present, so these reads do not run past the end of the stream.
                byte[] save_data = br.ReadBytes(byte_length);

                long check_sum = br.ReadInt64();

                br.Close();
                fs.Close();

                // The checksum is the plain sum of the payload bytes as unsigned values from 0 to
                // 255; for example, the payload {3, 0, 200} sums to 203. On a mismatch the player
                // goes to the stage scene with nothing loaded, and the save file stays on disk.
                long check_data = 0;
                for (int i = 0; i < save_data.Length; i++)
                {
                    check_data += save_data[i];
                }

                if (check_sum != check_data)
                {
                    Debug.LogError("data invalied");
                    UIManager.Instance.changeScene("StageScene");
                    return;
                }

                // The payload holds the level as a 4-byte int followed by a 1-byte bonus flag; any
                // trailing bytes are ignored.
                var ms = new System.IO.MemoryStream(save_data);
                br = new System.IO.BinaryReader(ms);

                PlayerInfo.Instance.level = br.ReadInt32();
                GameManager.Instance.isBonusStage = br.ReadBoolean();

                br.Close();
                ms.Close();

                // This path changes scene without calling close, so the banner has to be hidden
                // here.
                Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);

                // The restored bonus flag alone chooses between the two scenes.
                if (GameManager.Instance.isBonusStage)
                {
                    //이어하기 할때는 플레이카운트를 증가 하지 않는다.
                    UIManager.Instance.changeScene("BonusScene");
                }
                else
                {
                    //이어하기 할때는 플레이카운트를 증가 하지 않는다.
                    UIManager.Instance.changeScene("GameScene");
                }
                break;
            // The offline continue reads no file here; it only starts GameScene and leaves any
            // offline save on disk.
            case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
                Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
                UIManager.Instance.changeScene("GameScene");
                break;
            case CHOICE_POPUP_TYPE.GOTO_MAIN:
                // Giving up deletes the current mode's temp save. In other modes file_path stays
                // null, File.Exists(null) returns false, and nothing is deleted.
                if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
                {
                    file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
                }
                else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
                {
                    file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
                }

                if (System.IO.File.Exists(file_path))
                {
                    System.IO.File.Delete(file_path);
                }
                StartCoroutine(gotoMainWithAdmob());
                break;
            case CHOICE_POPUP_TYPE.RETRY:
                StartCoroutine(retryWithAdmob());
                break;
        }
    }

    /// <summary>
    /// Stage mode returns to the stage scene at once, with no interstitial. Other modes request an
    /// interstitial and wait in unscaled time, so the wait still ends while PausePopup holds
    /// timeScale at 0. Multiplayer leaves the room only after that wait and before MainScene loads.
    /// </summary>
    IEnumerator gotoMainWithAdmob()
    {
        if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
        {
            //Stage Mode
            UIManager.Instance.changeScene("StageScene");
        }
        else
        {
            //Admob Inter Show
            Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
            yield return new WaitForSecondsRealtime(Def.INTERSTITIAL_DELAY);

            if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
            {
                Adapter.Instance.send(MESSAGE.LEFT_ROOM);
            }

            UIManager.Instance.changeScene("MainScene");
        }
    }

    /// <summary>
    /// Random.Range(0, 2) with int arguments returns 0 or 1, so about half of the retries request
    /// an interstitial, but the real-time delay is the same either way. PIN_100 restarts in
    /// BonusScene, and stage and offline retries delete their temp save before GameScene loads.
    /// </summary>
    IEnumerator retryWithAdmob()
    {
        if (Random.Range(0, 2) == 0)
        {
            //Admob Inter Show
            Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        }
        yield return new WaitForSecondsRealtime(Def.INTERSTITIAL_DELAY);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            UIManager.Instance.changeScene("BonusScene");
        }
        else
        {
            string file_path = null;

            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            {
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            {
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
            }

            if (System.IO.File.Exists(file_path))
            {
                System.IO.File.Delete(file_path);
            }

            UIManager.Instance.changeScene("GameScene");
        }
    }

    /// <summary>
    /// Cancel path, also reached from OnClick's close() calls. Declining CONTINUE_STAGE deletes the
    /// stage save and goes to the stage scene, while declining CONTINUE_OFFLINE deletes the offline
    /// save but still starts GameScene. GOTO_MAIN and RETRY only hide the popup and leave the
    /// banner up; every other type also hides the banner.
    /// </summary>
    public override void close()
    {
        SoundManager.PlaySound(_soundButton);

        switch (_popupType)
        {
            case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
                // A variable declared in one case is in scope for the whole switch, which is why
                // the next case assigns file_path without declaring it.
                string file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
                if (System.IO.File.Exists(file_path))
                {
                    System.IO.File.Delete(file_path);
                }
                Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
                UIManager.Instance.changeScene("StageScene");
                break;
            case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
                if (System.IO.File.Exists(file_path))
                {
                    System.IO.File.Delete(file_path);
                }
                Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
                UIManager.Instance.changeScene("GameScene");
                break;
            case CHOICE_POPUP_TYPE.GOTO_MAIN:
            case CHOICE_POPUP_TYPE.RETRY:
                base.close();
                break;
            default:
                Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
                base.close();
                break;
        }
    }
}
