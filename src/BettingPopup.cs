/*
 * Keeps the popup's BettingButton children clickable, with a guard. Awake links each button to
 * this popup and caches its Button. Calling setEnableButtons(false) blocks input until
 * setEnableButtons(true) is called. Input also comes back when GameManager raises
 * isNeedTouchRestore, which Update checks every frame, or after a 10-second fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BettingPopup : UIScreen
{
	[SerializeField] private Text _txtTitle;
	[SerializeField] private Button[] _btnList;


	void Awake()
	{
		// Whatever was serialized in _btnList is replaced by the Buttons found on the children at
		// Awake.
		BettingButton[] bettingBtn = transform.GetComponentsInChildren<BettingButton>();
		_btnList = new Button[bettingBtn.Length];

		for (int i = 0; i < bettingBtn.Length; ++i) {
			bettingBtn[i].setBettingPopup(this);
			_btnList[i] = bettingBtn[i].GetComponent<Button>();
		}
	}

	void OnEnable()
	{
		if (GameManager.Instance.isRealKorVer) {
			_txtTitle.text = "1 VS 1";
		}

		for (int i = 0; i < _btnList.Length; i++) {
			_btnList[i].enabled = true;
		}
	}

	void Update()
	{
		// The flag is cleared first, so one request restores the buttons only once.
		if (GameManager.Instance.isNeedTouchRestore) {
			GameManager.Instance.isNeedTouchRestore = false;
			setEnableButtons(true);
		}
	}

	public override void close()
	{
		SoundManager.PlaySound(_soundButton, 1);

		base.close();
	}

	public void setEnableButtons(bool isEnable)
	{
		// A fallback still pending from an earlier request is dropped.
		StopAllCoroutines();
		if (isEnable == false) {
			// The fallback restarts with each disable, so the 10 seconds count from the latest
			// call.
			StartCoroutine(autoRestoreBtn());
		}

		for (int i = 0; i < _btnList.Length; i++) {
			_btnList[i].enabled = isEnable;
		}
	}

	private IEnumerator autoRestoreBtn()
	{
		yield return new WaitForSeconds(10f);
		setEnableButtons(true);
	}
}
