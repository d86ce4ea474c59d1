/*
 * Keeps the player's saved progress and settings in a singleton component that is created on first
 * use and survives scene loads. Most setters change a private field, set a dirty flag (and, for
 * currency, items, owned balls, stage progress and win/draw/lose, a separate cloud flag), then
 * call save(). save() writes only when dirty: it builds one JSON object from every field, stores
 * it under persistentDataPath with a length prefix and a byte-sum checksum, then passes the same
 * text to saveCloud. load() reads the file back, checks the sum and hands the text to jsonParse,
 * which ignores data with an older save version than the one in memory. Some setters also push
 * leaderboard values, and checkAchievements reports unlocks and step progress through Adapter.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using LitJson;

public class PlayerInfo : MonoBehaviour
{
	/// <summary>
	/// Listener signatures for the events raised by the equipBall, Gold and Diamond setters;
	/// jsonParse also raises the chip and diamond events after loading.
	/// </summary>
	public delegate void changeBallEquip(int ballIndex);
	public delegate void refreshChip(long chip);
	public delegate void refreshDiamond(int diamond);

	static PlayerInfo _instance = null;	
	public static PlayerInfo Instance
	{
		get
		{
			// _instance is assigned only here, so the first access creates a GameObject named
			// PlayerInfo, adds this component to it and keeps it across scene loads; later
			// accesses return that same component.
			if (_instance == null)
			{
				GameObject obj = new GameObject("PlayerInfo");
				_instance = obj.AddComponent<PlayerInfo>();
				DontDestroyOnLoad(obj);
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// One JsonData object reused by every getJsonSaveData call; each call overwrites the same keys
	/// before serializing.
	/// </summary>
	JsonData data = new JsonData();
	/// <summary>
	/// Set by setters when a value changes and cleared by save(); save() writes nothing while this
	/// is false.
	/// </summary>
	bool _isDirty;
	/// <summary>
	/// Set only by the setters that change cloud-relevant values and by saveCloudForce, and cleared
	/// by saveCloud when it actually sends; changes that set only _isDirty reach the cloud with the
	/// next cloud-flagged change.
	/// </summary>
	bool _isCloud;

	// key constant
	const string KEY_SAVE_VERSION = "save_version";

	/// <summary>
	/// These strings are the JSON key names in the save file. jsonParse falls back to a default for
	/// any key it does not find, so renaming one makes existing saves lose that value.
	/// </summary>
	const string KEY_SOUND = "sound";
	
	const string KEY_ITEM_SIZE_UP = "item_sizeup";
	const string KEY_ITEM_NOGUTTER = "item_nogutter";
	const string KEY_ITEM_BONUS_PIN = "item_bonusPin";
	const string KEY_ITEM_TWIN_BALL = "item_twinball";
	const string KEY_ITEM_GHOST_BALL = "item_ghostball";

	const string KEY_DIAMOND = "diamond";
	const string KEY_GOLD = "gold";
	const string KEY_UUID = "uuid";

	const string KEY_CLEAR_LEVEL = "clear_level";
	const string KEY_CLEAR_GRADE = "clear_grade";
	const string KEY_CLEAR_BONUS_LEVEL = "clear_bonus_level";
	const string KEY_BONUS_REWARD_LEVEL = "bonus_reward_level";
	const string KEY_BEST_SCORE = "best_score";

	const string KEY_FIRST_INGAME = "first_ingame";
	const string KEY_EQUIP_BALL = "equip_ball";
	const string KEY_OWNED_BALL = "owned_ball";

	const string KEY_FIRST_TIME = "first_time";

	const string KEY_REVIEW_GAME_PLAY_COUNT = "review_game_play_count";
	const string KEY_REVIEW_VISIBLE_COUNT = "review_visible_count";

	const string KEY_USER_AGREE = "agree_info";

	const string KEY_ATTENDANCE_DAY = "attendance_day";

	const string KEY_WIN = "win";
	const string KEY_DRAW = "draw";
	const string KEY_LOSE = "lose";

	const string KEY_MULTI_TOTAL_SCORE = "multi_total_score";
	const string KEY_MULTI_BEST_SCORE = "multi_best_score";
	const string KEY_MULTI_STRIKE = "multi_strike";
	const string KEY_MULTI_SPARE = "multi_spare";
	const string KEY_MULTI_PERFECT = "multi_perfect";

	const string KEY_STAGE_STRIKE = "stage_strike";
	const string KEY_STAGE_SPARE = "stage_spare";
	const string KEY_STAGE_PERFECT = "stage_perfect";

	const string KEY_ACHI_STAR_600 = "achi_star_600";
	const string KEY_ACHI_STAR_900 = "achi_star_900";
	const string KEY_ACHI_STAR_1200 = "achi_star_1200";
	const string KEY_ACHI_CHIP_100M = "achi_chip_100m";
	const string KEY_ACHI_CHIP_5B = "achi_chip_5b";
	const string KEY_ACHI_WIN_500 = "achi_win_500";
	const string KEY_ACHI_LOSE_100 = "achi_lose_100";
	const string KEY_ACHI_STRIKE_1000 = "achi_strike_1000";
	const string KEY_ACHI_SPARE_1000 = "achi_spare_1000";
	const string KEY_ACHI_PERFECT_1000 = "achi_perfect_1000";

	const string KEY_INAPP_COOLDOWN_3000 = "inapp_cooldown_3000";
	const string KEY_INAPP_COOLDOWN_5000 = "inapp_cooldown_5000";
	const string KEY_INAPP_COOLDOWN_10000 = "inapp_cooldown_10000";
	const string KEY_INAPP_COOLDOWN_30000 = "inapp_cooldown_30000";
	const string KEY_INAPP_COOLDOWN_50000 = "inapp_cooldown_50000";
	const string KEY_INAPP_COOLDOWN_100000 = "inapp_cooldown_100000";

	#region Serialize Property
	/// <summary>
	/// Incremented on every getJsonSaveData call and compared in jsonParse to reject older data.
	/// </summary>
	int _saveVersion					= 0;

	bool _isAgreeInfo					= false;

	int _diamond						= 0;
	/// <summary>
	/// 5000 is the same fallback jsonParse uses when the gold key is missing.
	/// </summary>
	[SerializeField]
	long _gold							= 5000;

	string _uuid						= string.Empty;
	int _equipBall						= 0;
	/// <summary>
	/// One slot per ball product; slot 0 is forced to true after every parse.
	/// </summary>
	bool[] _ownedBall					= new bool[Def.BALL_PRODUCT_COUNT];
	
	/// <summary>
	/// Items start at 2, matching the defaults jsonParse uses for missing keys.
	/// </summary>
	int _item_sizeUp					= 2;
	int _item_noGutter					= 2;
	int _item_bonusPin					= 2;
	int _item_twinBall					= 2;
	int _item_ghostBall					= 2;

	bool _isSound						= true;

	[SerializeField]
	int _clearBonusLevel				= 0;
	[SerializeField]
	int _bonusRewardLevel				= 0;
	[SerializeField]
	int _clearLevel						= 0;
	/// <summary>
	/// Both arrays are indexed by stage number minus one.
	/// </summary>
	int[] _clearGrade					= new int[Def.MAX_STAGE];
	int[] _bestScore					= new int[Def.MAX_STAGE];

	int _winCount						= 0;
	int _drawCount						= 0;
	int _loseCount						= 0;

	int _multiTotalScore				= 0;
	int _multiBestScore					= 0;
	int _multiStrikeCount				= 0;
	int _multiSpareCount				= 0;
	int _multiPerfectCount				= 0;

	int _stageStrikeCount				= 0;
	int _stageSpareCount				= 0;
	int _stagePerfectCount				= 0;

	bool _achi_star_600					= false;
	bool _achi_star_900					= false;
	bool _achi_star_1200				= false;
	bool _achi_chip_100m				= false;
	bool _achi_chip_5b					= false;
	bool _achi_win_500					= false;
	bool _achi_lose_100					= false;
	bool _achi_strike_1000				= false;
	bool _achi_spare_1000				= false;
	bool _achi_perfect_1000				= false;

	bool _isFirstIngame					= true;
	bool _isFirstTime					= true;

	/// <summary>
	/// These are public, so a direct write skips the rules in the reviewGamePlayCount and
	/// reviewVisibleCount setters and does not mark the data dirty.
	/// </summary>
	public int _reviewGamePlayCount		= 0;
	public int _reviewVisibleCount		= 2;
	
	int _attendanceDay 					= 0;

	/// <summary>
	/// Saved with DateTime.ToString and read back with DateTime.Parse in jsonParse; a missing key
	/// loads as DateTime.MinValue.
	/// </summary>
	DateTime[] _inappCooldown 			= new DateTime[6];	// chip 3000, 5000, 10000, 30000, 50000, 100000 순서
	#endregion
	
	#region Property

	/// <summary>
	/// Not written by getJsonSaveData, so it holds its value only for the session.
	/// </summary>
	public int level
	{
		get;
		set;
	}

	int saveVersion
	{
		get{ return _saveVersion; }
	}

	public bool isAgreeInfo
	{
		get{ return _isAgreeInfo; }
		set
		{
			// The flag can only move from false to true; assigning false leaves it unchanged.
			if(value && _isAgreeInfo != value)
			{
				_isAgreeInfo = value;
				_isDirty = true;
			}
			save();
		}
	}

	public event refreshDiamond diamondDelegate;
	/// <summary>
	/// Listeners are notified even when the value does not change. save() still writes only if some
	/// change has set the dirty flag.
	/// </summary>
	public int Diamond 
	{
		get{
			return _diamond;
		}
		set{
			if(_diamond != value)
			{
				_isDirty = true;
				_isCloud = true; 
			}
			_diamond = value;
			if(diamondDelegate != null)diamondDelegate(_diamond);
			save();
		}
	}
	
	public event refreshChip goldDelegate;
	/// <summary>
	/// Same pattern as Diamond: assigns, notifies listeners on every set, then saves.
	/// </summary>
	public long Gold 
	{
		get{
			return _gold;
		}
		set{
			if(_gold != value)
			{
				_isDirty = true;
				_isCloud = true; 
			}
			_gold = value;
			if(goldDelegate != null)goldDelegate(_gold);
			save();
		}
	}

	public event changeBallEquip ballDelegate;
	
	public int equipBall 
	{
		get{
			return _equipBall;
		}
		// Unlike Gold, the listener fires only when the ball actually changes, and the cloud flag
		// is not set.
		set{
			if(_equipBall != value)
			{
				_isDirty = true;
				_equipBall = value;

				if(ballDelegate != null)ballDelegate(_equipBall);
			}
			save();
		}
	}

	public bool isOwnedBall(int index)
	{
		if(index == 0)	// 0번은 기본이니 있음.
			return true;

		// Any index other than 0 must lie inside _ownedBall.
		return _ownedBall[index];
	}

	/// <summary>
	/// Ownership is only ever granted here, never removed; granting an already owned ball changes
	/// nothing.
	/// </summary>
	public void setOwnedBall(int index)
	{
		if(!_ownedBall[index])
		{
			_isDirty = true;
			_isCloud = true;
			_ownedBall[index] =	true;
		}

		save();
	}

	/// <summary>
	/// Joins the flags as 1 or 0 separated by '|'. For example, {true, false, true} becomes
	/// "1|0|1".
	/// </summary>
	string getOwnedBallSaveData()
	{
		string s = string.Empty;
		for(int i=0; i<_ownedBall.Length; ++i)
		{
			if(i == 0)
				s = string.Format("{0}", (_ownedBall[i] ? 1 : 0));
			else
				s = string.Format("{0}|{1}", s, (_ownedBall[i] ? 1 : 0));
		}
		return s;
	}

	/// <summary>
	/// Missing trailing entries load as false. For example, "1|0" with three slots gives true,
	/// false, false. Only the text "1" counts as owned.
	/// </summary>
	void parseOwnedBallSaveData(string data)
	{
		string[] tmpArr = data.Split('|');
		for(int i=0; i<_ownedBall.Length; ++i)
		{
			// An empty string still splits into one empty element, so this IsNullOrEmpty check
			// keeps int.Parse from seeing "" and leaves every slot false.
			if(i < tmpArr.Length && !string.IsNullOrEmpty(data))
			{
				_ownedBall[i] = int.Parse(tmpArr[i]) == 1;
			}
			else
			{
				_ownedBall[i] = false;	
			}
		}

		// Slot 0 is the default ball and is set owned whatever the data says.
		_ownedBall[0] = true;
	}

	public string UUID 
	{
		get{
			// Fetched from Adapter once and then cached in _uuid.
			if(string.IsNullOrEmpty(_uuid)){
				_uuid = Adapter.Instance.getUUID();
			}
			// Only the last 12 characters are returned; a 16-character id loses its first 4.
			// getJsonSaveData saves this getter's result, so the file holds the shortened form.
			if(_uuid.Length > 12){
				return _uuid.Substring(_uuid.Length -12);
			}
			return _uuid;
		}
		set{
			// Unlike most setters, this one does not set the cloud flag.
			if(!string.Equals(_uuid, value))
			{
				_isDirty = true;
				_uuid = value;
			}
			save();
		}
	}
	
	public int Item_SizeUp 
	{
		get{
			return _item_sizeUp;
		}
		// No range check: any value, including a negative one, is stored as given. The same holds
		// for the other item setters below.
		set{
			if(_item_sizeUp != value)
			{
				_isDirty = true;
				_isCloud = true;
			}
			_item_sizeUp = value;
			save();
		}
	}
	
	public int Item_NoGutter 
	{
		get{
			return _item_noGutter;
		}
		set{
			if(_item_noGutter != value)
			{
				_isDirty = true;
				_isCloud = true;
			}
			_item_noGutter = value;
			save();
		}
	}

	public int Item_BonusPin 
	{
		get{
			return _item_bonusPin;
		}
		set{
			if(_item_bonusPin != value)
			{
				_isDirty = true;
				_isCloud = true;
			}
			_item_bonusPin = value;
			
			save();
		}
	}
	
	public int Item_TwinBall 
	{
		get{
			return _item_twinBall;
		}
		set{
			if(_item_twinBall != value)
			{
				_isDirty = true;
				_isCloud = true;
			}

			_item_twinBall = value;
			save();
		}
	}

	public int Item_GhostBall 
	{
		get{
			return _item_ghostBall;
		}
		set{
			if(_item_ghostBall != value)
			{
				_isDirty = true;
				_isCloud = true;
			}

			_item_ghostBall = value;
			save();
		}
	}

	public bool IsSound 
	{
		get{
			return _isSound;
		}
		// Marks dirty on every assignment, even an unchanged one, so each set rewrites the file.
		// It also applies the mute and, when a Game instance exists, tells it about the change.
		set{
			_isSound = value;
			_isDirty = true;
			SoundManager.SetMute(!_isSound);
			if(Game.Instance != null)
				Game.Instance.changedSound(_isSound);

			save();
		}
	}
		
	public int clearBonusLevel 
	{
		get{
			return _clearBonusLevel;
		}
		set{
			// Increase-only: lower or equal values are ignored, but save() still runs.
			if(_clearBonusLevel < value)
			{
				_isDirty = true;
				_isCloud = true;
				_clearBonusLevel = value;
			}
			
			save();
		}
	}
	public int bonusRewardLevel 
	{
		get{
			return _bonusRewardLevel;
		}
		set{
			if(_bonusRewardLevel < value)
			{
				_isDirty = true;
				_isCloud = true;
				_bonusRewardLevel = value;
			}
			
			save();
		}
	}

	public int clearLevel 
	{
		get{
			return _clearLevel;
		}
		set{
			// The field is updated before submitAllLeaderboards so that the stage-clear board gets
			// the new value.
			if(_clearLevel < value)
			{
				_isDirty = true;
				_isCloud = true;
				_clearLevel = value;
				submitAllLeaderboards();
			}
			
			save();
		}
	}
	
	/// <summary>
	/// Stage numbers start at 1. For example, stage 1 reads index 0, and stage 0 or a stage past
	/// the array returns 0.
	/// </summary>
	public int getClearGrade(int stage)
	{
		stage--;
		if(stage < 0) return 0;
		
		if(_clearGrade.Length <= stage) return 0;
		
		return _clearGrade[stage];
	}
	
	public void setClearGrade(int stage, int grade)
	{
		stage--;
		if(stage < 0) return;

		if(_clearGrade.Length <= stage) return;

		// Only a better grade replaces the stored one, so replaying with a lower grade keeps the
		// best.
		if(_clearGrade[stage] < grade)
		{
			_isDirty = true;
			_isCloud = true;
			_clearGrade[stage] = grade;
		}

		save();		
	}

	/// <summary>
	/// Each stage contributes at most 3. For example, grades 5, 2 and 0 sum to 3 + 2 + 0 = 5.
	/// </summary>
	public int totalStar
	{
		get{
			int sum = 0;
			int grade = 0;
			for(int i=0; i<Def.MAX_STAGE; ++i)
			{
				grade = getClearGrade(i + 1);
				if(grade > 3)grade = 3;
				sum += grade;
			}

			return sum;
		}
	}
	
	/// <summary>
	/// Produces text such as "3|2|0" for three stages.
	/// </summary>
	string getClearGradeSaveData()
	{
		string s = null;
		for(int i=0; i<_clearGrade.Length; ++i)
		{
			if(i == 0)
				s = string.Format("{0}", _clearGrade[i]);
			else
				s = string.Format("{0}|{1}", s, _clearGrade[i]);
		}
		return s;
	}
	
	/// <summary>
	/// Entries missing from the text load as 0; text that is not a number makes int.Parse throw.
	/// </summary>
	void parseClearGradeSaveData(string strData)
	{
		string[] tmpArr = strData.Split('|');
		for(int i=0; i<_clearGrade.Length; ++i)
		{
			if(i < tmpArr.Length && !string.IsNullOrEmpty(strData))
			{
				_clearGrade[i] = int.Parse(tmpArr[i]);
			}
			else
			{
				_clearGrade[i] = 0;	
			}
		}
	}

	public int getBestScore(int stage)
	{
		// Converts the 1-based stage number to an array index; stage 0 or below returns 0.
		stage--;
		if(stage < 0)return 0;

		return _bestScore[stage];
	}
	
	/// <summary>
	/// Returns true only when the score beats the stored one. For example, with 180 stored, a score
	/// of 180 returns false and a score of 181 returns true.
	/// </summary>
	public bool setBestScore(int stage, int score)
	{
		bool isBest = false;
		stage--;
		if(stage < 0) return false;
		
		if(stage >= _bestScore.Length) return isBest;
		
		if(_bestScore[stage] < score)
		{
			_isDirty = true;
			_isCloud = true;
			_bestScore[stage] = score;	
			isBest = true;
		}
		
		save();		

		return isBest;
	}
	
	string getBestScoreSaveData()
	{
		string s = null;
		for(int i=0; i<_bestScore.Length; ++i)
		{
			if(i == 0)
				s = string.Format("{0}", _bestScore[i]);
			else
				s = string.Format("{0}|{1}", s, _bestScore[i]);
		}
		return s;
	}
	
	void parseBestScoreSaveData(string strData)
	{
		string[] tmpArr = strData.Split('|');
		for(int i=0; i<_bestScore.Length; ++i)
		{
			if(i < tmpArr.Length && !string.IsNullOrEmpty(strData))
			{
				_bestScore[i] = int.Parse(tmpArr[i]);
			}
			else
			{
				_bestScore[i] = 0;	
			}
		}
	}

	/// <summary>
	/// Derived from the three counters and never saved on its own.
	/// </summary>
	public int totalPlay
	{
		get{ return win + lose + draw; }
	}

	public int win 
	{
		get{
			return _winCount; 
		}
		set{ 
			// Increase-only; a rise also pushes all leaderboards, including the win board.
			if(_winCount < value){
				_isDirty = true;
				_isCloud = true;
				_winCount = value;
				submitAllLeaderboards();
			}
			save();
		}
	}

	public int draw 
	{
		get{ 
			return _drawCount; 
		}
		set{ 
			if(_drawCount < value){
				_isDirty = true;
				_isCloud = true;
				_drawCount = value;
			}
			save();
		}
	}

	public int lose 
	{
		get{ 
			return _loseCount; 
		}
		set{ 
			if(_loseCount < value){
				_isDirty = true;
				_isCloud = true;
				_loseCount = value;
			}
			save();
		}
	}

	public int multiTotalScore 
	{
		get{ 
			return _multiTotalScore; 
		}
		set{ 
			// Increase-only, and no cloud flag is set, so the multi counters reach the cloud only
			// with a later cloud-flagged change or saveCloudForce.
			if(_multiTotalScore < value){
				_isDirty = true;
				_multiTotalScore = value;
			}
			save();
		}
	}

	public int multiBestScore 
	{
		get{ 
			return _multiBestScore; 
		}
		set{ 
			if(_multiBestScore < value){
				_isDirty = true;
				_multiBestScore = value;
			}
			save();
		}
	}

	public int multiStrikeCount 
	{
		get{ 
			return _multiStrikeCount; 
		}
		set{ 
			// A rise also pushes all leaderboards, because the strike board sums the multi and
			// stage strike counts.
			if(_multiStrikeCount < value){
				_isDirty = true;
				_multiStrikeCount = value;
				submitAllLeaderboards();
			}
			save();
		}
	}

	public int multiSpareCount 
	{
		get{ 
			return _multiSpareCount; 
		}
		set{ 
			if(_multiSpareCount < value){
				_isDirty = true;
				_multiSpareCount = value;
				submitAllLeaderboards();
			}
			save();
		}
	}
	
	public int multiPerfectCount 
	{
		get{ 
			return _multiPerfectCount; 
		}
		set{ 
			if(_multiPerfectCount < value){
				_isDirty = true;
				_multiPerfectCount = value;
			}
			save();
		}
	}
	
	public int stageStrikeCount 
	{
		get{ 
			return _stageStrikeCount; 
		}
		set{ 
			if(_stageStrikeCount < value){
				_isDirty = true;
				_stageStrikeCount = value;
				submitAllLeaderboards();
			}
			save();
		}
	}

	public int stageSpareCount 
	{
		get{ 
			return _stageSpareCount; 
		}
		set{ 
			if(_stageSpareCount < value){
				_isDirty = true;
				_stageSpareCount = value;
				submitAllLeaderboards();
			}
			save();
		}
	}
	
	public int stagePerfectCount 
	{
		get{ 
			return _stagePerfectCount; 
		}
		set{ 
			if(_stagePerfectCount < value){
				_isDirty = true;
				_stagePerfectCount = value;
			}
			save();
		}
	}

	bool achi_star_600 
	{
		get{ 
			return _achi_star_600; 
		}
		set{ 
			// Achievement flags move only from false to true; assigning false is ignored.
			if(value && value != _achi_star_600){
				_isDirty = true;
				_achi_star_600 = value;
			}
			save();
		}
	}
	
	bool achi_star_900 
	{
		get{ 
			return _achi_star_900; 
		}
		set{ 
			if(value && value != _achi_star_900){
				_isDirty = true;
				_achi_star_900 = value;
			}
			save();
		}
	}
	
	bool achi_star_1200 
	{
		get{ 
			return _achi_star_1200; 
		}
		set{ 
			if(value && value != _achi_star_1200){
				_isDirty = true;
				_achi_star_1200 = value;
			}
			save();
		}
	}
	
	bool achi_chip_100m 
	{
		get{ 
			return _achi_chip_100m; 
		}
		set{ 
			if(value && value != _achi_chip_100m){
				_isDirty = true;
				_achi_chip_100m = value;
			}
			save();
		}
	}
	
	bool achi_chip_5b 
	{
		get{ 
			return _achi_chip_5b; 
		}
		set{ 
			if(value && value != _achi_chip_5b){
				_isDirty = true;
				_achi_chip_5b = value;
			}
			save();
		}
	}
	
	bool achi_win_500 
	{
		get{ 
			return _achi_win_500; 
		}
		set{ 
			if(value && value != _achi_win_500){
				_isDirty = true;
				_achi_win_500 = value;
			}
			save();
		}
	}

	bool achi_lose_100 
	{
		get{ 
			return _achi_lose_100; 
		}
		set{ 
			if(value && value != _achi_lose_100){
				_isDirty = true;
				_achi_lose_100 = value;
			}
			save();
		}
	}

	bool achi_strike_1000 
	{
		get{ 
			return _achi_strike_1000; 
		}
		set{ 
			if(value && value != _achi_strike_1000){
				_isDirty = true;
				_achi_strike_1000 = value;
			}
			save();
		}
	}
	
	bool achi_spare_1000 
	{
		get{ 
			return _achi_spare_1000; 
		}
		set{ 
			if(value && value != _achi_spare_1000){
				_isDirty = true;
				_achi_spare_1000 = value;
			}
			save();
		}
	}
	
	bool achi_perfect_1000 
	{
		get{ 
			return _achi_perfect_1000; 
		}
		set{ 
			if(value && value != _achi_perfect_1000){
				_isDirty = true;
				_achi_perfect_1000 = value;
			}
			save();
		}
	}

	/// <summary>
	/// This getter has a side effect: it returns true once, clears the flag and saves, then returns
	/// false from then on. Any extra read, for example from a debug watch, uses up the true.
	/// </summary>
	public bool isFirstIngame 
	{
		get{ 
			if(_isFirstIngame)
			{
				_isDirty = true;
				_isFirstIngame = false;
				save();
				return true;
			}
			return false;
		}
	}

	public bool isFirstTime 
	{
		get{ 
			return _isFirstTime; 
		}
		set{ 
			// Can only move from true to false.
			if(!value && _isFirstTime != value){
				_isDirty = true;
				_isFirstTime = value;
			}
			save();
		}
	}
	
	public int reviewGamePlayCount 
	{
		get{ 
			return _reviewGamePlayCount; 
		}
		set{ 
			if(_reviewGamePlayCount < value){
				_isDirty = true;
				_reviewGamePlayCount = value;
			}
			save();
		}
	}
	
	public int reviewVisibleCount 
	{
		get{ 
			return _reviewVisibleCount; 
		}
		set{ 
			// Negative values are clamped to 0, and only decreases are stored. Starting at 2,
			// setting 1 stores 1, setting 5 is ignored, and setting -3 stores 0.
			if(value < 0)
				value = 0;
			
			if(_reviewVisibleCount > value){
				_isDirty = true;
				_reviewVisibleCount = value;
			}
			save();
		}
	}
	
	public int attendanceDay 
	{
		get{ 
			return _attendanceDay; 
		}
		set{ 
			// Increase-only, like the other counters.
			if(value > _attendanceDay){
				_isDirty = true;
				_attendanceDay = value;
			}
			save();
		}
	}

	#endregion

	#region method

	/// <summary> 인앱 쿨타임 기록 </summary>
	public void setInappCooldown(int index, DateTime time)
	{		
		// Marks dirty unconditionally, so each call rewrites the file even if the time is the
		// same.
		_inappCooldown[index] = time;
		_isDirty = true;
		save();
	}
	
	/// <summary> 인앱 쿨타임 받아오기 </summary>
	public DateTime getInappCooldown(int index) 
	{
		return _inappCooldown[index];
	}

	/// <summary> 업적 프로그레스 체크 - 최근에 달성한것만 확인. </summary>
	public void checkAchievements()
	{
		// Unlock messages are sent while a flag is still false. This method does not set the
		// flags, so repeated calls send the same unlock again.
		int starCount = totalStar;

		if(starCount >= 600 && !achi_star_600){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_STAR_600");
		}
		if(starCount >= 900 && !achi_star_900){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_STAR_900");
		}
		if(starCount >= 1200 && !achi_star_1200){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_STAR_1200");
		}
		if(Gold >= 100000000 && !achi_chip_100m){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_CHIP_100M");
		}
		// 5000000000 does not fit in an int, so this comparison is done on the long Gold value.
		if(Gold >= 5000000000 && !achi_chip_5b){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_CHIP_5B");
		}
		if(win >= 500 && !achi_win_500){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_WIN_500");
		}
		if(lose >= 100 && !achi_lose_100){
			Adapter.Instance.send(MESSAGE.ACHI_UNLOCK, "ACHIEVEMENT_ID_LOSE_100");
		}

		// Step achievements receive the combined multi and stage totals on every call until their
		// flag is set.
		int stepCount = multiStrikeCount + stageStrikeCount;
		if(!achi_strike_1000)
		{
			Adapter.Instance.send(MESSAGE.ACHI_STEP, "ACHIEVEMENT_ID_STRIKE_1000", stepCount);
		}

		stepCount = multiSpareCount + stageSpareCount;
		if(!achi_spare_1000)
		{
			Adapter.Instance.send(MESSAGE.ACHI_STEP, "ACHIEVEMENT_ID_SPARE_1000", stepCount);
		}

		stepCount = multiPerfectCount + stagePerfectCount;
		if(!achi_perfect_1000)
		{
			Adapter.Instance.send(MESSAGE.ACHI_STEP, "ACHIEVEMENT_ID_PERFECT_1000", stepCount);
		}
	}
	
	/// <summary> 모든 리더보드 업데이트 </summary>
	public void submitAllLeaderboards()
	{
		// stage clear
		Adapter.Instance.send(MESSAGE.LEADER_UPLOAD, "LEADERBOARD_ID_STAGE_CLEAR", clearLevel);
		// stage win
		Adapter.Instance.send(MESSAGE.LEADER_UPLOAD, "LEADERBOARD_ID_STAGE_WIN", win);
		// strike
		Adapter.Instance.send(MESSAGE.LEADER_UPLOAD, "LEADERBOARD_ID_STRIKE", (multiStrikeCount + stageStrikeCount));
		// spare
		Adapter.Instance.send(MESSAGE.LEADER_UPLOAD, "LEADERBOARD_ID_SPARE", (multiSpareCount + stageSpareCount));
	}

	/// <summary> 변경점이 있을때만 저장하도록 수정 </summary>
	public void save()
	{
		// Setters call this on every assignment, so this check is what keeps unchanged values from
		// being written to disk; it is cleared once the change is written.
		if(!_isDirty)
			return;
		// Cleared before the write, so the getter reads inside getJsonSaveData cannot leave the
		// data dirty again.
		_isDirty = false;

		string jsonData = getJsonSaveData();

		// The local save path shared with load().
		string path = string.Format("{0}{1}", Application.persistentDataPath, "/player.dat");

		byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonData);
		// FileMode.Create replaces any existing file completely.
		FileStream fs = new FileStream(path, FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fs);

		// The file layout is a 4-byte length, then the UTF-8 JSON bytes, then an 8-byte sum of
		// those bytes. For "{}", the bytes 123 and 125 are written with the sum 248, giving a
		// 14-byte file.
		int dataLength = data.Length;
		bw.Write(dataLength);
		bw.Write(data);

		// The checksum is the plain sum of the byte values, which load() recomputes and compares.
		long hash = 0;
		for(long i=0; i<data.Length; ++i)
		{
			hash += data[i];
		}
		bw.Write(hash);

		bw.Close();
		fs.Close();

		// Passing the JSON already built stops saveCloud from calling getJsonSaveData again, which
		// would bump _saveVersion a second time.
		saveCloud(jsonData);
	}

	/// <summary> 클라우드 강제 저장 </summary>
	public void saveCloudForce()
	{
		// Sets both gates that saveCloud checks, so the send happens even with no pending change;
		// with no JSON passed, saveCloud builds fresh data and bumps the version.
		_isCloud = true;
		GameManager.Instance.isCloudSaveAble = true;
		saveCloud();
	}

	/// <summary> 클라우드 저장 - 변경점이 있을때만 저장 및 클라우드 상태 여부에 의해서만 저장 </summary>
	public void saveCloud(string jsonData = null)
	{
		// Both conditions are needed. If cloud saving is off, _isCloud stays true and the pending
		// change goes out on a later call.
		if(_isCloud && GameManager.Instance.isCloudSaveAble)
		{
			_isCloud = false;

			if(string.IsNullOrEmpty(jsonData))
			{
				jsonData = getJsonSaveData();
			}
			Adapter.Instance.send(MESSAGE.SAVE_SAVEDGAME, jsonData);
		}
	}

	/// <summary> 세이브 파일 로딩 </summary>
	public void load()
	{
		// When no file exists nothing is read, and the fields keep their initial values.
		string path = string.Format("{0}{1}", Application.persistentDataPath, "/player.dat");
		byte[] data = null;
		if(File.Exists(path))
		{
			FileStream fs = new FileStream(path, FileMode.Open);
			BinaryReader br = new BinaryReader(fs);
			
			// Reads the layout written by save(): length, data, then checksum. A file that an
			// interrupted save left shorter than that is ignored, as on a mismatch below.
			int dataLength = fs.Length < 12 ? -1 : br.ReadInt32();
			// 12 is the 4-byte length plus the 8-byte sum. For example, a stated length of 100
			// needs a file of at least 112 bytes.
			if(dataLength < 0 || fs.Length < 12 + (long)dataLength)
			{
				br.Close();
				fs.Close();
				return;
			}
			data = br.ReadBytes(dataLength);
			long hash = br.ReadInt64();
			
			long localHash = 0;
			// Recomputes the same byte sum that save() wrote, for comparison with the stored
			// value.
			for(long i=0; i<dataLength; ++i)
			{
				localHash += data[i];
			}
			
			if(!hash.Equals(localHash))
			{
				// 해쉬가 맞지 않으면 해킹 시도로 인식 하고 데이터 사용안함.
				br.Close();
				fs.Close();
				return;
			}
			
			// Decoding happens only after the sum matches, and jsonParse then applies the version
			// check.
			jsonParse(System.Text.Encoding.UTF8.GetString(data));
			
			br.Close();
			fs.Close();
		}
	}

	/// <summary> 세이브 파일 제작을 위한 json 데이터 제작 </summary>
	public string getJsonSaveData()
	{
		#region developer modify

		// Pre-increment, so a fresh player's first save writes version 1.
		data[KEY_SAVE_VERSION] = ++_saveVersion;
		data[KEY_USER_AGREE] = isAgreeInfo;
		data[KEY_SOUND] = IsSound;
		data[KEY_DIAMOND] = Diamond;
		data[KEY_GOLD] = Gold;
		data[KEY_EQUIP_BALL] = equipBall;
		data[KEY_OWNED_BALL] = getOwnedBallSaveData();
		// Reading UUID may call Adapter to fetch an id, and it stores the 12-character form.
		data[KEY_UUID] = UUID;
		data[KEY_FIRST_TIME] = isFirstTime;
		data[KEY_REVIEW_GAME_PLAY_COUNT] = reviewGamePlayCount;
		data[KEY_REVIEW_VISIBLE_COUNT] = reviewVisibleCount;
		data[KEY_ATTENDANCE_DAY] = attendanceDay;

		data[KEY_ITEM_SIZE_UP] = Item_SizeUp;
		data[KEY_ITEM_BONUS_PIN] = Item_BonusPin;
		data[KEY_ITEM_NOGUTTER] = Item_NoGutter;
		data[KEY_ITEM_TWIN_BALL] = Item_TwinBall;
		data[KEY_ITEM_GHOST_BALL] = Item_GhostBall;

		data[KEY_CLEAR_LEVEL] = clearLevel;
		data[KEY_CLEAR_BONUS_LEVEL] = clearBonusLevel;
		data[KEY_BONUS_REWARD_LEVEL] = bonusRewardLevel;
		data[KEY_CLEAR_GRADE] = getClearGradeSaveData();
		data[KEY_BEST_SCORE] = getBestScoreSaveData();

		data[KEY_WIN] = win;
		data[KEY_DRAW] = draw;
		data[KEY_LOSE] = lose;

		data[KEY_MULTI_TOTAL_SCORE] = multiTotalScore;
		data[KEY_MULTI_BEST_SCORE] = multiBestScore;
		data[KEY_MULTI_STRIKE] = multiStrikeCount;
		data[KEY_MULTI_SPARE] = multiSpareCount;
		data[KEY_MULTI_PERFECT] = multiPerfectCount;

		data[KEY_STAGE_STRIKE] = stageStrikeCount;
		data[KEY_STAGE_SPARE] = stageSpareCount;
		data[KEY_STAGE_PERFECT] = stagePerfectCount;

		data[KEY_ACHI_STAR_600] = achi_star_600;
		data[KEY_ACHI_STAR_900] = achi_star_900;
		data[KEY_ACHI_STAR_1200] = achi_star_1200;
		data[KEY_ACHI_CHIP_100M] = achi_chip_100m;
		data[KEY_ACHI_CHIP_5B] = achi_chip_5b;
		data[KEY_ACHI_WIN_500] = achi_win_500;
		data[KEY_ACHI_LOSE_100] = achi_lose_100;
		data[KEY_ACHI_STRIKE_1000] = achi_strike_1000;
		data[KEY_ACHI_SPARE_1000] = achi_spare_1000;
		data[KEY_ACHI_PERFECT_1000] = achi_perfect_1000;

		// The field is read directly because the isFirstIngame getter would clear the flag and
		// trigger a save.
		data[KEY_FIRST_INGAME] = _isFirstIngame;

		// Slots are stored in array order under their matching keys; jsonParse reads them back
		// into the same slots.
		data[KEY_INAPP_COOLDOWN_3000] = _inappCooldown[0].ToString();
		data[KEY_INAPP_COOLDOWN_5000] = _inappCooldown[1].ToString();
		data[KEY_INAPP_COOLDOWN_10000] = _inappCooldown[2].ToString();
		data[KEY_INAPP_COOLDOWN_30000] = _inappCooldown[3].ToString();
		data[KEY_INAPP_COOLDOWN_50000] = _inappCooldown[4].ToString();
		data[KEY_INAPP_COOLDOWN_100000] = _inappCooldown[5].ToString();
		
		#endregion

		// Serializes the reused object with every key written above.
		return data.ToJson();
	}

	/// <summary> 세이브 파일 파싱 </summary>
	public void jsonParse(string json)
	{
		// Empty text is ignored and the current values are kept.
		if(string.IsNullOrEmpty(json)) return;

		JsonData jsonData = JsonMapper.ToObject(json);

		// Data is rejected only when its version is older than the one in memory; an equal version
		// is applied. For example, with 7 in memory, a file at 5 is ignored and a file at 7 is
		// loaded.
		int version = jsonData.Keys.Contains(KEY_SAVE_VERSION) ? (int)jsonData[KEY_SAVE_VERSION] : 0;
		if(version < saveVersion)
		{
			return;
		}

		_saveVersion = version;

		// From here on, fields are written directly rather than through their setters, so loading
		// sets no dirty or cloud flag, triggers no save and sends no leaderboard.
		_isAgreeInfo = jsonData.Keys.Contains(KEY_USER_AGREE) ? (bool)jsonData[KEY_USER_AGREE] : false;
		
		_isSound = jsonData.Keys.Contains(KEY_SOUND) ? (bool)jsonData[KEY_SOUND] : true;
		// The mute is applied here because the IsSound setter, which normally does this, is
		// bypassed.
		SoundManager.SetMute(!_isSound);
		_diamond = jsonData.Keys.Contains(KEY_DIAMOND) ? (int)jsonData[KEY_DIAMOND] : 0;
		// LitJson may store the gold value as an int or a long depending on its size, so the code
		// checks IsLong before casting; a missing key gives 5000.
		_gold = jsonData.Keys.Contains(KEY_GOLD) ? jsonData[KEY_GOLD].IsLong ? (long)jsonData[KEY_GOLD] : (int)jsonData[KEY_GOLD] : 5000;

		_equipBall = jsonData.Keys.Contains(KEY_EQUIP_BALL) ? (int)jsonData[KEY_EQUIP_BALL] : 0;
		// A missing key passes an empty string, which loads only the default ball as owned.
		parseOwnedBallSaveData(jsonData.Keys.Contains(KEY_OWNED_BALL) ? (string)jsonData[KEY_OWNED_BALL] : string.Empty);

		// Listeners hear the loaded currency values once, before the remaining fields are filled
		// in.
		if(diamondDelegate != null)diamondDelegate(Diamond);
		if(goldDelegate != null)goldDelegate(Gold);

		_isFirstTime = jsonData.Keys.Contains(KEY_FIRST_TIME) ? (bool)jsonData[KEY_FIRST_TIME] : true;

		_reviewGamePlayCount = jsonData.Keys.Contains(KEY_REVIEW_GAME_PLAY_COUNT) ? (int)jsonData[KEY_REVIEW_GAME_PLAY_COUNT] : 0;
		_reviewVisibleCount = jsonData.Keys.Contains(KEY_REVIEW_VISIBLE_COUNT) ? (int)jsonData[KEY_REVIEW_VISIBLE_COUNT] : 2;
		_attendanceDay = jsonData.Keys.Contains(KEY_ATTENDANCE_DAY) ? (int)jsonData[KEY_ATTENDANCE_DAY] : 0;

		_item_sizeUp = jsonData.Keys.Contains(KEY_ITEM_SIZE_UP) ? (int)jsonData[KEY_ITEM_SIZE_UP] : 2;
		_item_bonusPin = jsonData.Keys.Contains(KEY_ITEM_BONUS_PIN) ? (int)jsonData[KEY_ITEM_BONUS_PIN] : 2;
		_item_noGutter = jsonData.Keys.Contains(KEY_ITEM_NOGUTTER) ? (int)jsonData[KEY_ITEM_NOGUTTER] : 2;
		_item_twinBall = jsonData.Keys.Contains(KEY_ITEM_TWIN_BALL) ? (int)jsonData[KEY_ITEM_TWIN_BALL] : 2;
		_item_ghostBall = jsonData.Keys.Contains(KEY_ITEM_GHOST_BALL) ? (int)jsonData[KEY_ITEM_GHOST_BALL] : 2;

		_clearLevel = jsonData.Keys.Contains(KEY_CLEAR_LEVEL) ? (int)jsonData[KEY_CLEAR_LEVEL] : 0;
		_clearBonusLevel = jsonData.Keys.Contains(KEY_CLEAR_BONUS_LEVEL) ? (int)jsonData[KEY_CLEAR_BONUS_LEVEL] : 0;
		_bonusRewardLevel = jsonData.Keys.Contains(KEY_BONUS_REWARD_LEVEL) ? (int)jsonData[KEY_BONUS_REWARD_LEVEL] : 0;
		parseClearGradeSaveData(jsonData.Keys.Contains(KEY_CLEAR_GRADE) ? (string)jsonData[KEY_CLEAR_GRADE] : string.Empty);
		parseBestScoreSaveData(jsonData.Keys.Contains(KEY_BEST_SCORE) ? (string)jsonData[KEY_BEST_SCORE] : string.Empty);

		_winCount = jsonData.Keys.Contains(KEY_WIN) ? (int)jsonData[KEY_WIN] : 0;
		_drawCount = jsonData.Keys.Contains(KEY_DRAW) ? (int)jsonData[KEY_DRAW] : 0;
		_loseCount = jsonData.Keys.Contains(KEY_LOSE) ? (int)jsonData[KEY_LOSE] : 0;

		_multiTotalScore = jsonData.Keys.Contains(KEY_MULTI_TOTAL_SCORE) ? (int)jsonData[KEY_MULTI_TOTAL_SCORE] : 0;
		_multiBestScore = jsonData.Keys.Contains(KEY_MULTI_BEST_SCORE) ? (int)jsonData[KEY_MULTI_BEST_SCORE] : 0;
		_multiStrikeCount = jsonData.Keys.Contains(KEY_MULTI_STRIKE) ? (int)jsonData[KEY_MULTI_STRIKE] : 0;
		_multiSpareCount = jsonData.Keys.Contains(KEY_MULTI_SPARE) ? (int)jsonData[KEY_MULTI_SPARE] : 0;
		_multiPerfectCount = jsonData.Keys.Contains(KEY_MULTI_PERFECT) ? (int)jsonData[KEY_MULTI_PERFECT] : 0;

		_stageStrikeCount = jsonData.Keys.Contains(KEY_STAGE_STRIKE) ? (int)jsonData[KEY_STAGE_STRIKE] : 0;
		_stageSpareCount = jsonData.Keys.Contains(KEY_STAGE_SPARE) ? (int)jsonData[KEY_STAGE_SPARE] : 0;
		_stagePerfectCount = jsonData.Keys.Contains(KEY_STAGE_PERFECT) ? (int)jsonData[KEY_STAGE_PERFECT] : 0;

		_achi_star_600 = jsonData.Keys.Contains(KEY_ACHI_STAR_600) ? (bool)jsonData[KEY_ACHI_STAR_600] : false;
		_achi_star_900 = jsonData.Keys.Contains(KEY_ACHI_STAR_900) ? (bool)jsonData[KEY_ACHI_STAR_900] : false;
		_achi_star_1200 = jsonData.Keys.Contains(KEY_ACHI_STAR_1200) ? (bool)jsonData[KEY_ACHI_STAR_1200] : false;
		_achi_chip_100m = jsonData.Keys.Contains(KEY_ACHI_CHIP_100M) ? (bool)jsonData[KEY_ACHI_CHIP_100M] : false;
		_achi_chip_5b = jsonData.Keys.Contains(KEY_ACHI_CHIP_5B) ? (bool)jsonData[KEY_ACHI_CHIP_5B] : false;
		_achi_win_500 = jsonData.Keys.Contains(KEY_ACHI_WIN_500) ? (bool)jsonData[KEY_ACHI_WIN_500] : false;
		_achi_lose_100 = jsonData.Keys.Contains(KEY_ACHI_LOSE_100) ? (bool)jsonData[KEY_ACHI_LOSE_100] : false;
		_achi_strike_1000 = jsonData.Keys.Contains(KEY_ACHI_STRIKE_1000) ? (bool)jsonData[KEY_ACHI_STRIKE_1000] : false;
		_achi_spare_1000 = jsonData.Keys.Contains(KEY_ACHI_SPARE_1000) ? (bool)jsonData[KEY_ACHI_SPARE_1000] : false;
		_achi_perfect_1000 = jsonData.Keys.Contains(KEY_ACHI_PERFECT_1000) ? (bool)jsonData[KEY_ACHI_PERFECT_1000] : false;

		// Missing means not yet shown, so the flag defaults to true.
		_isFirstIngame = jsonData.Keys.Contains(KEY_FIRST_INGAME) ? (bool)jsonData[KEY_FIRST_INGAME] : true;

		// Text that DateTime.Parse cannot read throws here, after the earlier fields have already
		// been overwritten.
		_inappCooldown[0] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_3000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_3000]) : DateTime.MinValue;
		_inappCooldown[1] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_5000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_5000]) : DateTime.MinValue;
		_inappCooldown[2] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_10000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_10000]) : DateTime.MinValue;
		_inappCooldown[3] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_30000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_30000]) : DateTime.MinValue;
		_inappCooldown[4] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_50000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_50000]) : DateTime.MinValue;
		_inappCooldown[5] = jsonData.Keys.Contains(KEY_INAPP_COOLDOWN_100000) ? DateTime.Parse((string)jsonData[KEY_INAPP_COOLDOWN_100000]) : DateTime.MinValue;
	}
	#endregion
}
