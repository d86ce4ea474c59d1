using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 스테이지 맵. Resources/Map/{스테이지} (보너스 스테이지는 BMap/{스테이지})의 JSON을 읽어
/// 배경과 레인을 깔고, 별 기준 점수와 보상을 GameManager에 넣고, 프레임마다 장애물과
/// 가속판을 놓는다. 맵 파일의 형식:
/// {
///   "bg": "BG_1", "lane": "Lane_1",                   BGType, LaneType 이름
///   "score": [별1, 별2, 별3, 퍼펙트],                  stageScore1/2/3/Perfect
///   "reward": [별1, 별2, 별3, 퍼펙트],                 stageReward1/2/3/Perfect (골드)
///   "chip": 핀당 칩,                                  보너스 맵: bonusRewardChip
///   "rewardType": [핀1, 핀3, 핀5, 핀9],                보너스 맵: bonusRewardType1/2/3/Perfect (RewardType 이름)
///   "frames": [ { "obstacles": [{"x": 0, "z": 60}], "speedUps": [{"x": 0, "z": 30}] }, ... ]
/// }
/// 없는 키는 건너뛰고, frames에 없는 프레임은 빈 레인이다. 맵이 없는 스테이지는 그 아래에서
/// 가장 가까운 맵을 쓴다 (스테이지는 Def.MAX_STAGE개, 맵은 앞쪽 스테이지만 있다).
/// </summary>
public class MapTools : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _bgPrefabs = new GameObject[(int)BGType.BG_Bonus1 + 1];         // BGType 순서
    [SerializeField]
    private GameObject[] _lanePrefabs = new GameObject[(int)LaneType.Lane_Bonus1 + 1];   // LaneType 순서
    [SerializeField]
    private GameObject _obstaclePrefab = null;   // 장애물
    [SerializeField]
    private GameObject _speedUpPrefab = null;    // 가속판

    private GameObject _bg = null;
    private GameObject _lane = null;
    private BGType _bgType = BGType.BG_1;
    private LaneType _laneType = LaneType.Lane_1;

    private List<GameObject> _frameObjects = new List<GameObject>();   // 현재 프레임의 장애물, 가속판

    private JsonData _mapData = null;
    private int _mapLevel = 0;
    private bool _isMapBonus = false;

    /// <summary>
    /// 스테이지 시작: 배경, 레인, 별 기준 점수와 보상 (보너스 맵은 칩과 보상 종류).
    /// </summary>
    public void loadStageData(int level, bool isBonusStage)
    {
        JsonData map = getMapData(level, isBonusStage);
        if (map == null)
            return;

        removeAllBG();
        createBG(map.Keys.Contains("bg") ? (BGType)System.Enum.Parse(typeof(BGType), (string)map["bg"]) : BGType.BG_1);
        createLane(map.Keys.Contains("lane") ? (LaneType)System.Enum.Parse(typeof(LaneType), (string)map["lane"]) : LaneType.Lane_1);

        if (map.Keys.Contains("score"))
        {
            JsonData score = map["score"];
            GameManager.Instance.stageScore1 = (int)score[0];
            GameManager.Instance.stageScore2 = (int)score[1];
            GameManager.Instance.stageScore3 = (int)score[2];
            GameManager.Instance.stageScorePerfect = (int)score[3];
        }

        if (map.Keys.Contains("reward"))
        {
            JsonData reward = map["reward"];
            GameManager.Instance.stageReward1 = (int)reward[0];
            GameManager.Instance.stageReward2 = (int)reward[1];
            GameManager.Instance.stageReward3 = (int)reward[2];
            GameManager.Instance.stageRewardPerfect = (int)reward[3];
        }

        if (map.Keys.Contains("chip"))
        {
            GameManager.Instance.bonusRewardChip = (int)map["chip"];
        }

        if (map.Keys.Contains("rewardType"))
        {
            JsonData rewardType = map["rewardType"];
            GameManager.Instance.bonusRewardType1 = getRewardType(rewardType[0]);
            GameManager.Instance.bonusRewardType2 = getRewardType(rewardType[1]);
            GameManager.Instance.bonusRewardType3 = getRewardType(rewardType[2]);
            GameManager.Instance.bonusRewardTypePerfect = getRewardType(rewardType[3]);
        }
    }

    /// <summary>
    /// 프레임 시작: 앞 프레임의 장애물과 가속판을 치우고 이 프레임의 것을 놓는다.
    /// 장애물은 Obstacle 레이어, 가속판은 SpeedUp 태그 (MoveBall이 이것으로 알아본다).
    /// </summary>
    public void loadFrameData(int level, int frame, bool isBonusStage)
    {
        removeFrameObjects();

        JsonData map = getMapData(level, isBonusStage);
        if (map == null || !map.Keys.Contains("frames"))
            return;

        JsonData frames = map["frames"];
        if (frame < 0 || frame >= frames.Count)
            return;

        JsonData frameData = frames[frame];

        if (frameData.Keys.Contains("obstacles"))
        {
            JsonData obstacles = frameData["obstacles"];
            for (int i = 0; i < obstacles.Count; i++)
            {
                GameObject obstacle = createFrameObject(_obstaclePrefab, obstacles[i]);
                obstacle.layer = LayerMask.NameToLayer("Obstacle");
            }
        }

        if (frameData.Keys.Contains("speedUps"))
        {
            JsonData speedUps = frameData["speedUps"];
            for (int i = 0; i < speedUps.Count; i++)
            {
                GameObject speedUp = createFrameObject(_speedUpPrefab, speedUps[i]);
                speedUp.tag = "SpeedUp";
            }
        }
    }

    public void removeAllBG()
    {
        if (_bg != null)
        {
            Destroy(_bg);
            _bg = null;
        }

        if (_lane != null)
        {
            Destroy(_lane);
            _lane = null;
        }
    }

    public void createBG(BGType type)
    {
        if (_bg != null)
            Destroy(_bg);

        _bgType = type;
        _bg = createObject(_bgPrefabs[(int)type]);
    }

    public void createLane(LaneType type)
    {
        if (_lane != null)
            Destroy(_lane);

        _laneType = type;
        _lane = createObject(_lanePrefabs[(int)type]);
    }

    public BGType getBGType()
    {
        return _bgType;
    }

    public LaneType getLaneType()
    {
        return _laneType;
    }

    /// <summary>
    /// 맵은 스테이지를 바꿀 때만 다시 읽는다 (프레임마다 같은 맵을 쓴다).
    /// </summary>
    private JsonData getMapData(int level, bool isBonusStage)
    {
        if (_mapData != null && _mapLevel == level && _isMapBonus == isBonusStage)
            return _mapData;

        string folder = isBonusStage ? "BMap" : "Map";
        TextAsset asset = null;
        for (int i = level; i >= 1 && asset == null; i--)
        {
            asset = Resources.Load<TextAsset>(string.Format("{0}/{1}", folder, i));
        }

        if (asset == null)
        {
            Debug.LogError(string.Format("no map for {0}/{1}", folder, level));
            return null;
        }

        _mapData = JsonMapper.ToObject(asset.text);
        _mapLevel = level;
        _isMapBonus = isBonusStage;

        return _mapData;
    }

    private GameObject createObject(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(transform);
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.SetActive(true);

        return obj;
    }

    /// <summary>
    /// 레인 위 (x, z)에 놓는다. 높이는 프리팹의 높이 그대로.
    /// </summary>
    private GameObject createFrameObject(GameObject prefab, JsonData position)
    {
        GameObject obj = createObject(prefab);

        Vector3 localPosition = obj.transform.localPosition;
        localPosition.x = toFloat(position["x"]);
        localPosition.z = toFloat(position["z"]);
        obj.transform.localPosition = localPosition;

        _frameObjects.Add(obj);

        return obj;
    }

    private void removeFrameObjects()
    {
        for (int i = 0; i < _frameObjects.Count; i++)
        {
            if (_frameObjects[i] != null)
                Destroy(_frameObjects[i]);
        }

        _frameObjects.Clear();
    }

    private RewardType getRewardType(JsonData value)
    {
        return (RewardType)System.Enum.Parse(typeof(RewardType), (string)value);
    }

    // LitJson은 소수점 없는 숫자를 int로 읽는다.
    private float toFloat(JsonData value)
    {
        if (value.IsDouble)
            return (float)(double)value;
        if (value.IsLong)
            return (long)value;

        return (int)value;
    }
}
