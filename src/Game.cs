/*
 * Runs one bowling match: it sets up the lane for the game mode, scores each throw, tracks strike
 * and spare chains, moves through rounds, turns and frames, and ends with a win, lose or draw
 * popup. A throw ends in skipRound, which starts organizeRound; that coroutine waits, reads the
 * standing pins from every PinControl into pinBitmask, appends a Score, classifies the result in
 * checkPinState and either shows the pin-state notice or calls setNextRound directly. setNextRound
 * decides whether the turn is over, resets pins and items, calls turnOver and detects the end of
 * the game. In multiplayer the local throw is packed by sendMultiData, and the opponent's throw is
 * read from GameManager's queue by checkMultiData and replayed by startReplay. Stage and offline
 * games save progress after each finished turn with saveTemp, and Start restores it with loadTemp.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance and set back to null in OnDestroy, so the next access after the scene's
    /// Game is destroyed searches the scene again.
    /// </summary>
    private static Game _instance = null;

    /// <summary>
    /// Looks up the scene's UIIngame on first use and caches it in _ingameUI; later calls reuse it
    /// without searching again.
    /// </summary>
    public UIIngame ingameUI
    {
        get
        {
            if (_ingameUI == null)
            {
                _ingameUI = FindObjectOfType<UIIngame>();
            }

            return _ingameUI;
        }
    }

    /// <summary>
    /// Lazy scene lookup: the first access finds a Game object in the scene and every later access
    /// reuses it until OnDestroy clears the cache.
    /// </summary>
    public static Game Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Game>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Holds Def.PLAYER_1 for the local user or another Def player value; all score and chain code
    /// treats PLAYER_1 as "my" data and any other value as the enemy's.
    /// </summary>
    public int currentPlayer { get; set; }

    /// <summary>
    /// Counts frames from 0; setNextRound ends the game once it reaches currentMaxFrame.
    /// </summary>
    public int currentFrame { get; set; }
    /// <summary>
    /// Frame count the match starts with: 5 from Start, 1 for PIN_100, or the value read back by
    /// loadTemp.
    /// </summary>
    public int defaultMaxFrame                  { get; set; }
    /// <summary>
    /// Starts equal to defaultMaxFrame and grows by one for each continueGame; the perfect-game and
    /// all-spare checks use it.
    /// </summary>
    public int currentMaxFrame { get; set; }

    /// <summary>
    /// Index of the throw within the current turn, 0 for the first; setNextRound raises it and
    /// turnOver sets it back to 0.
    /// </summary>
    public int currentRound                     { get; set; }

    /// <summary>
    /// Raised once per spare in checkPinState; ALL_SPARE is reported when it reaches
    /// currentMaxFrame.
    /// </summary>
    private int _mySpareChains = 0;             // 현재 내가 스페어친 연속 횟수
    private int _enemySpareChains = 0;          // 현재 상대가 스페어친 연속 횟수

    /// <summary>
    /// Raised for each strike and set to 0 by a gutter or by a full rack that is not cleared;
    /// checkPinState names the strike from this value.
    /// </summary>
    private int _myStrikeChains = 0;            // 현재 내가 스트라이크 친 연속 횟수
    private int _enemyStrikeChains = 0;         // 현재 상대가 스트라이크 천 연속 횟수

    /// <summary>
    /// Total strikes in this match, returned by getStrikeCount; unlike the chains they are never
    /// reduced here.
    /// </summary>
    private int _myStrikeCount = 0;             // 총 스트라이크 갯수
    private int _enemyStrikeCount = 0;          // 상대 총 스트라이크 갯수

    /// <summary>
    /// Number of turns finished in the current frame; turnOver advances the frame when it reaches 2
    /// in two-player modes.
    /// </summary>
    private int currentTurn { get; set; }       // 현재 내 차례인지, 상대 차례인지

    /// <summary>
    /// Sum of bonus-pin points earned so far; getTotalScore starts from this value before adding
    /// pins.
    /// </summary>
    public int myBonusScore { get; set; }       // 현재 내 보너스 점수
    public int enemyBonusScore { get; set; }    // 현재 상대 보너스 점수

    /// <summary>
    /// Standing pins, one bit per pin for ten pins: 0x3FF means a full rack standing and 0 means
    /// every pin is down.
    /// </summary>
    public int pinBitmask                       { get; set; }
    /// <summary>
    /// Pins marked as bonus pins, in the same bit layout as pinBitmask; each marked pin that is no
    /// longer standing earns 1 bonus point in organizeRound.
    /// </summary>
    public int bonusPinBitmask { get; set; }

    public bool isTutorial { get; set; }
    /// <summary>
    /// Result of the previous checkPinState call; it starts as ERROR and decides whether a cleared
    /// rack counts as SPLIT_MADE or SPARE.
    /// </summary>
    private SPLIT_TYPE _lastSplitState = SPLIT_TYPE.ERROR;

    [SerializeField]
    private PinControl[] _pinControls = null;           // 핀 컨트롤러

    [SerializeField]
    public MoveBall _ball = null;                 // 볼 컨트롤러

    [SerializeField]
    private Computer _computer = null;           // 컴퓨터 컨트롤러

    [SerializeField]
    private MapTools _mapTools = null;           // 맵 도구

    private UIIngame _ingameUI = null;        // 인게임 UI

    [SerializeField]
    private GameObject _gutterBlocker = null;    // 거터블로커

    [SerializeField]
    private GameObject _ground = null;           // 바닥

    public CameraMove _camMove = null;          // 카메라 이동

    [SerializeField]
    private Camera _mainCam = null;              // 메인 카메라

    [SerializeField]
    private SubCameraController _subCameraController = null; // 보조 카메라

    [SerializeField]
    private AudioClip _soundContinue = null;     // 컨티뉴 사운드

    [SerializeField]
    private MultiTimer _multiTimer = null;       // 멀티 타이머

    /// <summary>
    /// Set while organizeRound runs and cleared in setNextRound, so skipRound starts the organizing
    /// coroutines only once per throw.
    /// </summary>
    private bool _isOrganizing = false;          // 핀 정리 중

    /// <summary>
    /// One Score per throw in order: frame, round, pins knocked down by that throw alone, and bonus
    /// points; getTotalScore and the round logic index back from the end of these lists.
    /// </summary>
    private List<Score> _myScore = new List<Score>();      // 내 점수 리스트
    private List<Score> _enemyScore = new List<Score>();   // 상대 점수 리스트

    /// <summary>
    /// One byte of item flags plus ten pins of a 4-byte float delay and a 1-byte bool, 1 + 50 = 51
    /// bytes; shorter replay packets are ignored.
    /// </summary>
    private const int ReplayHeaderSize = 1 + 10 * 5;       // 아이템 정보 + 핀 정보

    /// <summary>
    /// Result names produced by checkPinState and passed to the UI notice; ERROR also stands for a
    /// result that matched no other case.
    /// </summary>
    public enum SPLIT_TYPE    // 스트라이크 정보
    {
        NONE,

        GUTTER, // 거터
        MISS, // 미스

        BABY_SPLIT, // 아기스플릿
        BEAD_POST, // 비드포스트
        BIG_FOUR, // 빅포
        LILY, // 릴리
        CHARLTY, // 찰리
        CINNCINNATI, // 신시내티
        CLOTHES_LINE, // 클로젯라인
        DIME_STORE,
        GREEK_CHURCH, // 그릭처치
        HEAVY_SPLIT, // 흡스플릿
        POISON_IVY, // 포이즌아이비
        TOAD_EYE, // 토드아이
        DOUBLE_WOOD, // 더블우드
        BIG_FIVE, // 빅파이브
        CHRISTMAS_TREE, // 크리스마스트리

        SPLIT_MADE, // 스플릿메이드
        SPARE, // 스페어
        ALL_SPARE, // 퍼펙트스페어

        ERROR, // 잘못된 데이터

        STRIKE, // 스트라이크
        DOUBLE, // 더블
        TURKEY, // 터키
        FOUR_BAGGER, // 4연
        FIVE_BAGGER, // 5연
        SIX_BAGGER, // 6연
        SEVEN_IN_A_ROW, // 7연
        EIGHT_CONSECUTIVE_STRIKE, // 8연
        NINE_CONSECUTIVE_STRIKE, // 9연
        TEN_CONSECUTIVE_STRIKE, // 10연
        ELEVEN_CONSECUTIVE_STRIKE, // 11연
        PERFECT_GAME, // 퍼펙트게임
        OTHER_STRIKE, // 기타
    }

    /// <summary>
    /// Subscribes to ball changes of both players; OnDisable removes the same handlers, so a
    /// disabled Game gets no ball events.
    /// </summary>
    private void OnEnable()
    {
        PlayerInfo.Instance.ballDelegate += changedBall;
        GameManager.Instance.enemyBallChange += changedEnemyBall;
    }

    private void OnDisable()
    {
        PlayerInfo.Instance.ballDelegate -= changedBall;
        GameManager.Instance.enemyBallChange -= changedEnemyBall;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Sets the match state in a fixed order: counters and pins first, then saved data or a fresh
    /// map, then the UI, and finally the start popup or camera move.
    /// </summary>
    void Start()
    {
        GameManager.Instance.continueCount = 0;
        InputManager.Instance.touchEvent += new InputManager.touchDelegate(onTouch);
        InputManager.Instance.keyEvent += new InputManager.keyDelegate(onKey);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            currentPlayer = GameManager.Instance.startPlayer;
        }
        else
        {
            currentPlayer = Def.PLAYER_1;
        }
        currentFrame = 0;
        defaultMaxFrame = 5;
        currentMaxFrame = defaultMaxFrame;
        currentRound = 0;
        // Full rack of ten standing pins.
        pinBitmask = 0x3FF;

        // Only STAGE and OFFLINE games have a save file; for other modes the path stays null,
        // File.Exists returns false, and a fresh map is built.
        string tempPath = null;
        if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            tempPath = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
        else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            tempPath = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");

        bool isLoaded = false;
        if (File.Exists(tempPath))
        {
            // loadTemp restores scores, items, counters and the map, and overwrites the frame
            // values set just above.
            loadTemp(tempPath);
            isLoaded = true;
        }
        else
        {
            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            {
                _mapTools.loadStageData(PlayerInfo.Instance.level, GameManager.Instance.isBonusStage);
                _mapTools.loadFrameData(PlayerInfo.Instance.level, currentFrame, GameManager.Instance.isBonusStage);
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
            {
                _mapTools.removeAllBG();
                _mapTools.createBG(BGType.BG_Bonus1);
                _mapTools.createLane(LaneType.Lane_Bonus1);

                // PIN_100 is a single-frame game.
                defaultMaxFrame = 1;
                currentMaxFrame = defaultMaxFrame;
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            {
                if (isLoaded == false)
                {
                    // Unity's integer Random.Range excludes the upper bound, so this picks index 0
                    // to 4 and uses the same index for the background and the lane.
                    int index = Random.Range(0, 5);
                    _mapTools.removeAllBG();
                    _mapTools.createBG((BGType)index);
                    _mapTools.createLane((LaneType)index);
                }
            }
            else
            {
                // Any other mode, which includes MULTI, takes the background and lane index from
                // GameManager.multiBGInfo.
                _mapTools.removeAllBG();
                _mapTools.createBG((BGType)GameManager.Instance.multiBGInfo);
                _mapTools.createLane((LaneType)GameManager.Instance.multiBGInfo);
            }
        }

        ingameUI.reset();  // 인게임 ui 정리

        resetSubCam();

        // 핀 파괴 후 저장 되고 앱 종료 됐을 경우
        if (isLoaded)
        {
            // Restores frame boxes added by continues: with defaultMaxFrame 5 and a saved
            // currentMaxFrame 7, two boxes are added before the saved scores are drawn.
            for (int i = this.defaultMaxFrame; i < this.currentMaxFrame; i++)
            {
                ingameUI.addFrameBox();
            }

            ingameUI.setScore(Def.PLAYER_1, _myScore);
            ingameUI.setScore(Def.PLAYER_2, _enemyScore);
        }

        // 게임 진행
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            // A multiplayer game starts from a popup instead of the camera move.
            if (GameManager.Instance.isKorVer)
                UIManager.Instance.showPopup("KorMultiStartPopup");
            else
                UIManager.Instance.showPopup("MultiStartPopup");
        }
        else
        {
            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE
                    || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
            {
                ingameUI.setStageAlert(true);
            }

            startCamMove();
        }

        // Stage level 1 always runs with the tutorial, which setPlayableBall shows when a ball
        // becomes playable.
        if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && PlayerInfo.Instance.level == 1)
        {
            isTutorial = true;
        }
    }

    #region 멀티 관련
    public void stopAlertTimer()
    {
        if (_multiTimer != null)
        {
            _multiTimer.stopCheck();
        }
    }

    /// <summary>
    /// Replays the path last stored in GameManager._receiveVector again.
    /// </summary>
    public void replay()
    {
        _ball.replay(GameManager.Instance._receiveVector);
    }

    /// <summary>
    /// Only a multiplayer game against a human opponent waits for network data; AI turns go through
    /// AIStart instead.
    /// </summary>
    private void startMultiPlayer()
    {
        if (GameManager.Instance.gameMode != GameManager.GameModeType.MULTI)
            return;

        if (GameManager.Instance.isComputer)
            return;

        StartCoroutine(checkMultiData());
    }

    /// <summary>
    /// Polls once per frame until the ball has a path: it takes at most one queued packet per
    /// frame, drops null or short packets, and on the first valid one starts the replay and stops.
    /// If the opponent turns into a computer while waiting, AIStart is called each frame.
    /// </summary>
    IEnumerator checkMultiData()
    {
        while (_ball.hasBezierData() == false)
        {
            if (GameManager.Instance.multiData.Count > 0)
            {
                byte[] data = GameManager.Instance.multiData.Dequeue();
                if (data != null && data.Length >= ReplayHeaderSize)
                {
                    startReplay(data);
                    break;
                }
            }

            if (GameManager.Instance.isComputer)
            {
                AIStart();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Reads the packet in the same field order that sendMultiData writes after its leading message
    /// byte: item flags, ten pin records, then the path as x and z float pairs.
    /// </summary>
    void startReplay(byte[] data)
    {
        // 0 : size
        // 1 : gutter blocker
        // 2 : random bonus pin
        // 3 : twin ball
        // 4 : ghost ball
        // 5 : skip round

        if (data == null || data.Length < ReplayHeaderSize)
            return;

        // Each header bit switches one item on or off, so items not flagged are turned off for
        // this throw.
        item_SizeUp((data[0] >> 0 & 1) != 0);
        item_gutterBlocker((data[0] >> 1 & 1) != 0);
        item_randomBonusPin((data[0] >> 2 & 1) != 0);
        item_twinBall((data[0] >> 3 & 1) != 0);
        item_ghostBall((data[0] >> 4 & 1) != 0);

        int offset = 1;
        for (int i = 0; i < 10; i++)
        {
            // BitConverter reads in the machine's byte order, so both sides must share it for
            // these floats to match.
            float delayTime = System.BitConverter.ToSingle(data, offset);
            offset += 4;
            GameManager.Instance._receivePinInfo[i]._delayTime = delayTime;

            bool isKinematic = System.BitConverter.ToBoolean(data, offset);
            offset += 1;
            GameManager.Instance._receivePinInfo[i]._isKinematic = isKinematic;
        }

        // A skipped round stops the ball and starts organizing the pins before the path is read.
        if ((data[0] >> 5 & 1) != 0)
        {
            // 라운드 스킵
            Instance.skipRound();
        }

        GameManager.Instance._receiveVector.Clear();
        float ballRadius = _ball._size * 0.5f;
        // Reads 8-byte x/z pairs until fewer than 8 bytes remain; a 67-byte packet gives 51 header
        // bytes and 2 points, and y is fixed to half the ball size for every point.
        while (offset + 8 <= data.Length)
        {
            Vector3 point = Vector3.zero;

            point.x = System.BitConverter.ToSingle(data, offset);
            offset += 4;
            point.y = ballRadius;

            point.z = System.BitConverter.ToSingle(data, offset);
            offset += 4;

            GameManager.Instance._receiveVector.Add(point);
        }
        _ball.replay(GameManager.Instance._receiveVector);
    }
    #endregion

    /// <summary>
    /// Turns the sub camera's look-at off, then ends the throw through skipRound unless the ball
    /// has already stopped.
    /// </summary>
    public void onFinishLine()
    {
        setLookSubcam(false);

        if (_ball.ballStatus == MoveBall.BallStatus.STOP)
            return;

        skipRound();
    }

    /// <summary>
    /// Stops the ball and the multiplayer timer every time; the _isOrganizing check keeps repeated
    /// calls for one throw from starting the coroutines twice.
    /// </summary>
    public void skipRound()
    {
        _ball.stopBall();

        if(_multiTimer != null)
        {
            _multiTimer.stopCheck();
        }

        if (_isOrganizing == false)
        {
            StartCoroutine(organizeRound());
            StartCoroutine(checkPinClear());
        }
    }

    /// <summary>
    /// Refreshes the pin visualizer 20 times at 0.1 s, about 2 s in all, with the OR of every
    /// controller's bitmask while organizeRound waits.
    /// </summary>
    IEnumerator checkPinClear()
    {
        int i = 0;
        while (i < 20)
        {
            int bitmask = 0;
            yield return new WaitForSeconds(0.1f);
            for (int j = 0; j < _pinControls.Length; j++)
            {
                bitmask |= _pinControls[j].getPinBitmask();
            }

            ingameUI.setPinVisualizer(bitmask);
            i++;
        }
    }

    /// <summary>
    /// Waits 2 s, or 3 s in bonus stages and PIN_100, before reading the pins, so they have time to
    /// fall.
    /// </summary>
    IEnumerator organizeRound()
    {
        _isOrganizing = true;

        yield return new WaitForSeconds(2.0f);

        if (GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            yield return new WaitForSeconds(1.0f);
        }

        pinBitmask = 0;

        int clearCount = 0;

        int totalClearCount = 0;
        
        // organizationPin returns the standing pins as a bitmask and the number of cleared pins as
        // an out value; totalClearCount covers the whole rack, so the per-throw count is worked
        // out below.
        for (int i = 0; i < _pinControls.Length; i++)
        {
            pinBitmask |= _pinControls[i].organizationPin(out clearCount);
            totalClearCount += clearCount;
        }

        // Bonus pins that are no longer standing score 1 each: bonusPinBitmask 0b101 with
        // pinBitmask 0b100 leaves 0b001, which gives 1 point.
        int bonusBitmask = ~pinBitmask & bonusPinBitmask;
        int bonusScore = 0;

        for (int i = 0; i < 10; i++)
        {
            if (((bonusBitmask >> i) & 0x01) == 1)
                bonusScore += 1;
        }

        Score scoreData = new Score();
        scoreData.frame = currentFrame;
        scoreData.round = currentRound;

        if (currentPlayer == Def.PLAYER_1)
        {
            myBonusScore += bonusScore;
            scoreData.bonusScore = bonusScore;
            // A second throw on the same rack subtracts the first: 7 down, then 9 down in total,
            // records 2. After a strike the rack was reset, so the total is this throw's count.
            if(currentRound == 1) // 두번쨰 라운드 점수
            {
                if(_myScore[_myScore.Count - 1].pinCount != 10)
                    scoreData.pinCount = totalClearCount - _myScore[_myScore.Count - 1].pinCount;
                else
                    scoreData.pinCount = totalClearCount;
            }
            else if(currentRound == 2) // 세번째 라운드 점수
            {
                // The third throw subtracts only when the rack was not reset, meaning the previous
                // throw was not a strike and the two before did not make a spare: 10 then 4, with
                // 6 down now, records 2; 3 and 7 make a spare, so the total stands.
                if(_myScore[_myScore.Count - 1].pinCount != 10 && (_myScore[_myScore.Count - 1].pinCount + _myScore[_myScore.Count - 2].pinCount != 10))
                    scoreData.pinCount = totalClearCount - _myScore[_myScore.Count - 1].pinCount;
                else
                    scoreData.pinCount = totalClearCount;
            }
            else
            {
                scoreData.pinCount = totalClearCount;
            }
            
            _myScore.Add(scoreData);
            ingameUI.setScore(currentPlayer, _myScore);
        }
        else
        {
            enemyBonusScore += bonusScore;
            scoreData.bonusScore = bonusScore;
            if(currentRound == 1)
            {
                if(_enemyScore[_enemyScore.Count - 1].pinCount != 10)
                    scoreData.pinCount = totalClearCount - _enemyScore[_enemyScore.Count - 1].pinCount;
                else
                    scoreData.pinCount = totalClearCount;
            }
            else if(currentRound == 2)
            {
                if(_enemyScore[_enemyScore.Count - 1].pinCount != 10 && (_enemyScore[_enemyScore.Count - 1].pinCount + _enemyScore[_enemyScore.Count - 2].pinCount != 10))
                    scoreData.pinCount = totalClearCount - _enemyScore[_enemyScore.Count - 1].pinCount;
                else
                    scoreData.pinCount = totalClearCount;
            }
            else
            {
                scoreData.pinCount = totalClearCount;
            }
             
            _enemyScore.Add(scoreData);
            ingameUI.setScore(currentPlayer, _enemyScore);
        }

        ingameUI.setPinVisualizer(pinBitmask); // 핀 fx를 보여주는 visualiuer를 보여주고 끔.

        //핀 상태 체크
        checkPinState();

        // 멀티플레이 일시 다음 사용자에게 pin_info 정보를 보내줌
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI &&
            currentPlayer == Def.PLAYER_1)
        {
            // After a local multiplayer throw every pin controller runs setPinInfo before
            // setNextRound calls sendMultiData.
            for (int i = 0; i < _pinControls.Length; i++)
            {
                _pinControls[i].setPinInfo();
            }
        }

        // The throw before this one, or null when this is the player's first recorded throw.
        Score lastScore = null;

        if (currentPlayer == Def.PLAYER_1)
        {
            if (_myScore.Count > 1)
                lastScore = _myScore[_myScore.Count - 2];
        }
        else
        {
            if (_enemyScore.Count > 1)
                lastScore = _enemyScore[_enemyScore.Count - 2];
        }

        // Bonus stages and PIN_100 skip the pin-state notice and go straight to the next round.
        if (GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            setNextRound();
        }
        else
        {
            ingameUI.setPinStateNotice(_lastSplitState, lastScore, scoreData, pinBitmask,
            currentPlayer == Def.PLAYER_1 ? _myStrikeChains : _enemyStrikeChains);
        }
    }

    /// <summary>
    /// 다음 공을 던질 수 있게
    /// </summary>
    public void setPlayableBall()
    {
        // Once the game has reached its last frame, no ball is made playable.
        if (currentFrame >= currentMaxFrame)
            return;

        _ball.ballStatus = MoveBall.BallStatus.STAND_BY;

        // AIStart acts only on a PLAYER_MULTI turn, so this starts the opponent's throw and does
        // nothing on the local player's.
        AIStart();

        // The turn timer runs only on the local player's turn in multiplayer and is hidden
        // otherwise.
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && currentPlayer == Def.PLAYER_1)
        {
            _multiTimer.gameObject.SetActive(true);
            _multiTimer.startCheck();
        }
        else
        {
            if (_multiTimer != null)
                _multiTimer.gameObject.SetActive(false);
        }

        ingameUI.setUIState(UIIngame.INGAME_UI_STAGE.BASE);
        ingameUI.showBoxSelect(true);

        if (PlayerInfo.Instance.isFirstIngame == true || isTutorial == true)
        {
            showTutorial();
        }
    }

    /// <summary>
    /// 다음 프레임으로 넘어감
    /// </summary>
    public void setNextRound()
    {
        // Clearing the flag allows skipRound to organize the next throw.
        _isOrganizing = false;

        ingameUI.setUIState(UIIngame.INGAME_UI_STAGE.BASE);

        currentRound += 1;

        bool isOver = false; // 라운드 종료 여부 세팅.

        // Before the last default frame a cleared rack jumps the round to Def.NORMAL_ROUND, which
        // ends the turn, and otherwise the turn ends when the round count reaches it.
        if (currentFrame < this.defaultMaxFrame - 1)
        {
            if (pinBitmask == 0)
            {
                currentRound = Def.NORMAL_ROUND;
            }

            if (currentRound >= Def.NORMAL_ROUND)
            {
                isOver = true;
            }
        }
        else
        {
            // In the last frame the turn ends past Def.NORMAL_ROUND, or at it when pins are still
            // standing and the previous throw was not a strike; a strike or a cleared rack there
            // earns one more throw.
            if (currentRound >= Def.NORMAL_ROUND)
            {
                if (currentRound > Def.NORMAL_ROUND)
                {
                    isOver = true;
                }
                else
                {
                    // The list's last entry is the throw just organized, so Count - 2 is the throw
                    // before it.
                    int lastPin = (currentPlayer == Def.PLAYER_1) ? _myScore[_myScore.Count - 2].pinCount : _enemyScore[_enemyScore.Count - 2].pinCount;
                    if (pinBitmask != 0 && lastPin != 10)
                        isOver = true;
                }
            }
        }

        // A cleared rack is set up again before the next throw.
        if (pinBitmask == 0)
        {
            resetPins();
        }

        sendMultiData();
        _ball.reset();

        if(isOver==false)
        {
            setPlayableBall();
        }

        // Items last for a single throw, so all are switched off after every round.
        resetItems();
        GameManager.Instance.isSkipRound = false; // 라운드 스킵여부 

        //라운드 넘김.
        if (isOver || GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            turnOver();
        }
        else
        {
            AIStart();
        }

        // 플레이 유저의 볼 정보를 보냄
        if (Instance.currentPlayer != Def.PLAYER_1)
            _ball.ballChanged(GameManager.Instance.enemyBallType);
        else
            _ball.ballChanged(PlayerInfo.Instance.equipBall);

        if(isOver==true)
        {
            _multiTimer.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && currentPlayer == Def.PLAYER_1);
        }

        resetSubCam(); // 보조카메라 리셋

        ingameUI.setVisibleFrame(currentFrame);
        ingameUI.resetForNextRound();

        // The game ends when turnOver has advanced currentFrame to currentMaxFrame; totals are
        // compared to set the result, and the early return means no save is written for a finished
        // game.
        if (currentFrame >= currentMaxFrame)
        {
            int myScore = getTotalScore(Def.PLAYER_1);
            int enemyScore = getTotalScore(Def.PLAYER_2);
            
            if(myScore > enemyScore)
                GameManager.Instance.isWin = Def.WIN; // 승리
            else if(myScore < enemyScore)
                GameManager.Instance.isWin = Def.LOSE; // 패배
            else
                GameManager.Instance.isWin = Def.DRAW; // 무승부
            

            // A stage game below stageScore1 offers a continue, and continueGame then adds one
            // frame.
            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && getTotalScore(Def.PLAYER_1) < GameManager.Instance.stageScore1)
                UIManager.Instance.showPopup("ContinuePopup");
            else
                UIManager.Instance.showPopup("GameOverPopup");

            if (_multiTimer != null)
            {
                _multiTimer.stopCheck();
            }

            _ball.stopBall();
            return;
            // 게임 끝
        }
        else
        {
            if (isOver == true)
            {
                // Progress is saved only at the end of a turn that does not end the game.
                saveTemp(); // 라운드가 로드 되면, 라운드 정보를 임시 저장
            }
        }
    }
    #region items
    public void resetItems()
    {
        item_SizeUp(false);
        item_twinBall(false);
        item_ghostBall(false);
        item_gutterBlocker(false);
        item_randomBonusPin(false);
    }
    #endregion

    /// <summary>
    /// Pins 재배치
    /// </summary>
    public void resetPins()
    {
        // In a bonus stage the pins are reset only when every controller reports all its pins
        // cleared; otherwise the rack and pinBitmask are left as they are.
        if (GameManager.Instance.isBonusStage)
        {
            for (int i = 0; i < _pinControls.Length; i++)
            {
                if (_pinControls[i].isClearAllPins() == false)
                    return;
            }
        }
        
        for(int i = 0; i < _pinControls.Length; i++)
        {
            _pinControls[i].resetPin();
        }

        ingameUI.resetPinVisualizer();
        pinBitmask = 0x3FF;
    }

    /// <summary>
    /// Starts a new turn: round back to 0 and the next player chosen by mode.
    /// </summary>
    private void turnOver()
    {
        currentRound = 0;
        currentTurn += 1;           // 현재 프레임이 총 2개 이므로, 턴이 바뀔때 라운드 증가, 턴 증가
        if(currentPlayer == Def.PLAYER_1)
        {
            // STAGE and PIN_100 keep PLAYER_1, MULTI passes to PLAYER_MULTI and OFFLINE to
            // PLAYER_2; any turn not played by PLAYER_1 hands back to PLAYER_1.
            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            {
                currentPlayer = Def.PLAYER_1;
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
            {
                currentPlayer = Def.PLAYER_MULTI;
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            {
                currentPlayer = Def.PLAYER_2;
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
            {
                currentPlayer = Def.PLAYER_1;
            }
        }
        else
        {
            currentPlayer = Def.PLAYER_1;
        }
        // One-player modes advance a frame every turn, others every second turn: in OFFLINE,
        // PLAYER_1's turn makes currentTurn 1, and PLAYER_2's makes it 2, which advances the frame
        // and sets it back to 0.
        if (currentTurn >= 2 || GameManager.Instance.gameMode == GameManager.GameModeType.STAGE || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            currentFrame += 1;
            currentTurn = 0;
        }

        resetPins();

        if(GameManager.Instance.isBonusStage == false && GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
        {
            // Frames added by continues reuse the last default frame's data: with defaultMaxFrame
            // 5, frame 6 loads frame 4.
            _mapTools.loadFrameData(PlayerInfo.Instance.level, currentFrame < this.defaultMaxFrame ? currentFrame : this.defaultMaxFrame - 1, GameManager.Instance.isBonusStage);
        }

        _ball.ballStatus = MoveBall.BallStatus.STOP;
        // Stage frames open with the camera move and other modes with a turn notice, each only
        // while the game still has frames left.
        if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
        {
            if (currentFrame < currentMaxFrame)
                startCamMove();
        }
        else
        {
            if (currentFrame < currentMaxFrame)
                ingameUI.setTurnNotice(currentPlayer);
        }
    }

    public void item_SizeUp(bool enable)
    {
        if (enable)
            _ball.setScale(Def.BALL_SIZE_BIG);
        else
            _ball.setScale(Def.BALL_SIZE_DEFAULT);
    }

    /// <summary>
    /// 핀 사이즈 조절
    /// </summary>
    /// <param name="enable">true = 1.5배, false = 1배</param>
    public void item_pinSize(bool enable)
    {
        float scale = Def.PIN_SIZE_DEFAULT;
        if (enable)
            scale = Def.PIN_SIZE_BIG;

        for (int i = 0; i < _pinControls.Length; i++)
        {
            _pinControls[i].setScale(scale);
        }
    }

    public void item_ghostBall(bool enable)
    {
        _ball.setGhostBall(enable);
    }

    public void item_twinBall(bool enable)
    {
        _ball.setTwinBall(enable);
    }

    public void item_gutterBlocker(bool enable)
    {
        // The ground's x scale goes from 5.4 to 8.0 when the blocker is on in normal lanes; bonus
        // stages and PIN_100 use 13.4.
        _gutterBlocker.SetActive(enable);

        if (GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            if (enable)
                _ground.transform.localScale = new Vector3(13.4f, 1.0f, 117.0f);
            else
                _ground.transform.localScale = new Vector3(13.4f, 1.0f, 117.0f);
        }
        else
        {
            if (enable)
                _ground.transform.localScale = new Vector3(8.0f, 1.0f, 117.0f);
            else
                _ground.transform.localScale = new Vector3(5.4f, 1.0f, 117.0f);
        }
    }

    /// <summary>
    /// Enabling adds one random bonus pin only if a standing pin is not a bonus pin yet; disabling
    /// clears every bonus pin. The UI and every pin controller then get the new mask.
    /// </summary>
    public void item_randomBonusPin(bool enable)
    {
        if (enable)
        {
            if (isBonusScorePinAble())
            {
                setRandomBonusPin();
            }
        }
        else
        {
            bonusPinBitmask = 0;
        }

        ingameUI.setPinVisualizerBonusPin(bonusPinBitmask);

        for (int i = 0; i < _pinControls.Length; i++)
        {
            _pinControls[i].setBonusPin(bonusPinBitmask);
        }
    }

    public void onTouch(TouchPhase phase, int id, float x, float y, float dx, float dy)
    {
    }

    public void onKey(KeyCode keyCode)
    {
    }

    /// <summary>
    /// 컨티뉴
    /// </summary>
    public void continueGame()
    {
        // Each continue adds one frame box and one frame to currentMaxFrame, counts the continue,
        // and restarts the camera move.
        SoundManager.PlaySound(_soundContinue, 1.0f);
        ingameUI.addFrameBox();
        currentMaxFrame++;
        GameManager.Instance.continueCount++;

        startCamMove();
    }

    /// <summary>
    /// 핀 상태 체크.
    /// </summary>
    public void checkPinState()
    {
        // Bonus stages leave _lastSplitState as it was.
        if (GameManager.Instance.isBonusStage)
            return;

        SPLIT_TYPE type = SPLIT_TYPE.ERROR;

        bool isFullRack = false;

        // The last entry of this list is the Score that organizeRound just added.
        List<Score> currentScore = (currentPlayer == Def.PLAYER_1 ? _myScore : _enemyScore);

        // A gutter ball that knocked nothing returns early; it ends the strike chain, and no spare
        // chain is updated for that throw.
        if (_ball._isGutter == true && currentScore[currentScore.Count - 1].pinCount == 0)    // 거터
        {
            if (currentPlayer == Def.PLAYER_1)
                _myStrikeChains = 0;
            else
                _enemyStrikeChains = 0;
            _lastSplitState = SPLIT_TYPE.GUTTER;
            return;
        }

        // isFullRack is true when this throw faced a full rack: the first round of a frame, a throw
        // after a strike, or the third round after a spare. Only then does a clear count as a
        // strike; otherwise a clear is a spare.
        if (currentScore[currentScore.Count - 1].round == 0)
        {
            isFullRack = true;
        }
        else if (currentScore[currentScore.Count - 2].pinCount == 10)
        {
            isFullRack = true;
        }
        else if (currentScore[currentScore.Count - 1].round == 2 && (currentScore[currentScore.Count - 2].pinCount != 0 && (currentScore[currentScore.Count - 2].pinCount + currentScore[currentScore.Count - 3].pinCount) == 10))
        {
            isFullRack = true;
        }

        if (isFullRack)
        {
            if (pinBitmask == 0)
            {
                // A strike raises the player's chain and total; for the local player it also
                // raises the stage or multiplayer strike count in PlayerInfo.
                int strikeChain = 0;
                if (currentPlayer == Def.PLAYER_1)
                {
                    strikeChain = ++_myStrikeChains;
                    _myStrikeCount++;

                    if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
                    {
                        PlayerInfo.Instance.stageStrikeCount++;
                    }
                    else if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
                    {
                        PlayerInfo.Instance.multiStrikeCount++;
                    }
                }
                else
                {
                    strikeChain = ++_enemyStrikeChains;
                    _enemyStrikeCount++;
                }

                // With 5 default frames and no continue a perfect game is 7 strikes in a row; each
                // continue adds 3, so one continue needs 10.
                if (strikeChain == (this.defaultMaxFrame + 2 + ((this.currentMaxFrame - this.defaultMaxFrame) * 3)))
                {
                    type = SPLIT_TYPE.PERFECT_GAME;
                }
                else
                {
                    // Chains of 1 to 11 each have a name, and longer chains map to OTHER_STRIKE.
                    switch (strikeChain)
                    {
                        case 1:
                            type = SPLIT_TYPE.STRIKE;
                            break;

                        case 2:
                            type = SPLIT_TYPE.DOUBLE;
                            break;

                        case 3:
                            type = SPLIT_TYPE.TURKEY;
                            break;

                        case 4:
                            type = SPLIT_TYPE.FOUR_BAGGER;
                            break;

                        case 5:
                            type = SPLIT_TYPE.FIVE_BAGGER;
                            break;

                        case 6:
                            type = SPLIT_TYPE.SIX_BAGGER;
                            break;

                        case 7:
                            type = SPLIT_TYPE.SEVEN_IN_A_ROW;
                            break;

                        case 8:
                            type = SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE;
                            break;

                        case 9:
                            type = SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE;
                            break;

                        case 10:
                            type = SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE;
                            break;

                        case 11:
                            type = SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE;
                            break;

                        default:
                            type = SPLIT_TYPE.OTHER_STRIKE;
                            break;
                    }
                }
            }
            else
            {
                // A full rack that was not cleared ends the strike chain.
                if (currentPlayer == Def.PLAYER_1)
                    _myStrikeChains = 0;
                else
                    _enemyStrikeChains = 0;
            }

            // The standing-pin mask is compared with fixed masks to name a split; since a cleared
            // rack is 0, these only replace the result of an uncleared full rack.
            if (pinBitmask == 66 || pinBitmask == 516 || pinBitmask == 194 || pinBitmask == 772)
                type = SPLIT_TYPE.BABY_SPLIT;
            else if (pinBitmask == 576)
                type = SPLIT_TYPE.BEAD_POST;
            else if (pinBitmask == 616)
                type = SPLIT_TYPE.BIG_FOUR;
            else if (pinBitmask == 592)
                type = SPLIT_TYPE.LILY;
            else if (pinBitmask == 578 || pinBitmask == 580)
                type = SPLIT_TYPE.CHARLTY;
            else if (pinBitmask == 640)
                type = SPLIT_TYPE.CINNCINNATI;
            else if (pinBitmask == 75 || pinBitmask == 549)
                type = SPLIT_TYPE.CLOTHES_LINE;
            else if (pinBitmask == 80 || pinBitmask == 528)
                type = SPLIT_TYPE.DIME_STORE;
            else if (pinBitmask == 744 || pinBitmask == 872)
                type = SPLIT_TYPE.GREEK_CHURCH;
            else if (pinBitmask == 68 || pinBitmask == 514)
                type = SPLIT_TYPE.HEAVY_SPLIT;
            else if (pinBitmask == 548)
                type = SPLIT_TYPE.POISON_IVY;
            else if (pinBitmask == 40)
                type = SPLIT_TYPE.TOAD_EYE;
            else if (pinBitmask == 17 || pinBitmask == 130 || pinBitmask == 260)
                type = SPLIT_TYPE.DOUBLE_WOOD;
            else if (pinBitmask == 618 || pinBitmask == 620)
                type = SPLIT_TYPE.BIG_FIVE;
            else if (pinBitmask == 578 || pinBitmask == 580)
                type = SPLIT_TYPE.CHRISTMAS_TREE;
        }
        else if (pinBitmask == 0)
        {
            // A cleared rack that was not full is a spare; the local player's spare is also
            // counted in PlayerInfo for stage or multiplayer.
            int spareChain = 0;
            if (currentPlayer == Def.PLAYER_1)
            {
                spareChain = ++_mySpareChains;

                if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
                {
                    PlayerInfo.Instance.stageSpareCount++;
                }
                else if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
                {
                    PlayerInfo.Instance.multiSpareCount++;
                }
            }
            else
            {
                spareChain = ++_enemySpareChains;
            }

            // ALL_SPARE is reported when the spare chain equals the frame count, for example the
            // fifth spare in a 5-frame game.
            if (spareChain == this.currentMaxFrame)
                type = SPLIT_TYPE.ALL_SPARE;
            else
            {
                // A spare right after a throw that gave any state but ERROR, GUTTER or MISS is
                // reported as SPLIT_MADE.
                if (_lastSplitState != SPLIT_TYPE.ERROR &&
                    _lastSplitState != SPLIT_TYPE.GUTTER &&
                    _lastSplitState != SPLIT_TYPE.MISS)
                    type = SPLIT_TYPE.SPLIT_MADE;
                else
                    type = SPLIT_TYPE.SPARE;
            }
        }
        else if (pinBitmask == 0x3FF) // miss
        {
            // No pin fell from a rack that was not full.
            type = SPLIT_TYPE.MISS;
        }
        else
        {
            type = SPLIT_TYPE.ERROR;
        }

        // Kept for the next call and passed to the pin-state notice by organizeRound.
        _lastSplitState = type;
    }

    /// <summary>
    /// 보너스 점수를 나올 수 있는지 체크
    /// </summary>
    /// <returns>true = 나올 수 있음, false = 나올 수 없음</returns>
    public bool isBonusScorePinAble()
    {
        // True when some standing pin is not a bonus pin yet: pinBitmask 0b111 with
        // bonusPinBitmask 0b011 gives 0b011, which differs from 0b111, so a new bonus pin can be
        // placed.
        return (pinBitmask & bonusPinBitmask) != pinBitmask;
    }

    /// <summary>
    /// 보너스 점수 나올 수 있는 핀 비트마스크 번호를 받음.
    /// </summary>
    /// <returns>비트마스크</returns>
    public int getBonusAblePinBitmask()
    {
        return pinBitmask & ~bonusPinBitmask;
    }

    /// <summary>
    /// 보너스 핀을 랜덤으로 세팅하는 함수
    /// </summary>
    public void setRandomBonusPin()
    {
        int bitmask = getBonusAblePinBitmask();

        List<int> indexList = new List<int>();

        // This collects pins that are standing and not yet bonus pins, using 1-based numbers that
        // are converted back to bits below. One of them, picked at random, becomes a bonus pin.
        for (int i = 0; i < 10; i++)
        {
            if (((bitmask >> i) & 0x01) == 1)
                indexList.Add(i + 1);
        }

        if (indexList.Count == 0)
            return;

        // Integer Random.Range excludes its upper bound, so each candidate has the same chance;
        // the 1-based number is shifted back to its bit.
        int index = indexList[Random.Range(0, indexList.Count)];
        this.bonusPinBitmask |= (1 << (index - 1));

        ingameUI.setPinVisualizerBonusPin(bonusPinBitmask);
    }

    public void hideItemBox()
    {
        ingameUI.showBoxSelect(false);
    }

    public bool isItemUseable()
    {
        // Items can be used only while the ball is stopped and it is not PLAYER_MULTI's turn.
        return (_ball.ballStatus == MoveBall.BallStatus.STOP && currentPlayer != Def.PLAYER_MULTI);
    }

    public void disableItemButton(Def.ITEM_TYPE type)
    {
        ingameUI.disableItemButton(type);
    }

    public void startBall()
    {
        _ball.startBall(0.0f);
    }

    public void changedBall(int index)
    {
        // Applies the local player's new ball and, in multiplayer, sends a two-byte packet: the
        // BALL_CHANGED message id and the ball index as a byte.
        _ball.ballChanged(index);
        // 멀티플레이 일시 볼 정보 send

        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            byte[] packet = new byte[2];
            packet[0] = (byte)MESSAGE.BALL_CHANGED;
            packet[1] = (byte)index;

            Adapter.Instance.send(MESSAGE.DATA, packet);
        }
    }

    public void changedEnemyBall(int index)
    {
        // The opponent's ball change is shown only during the opponent's turn while the ball is
        // stopped.
        if (currentPlayer != Def.PLAYER_1 && _ball.ballStatus == MoveBall.BallStatus.STOP)
            _ball.ballChanged(index);
    }

    public void AIStart()
    {
        // Runs only on PLAYER_MULTI's turn: a human opponent's throw comes from network data, and
        // a computer's path comes from _computer.getLine, told whether the rack is full and given
        // the ball radius.
        if (currentPlayer != Def.PLAYER_MULTI)
            return;

        if (GameManager.Instance.isComputer == false)
        {
            startMultiPlayer();
        }
        else
        {
            _ball.startAi(_computer.getLine((pinBitmask == 0x3FF), _ball._size * 0.5f));
        }
    }

    public void setFrameNotice()
    {
        ingameUI.setFrameNotice(currentFrame);
    }

    public int getStrikeCount(int player)
    {
        return (player == Def.PLAYER_1 ? _myStrikeCount : _enemyStrikeCount);
    }

    public bool isPerfectGame(int player)
    {
        // Uses the current strike chain, so it reports true only while that chain is exactly the
        // perfect length.
        int strikesChains = (player == Def.PLAYER_1 ? _myStrikeChains : _enemyStrikeChains);

        // A perfect game means defaultMaxFrame + 2 strikes in a row, which counts the two extra
        // strikes in the last frame, and three more for each continued frame, as in checkPinState.
        return (defaultMaxFrame + 2 + ((currentMaxFrame - defaultMaxFrame) * 3) == strikesChains);
    }

    /// <summary>
    /// 총 점수 리턴
    /// </summary>
    /// <returns>라운드 끝나고 총 점수</returns>
    public int getTotalScore(int player)
    {
        // Starts from the bonus score and adds pins only at first-throw entries: a strike adds
        // itself and the next two throws, a spare the pair and the next throw, an open frame the
        // pair. Throws 10, 3, 4 give 17 plus 7, which is 24; missing later throws are skipped.
        List<Score> currentScore = (player == Def.PLAYER_1 ? _myScore : _enemyScore);
        int totalScore = (player == Def.PLAYER_1 ? myBonusScore : enemyBonusScore);

        for (int i = 0; i < currentScore.Count; i++)
        {
            if (currentScore[i].round == 0) // 첫번째 라운드일 경우
            {
                if (currentScore[i].pinCount == 10) // 스트라이크
                {
                    for (int j = i; j < currentScore.Count && j <= i + 2; j++)
                        totalScore += currentScore[j].pinCount;
                }
                else
                {
                    if (i + 1 < currentScore.Count)
                    {
                        if (currentScore[i].pinCount + currentScore[i + 1].pinCount == 10) // 스페어
                        {
                            for (int j = i; j < currentScore.Count && j <= i + 2; j++)
                                totalScore += currentScore[j].pinCount;
                        }
                        else
                        {
                            for (int j = i; j < currentScore.Count && j <= i + 1; j++)
                                totalScore += currentScore[j].pinCount;
                        }
                    }
                    else
                    {
                        totalScore += currentScore[i].pinCount;
                    }
                }
            }
        }

        return totalScore;
    }

    /// <summary>
    /// The total is overwritten on each pass, so the result is the last entry's pinCount less 100
    /// if it is 100 or more, plus 100 per entry so far that reached 100: counts 120 and 30 give 30
    /// + 100 = 130.
    /// </summary>
    public int getBonusTotalPin()
    {
        int totalScore = 0;

        int hundreds = 0; // 100진적용
        for (int i = 0; i < _myScore.Count; i++)
        {
            totalScore = _myScore[i].pinCount;
            if (_myScore[i].pinCount >= 100)
            {
                hundreds++;
                totalScore -= 100;
            }

            totalScore += hundreds * 100;
        }

        return totalScore;
    }

    /// <summary>
    /// Sent only in multiplayer for the local player's throw. The layout is the message id, the
    /// item flag byte, ten pin records of 4 + 1 bytes, then 8 bytes per path point: 30 points give
    /// 240 + 50 + 2 = 292 bytes.
    /// </summary>
    private void sendMultiData()
    {
        // 지금 보내지는 정보는 ai가 이해 가능한 정보라서 이것으로 네트워크 통신을 할 경우 다른 유저의 정보를 입력받을 수 없음.. 
        // 그래서 네트워크 통신 시 다른 정보를 보내줘야 함
        if (GameManager.Instance.gameMode != GameManager.GameModeType.MULTI)
            return;

        if (currentPlayer != Def.PLAYER_1)
            return;

        int packetSize = GameManager.Instance._sendVector.Count * 8;
        packetSize += 10 * 4 + 10;

        packetSize += 2; // 아이템 정보 라운드 밀림

        byte[] data = new byte[packetSize];
        int offset = 2;

        data[0] = (byte)MESSAGE.DATA;

        // 0 : size
        // 1 : gutter blocker
        // 2 : random bonus pin
        // 3 : twin ball
        // 4 : ghost ball
        // 5 : skip round

        data[1] |= (_ball._size != Def.BALL_SIZE_DEFAULT ? (byte)(1 << 0) : (byte)0);
        data[1] |= (_gutterBlocker.activeSelf ? (byte)(1 << 1) : (byte)0);
        data[1] |= (bonusPinBitmask != 0 ? (byte)(1 << 2) : (byte)0);
        data[1] |= (_ball._twinBall.gameObject.activeSelf ? (byte)(1 << 3) : (byte)0);
        // Ghost mode is detected by the ball's layer instead of a stored flag.
        data[1] |= (_ball.gameObject.layer == LayerMask.NameToLayer("GhostBall") ? (byte)(1 << 4) : (byte)0);
        data[1] |= (GameManager.Instance.isSkipRound ? (byte)(1 << 5) : (byte)0);

        for (int i = 0; i < 10; i++)
        {
            byte[] bDelay = System.BitConverter.GetBytes(GameManager.Instance._sendPinInfo[i]._delayTime);
            System.Array.Copy(bDelay, 0, data, offset, 4);
            offset += 4;

            byte[] bKine = System.BitConverter.GetBytes(GameManager.Instance._sendPinInfo[i]._isKinematic);
            System.Array.Copy(bKine, 0, data, offset, 1);
            offset += 1;
        }

        for (int i = 0; i < GameManager.Instance._sendVector.Count; i++)
        {
            byte[] xBytes = System.BitConverter.GetBytes(GameManager.Instance._sendVector[i].x);
            System.Array.Copy(xBytes, 0, data, offset, 4);
            offset += 4;
            byte[] zBytes = System.BitConverter.GetBytes(GameManager.Instance._sendVector[i].z);
            System.Array.Copy(zBytes, 0, data, offset, 4);
            offset += 4;
        }

        Adapter.Instance.send(MESSAGE.DATA, data);
    }

    public void showTutorial()
    {
        if (currentPlayer == Def.PLAYER_MULTI)
            return;

        if(_ball.ballStatus == MoveBall.BallStatus.MOVE)
        {
            isTutorial = true;
            return;
        }
        ingameUI.showTutorial();
    }

    public void showTiltTutorial()
    {
        if (currentPlayer == Def.PLAYER_MULTI)
            return;

        ingameUI.showTutorial();
        ingameUI.setTutorialStep(TutorialPopup.TUTORIAL_STEP.TILT);
    }

    public void changedSound(bool isSound)
    {
        _ball._audio.mute = !isSound;

        for (int i = 0; i < _pinControls.Length; ++i)
        {
            _pinControls[i].changedSound(isSound);
        }
    }

    /// <summary>
    /// Multiplayer games are not saved. The state is first written to memory in a fixed field order
    /// that loadTemp reads back in the same order, so any field added here must be added there at
    /// the same place.
    /// </summary>
    public void saveTemp()
    {
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
            return;

        MemoryStream stream = new MemoryStream();

        BinaryWriter writer = new BinaryWriter(stream);
        {
            writer.Write(PlayerInfo.Instance.level);
            writer.Write(GameManager.Instance.isBonusStage);

            writer.Write((int)_mapTools.getBGType());
            writer.Write((int)_mapTools.getLaneType());

            writer.Write(_myScore.Count);
            for (int i = 0; i < _myScore.Count; i++)
            {
                writer.Write(_myScore[i].frame);
                writer.Write(_myScore[i].round);
                writer.Write(_myScore[i].pinCount);
                writer.Write(_myScore[i].bonusScore);
            }
            writer.Write(myBonusScore);

            writer.Write(_enemyScore.Count);
            for (int i = 0; i < _enemyScore.Count; i++)
            {
                writer.Write(_enemyScore[i].frame);
                writer.Write(_enemyScore[i].round);
                writer.Write(_enemyScore[i].pinCount);
                writer.Write(_enemyScore[i].bonusScore);
            }
            writer.Write(enemyBonusScore);

            // Only on/off flags are stored; which pins were bonus pins is not saved.
            int items = 0;
            // 0 : _ball._size
            // 1 : gutterblocker
            // 2 : bonuspin
            // 3 : twinball
            // 4 : ghostball

            items |= (_ball._size != Def.BALL_SIZE_DEFAULT ? 1 << 0 : 0);
            items |= (_gutterBlocker.activeSelf ? 1 << 1 : 0);
            items |= (bonusPinBitmask != 0 ? 1 << 2 : 0);
            items |= (_ball._twinBall.gameObject.activeSelf ? 1 << 3 : 0);

            items |= (_ball.gameObject.layer == LayerMask.NameToLayer("GhostBall") ? 1 << 4 : 0);

            writer.Write(items);

            writer.Write(GameManager.Instance.continueCount);
            writer.Write(currentFrame);

            writer.Write(defaultMaxFrame);
            writer.Write(currentMaxFrame);

            writer.Write(currentTurn);
            writer.Write(currentRound);
            writer.Write(_mySpareChains);

            writer.Write(_myStrikeChains);
            writer.Write(_myStrikeCount);

            writer.Write(_enemySpareChains);
            writer.Write(_enemyStrikeChains);
            writer.Write(_enemyStrikeCount);

            writer.Write(currentPlayer);
            writer.Write(GameManager.Instance.enemyBallType);
        }
        writer.Flush();
        writer.Close();
        writer = null;

        string path = null;

        if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
        else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");

        FileStream fileStream = new FileStream(path, FileMode.Create);
        writer = new BinaryWriter(fileStream);
        {
            // MemoryStream.GetBuffer returns the whole internal array, which can be longer than
            // the data written; all of it is stored and summed, and loadTemp reads only its fields
            // from the front.
            byte[] buffer = stream.GetBuffer();
            int length = buffer.Length;

            writer.Write(length);
            writer.Write(buffer);

            // The checksum is the plain sum of the byte values: bytes 1, 2 and 255 give 258.
            long checksum = 0;
            for (int i = 0; i < length; i++)
            {
                checksum += buffer[i];
            }

            writer.Write(checksum);
        }
        writer.Flush();
        writer.Close();
        fileStream.Close();
        stream.Close();
    }

    /// <summary>
    /// Reads the length-prefixed block and its checksum, recomputes the byte sum, logs an error on
    /// a mismatch and still reads the data. Scores are appended to the lists, which are empty when
    /// Start calls this.
    /// </summary>
    public void loadTemp(string path)
    {
        FileStream fileStream = new FileStream(path, FileMode.Open);

        BinaryReader reader = new BinaryReader(fileStream);
        int length = reader.ReadInt32();
        byte[] buffer = reader.ReadBytes(length);
        long checksum = reader.ReadInt64();

        reader.Close();
        fileStream.Close();
        reader = null;

        long computedChecksum = 0;
        for (int i = 0; i < buffer.Length; i++)
        {
            computedChecksum += buffer[i];
        }

        if (checksum != computedChecksum)
        {
            Debug.LogError("data invalied");
        }

        MemoryStream stream = new MemoryStream(buffer);

        reader = new BinaryReader(stream);
        {
            PlayerInfo.Instance.level = reader.ReadInt32();
            GameManager.Instance.isBonusStage = reader.ReadBoolean();

            int bgType = reader.ReadInt32();
            int laneType = reader.ReadInt32();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Score data = new Score();

                data.frame = reader.ReadInt32();
                data.round = reader.ReadInt32();
                data.pinCount = reader.ReadInt32();
                data.bonusScore = reader.ReadInt32();

                _myScore.Add(data);
            }
            myBonusScore = reader.ReadInt32();

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Score data = new Score();

                data.frame = reader.ReadInt32();
                data.round = reader.ReadInt32();
                data.pinCount = reader.ReadInt32();
                data.bonusScore = reader.ReadInt32();

                _enemyScore.Add(data);
            }
            enemyBonusScore = reader.ReadInt32();

            int items = reader.ReadInt32();

            // 0 : _ball._size
            // 1 : gutterblocker
            // 2 : bonuspin
            // 3 : twinball
            // 4 : ghostball

            item_SizeUp((items >> 0 & 1) == 1);

            item_gutterBlocker((items >> 1 & 1) == 1);

            item_randomBonusPin((items >> 2 & 1) == 1);

            item_twinBall((items >> 3 & 1) == 1);

            item_ghostBall((items >> 4 & 1) == 1);

            GameManager.Instance.continueCount = reader.ReadInt32();
            currentFrame = reader.ReadInt32();

            // The map is rebuilt here because stage frame data needs currentFrame, which has just
            // been read; the remaining fields follow in saveTemp's order.
            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            {
                _mapTools.loadStageData(PlayerInfo.Instance.level, GameManager.Instance.isBonusStage);
                _mapTools.loadFrameData(PlayerInfo.Instance.level, currentFrame, GameManager.Instance.isBonusStage);
            }
            else
            {
                _mapTools.removeAllBG();
                _mapTools.createBG((BGType)bgType);
                _mapTools.createLane((LaneType)laneType);
            }

            defaultMaxFrame = reader.ReadInt32();
            currentMaxFrame = reader.ReadInt32();

            currentTurn = reader.ReadInt32();
            currentRound = reader.ReadInt32();
            _mySpareChains = reader.ReadInt32();

            _myStrikeChains = reader.ReadInt32();
            _myStrikeCount = reader.ReadInt32();

            _enemySpareChains = reader.ReadInt32();
            _enemyStrikeChains = reader.ReadInt32();
            _enemyStrikeCount = reader.ReadInt32();

            currentPlayer = reader.ReadInt32();
            GameManager.Instance.enemyBallType = reader.ReadInt32();
        }
        reader.Close();
        stream.Close();
    }

    public void startCamMove()
    {
        _camMove.camStart();
    }

    public void skipCamMove()
    {
        _camMove.skip();
    }

    /// <summary>
    /// The sub camera shows PLAYER_MULTI's turns and the main camera every other turn; the sub
    /// camera is reset each time it takes over.
    /// </summary>
    public void resetSubCam()
    {
        if(_subCameraController == null)
            return;

        if(currentPlayer != Def.PLAYER_MULTI)
        {
            _subCameraController._camera.enabled = false;
            _mainCam.enabled = true;
            return;
        }

        _subCameraController._camera.enabled = true;
        _mainCam.enabled = false;

        _subCameraController.reset();
    }

    /// <summary>
    /// The sub camera follows the ball only in multiplayer on PLAYER_MULTI's turn; in every other
    /// case its look-at is turned off whatever is passed.
    /// </summary>
    public void setLookSubcam(bool isLookAt)
    {
        if(_subCameraController == null)
            return;

        if(GameManager.Instance.gameMode != GameManager.GameModeType.MULTI || currentPlayer != Def.PLAYER_MULTI)
        {
            _subCameraController.setLookAt(false);
            return;
        }

        _subCameraController.setLookAt(isLookAt);
    }
}
