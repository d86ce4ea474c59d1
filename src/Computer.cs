using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 컴퓨터 상대의 투구 경로. MoveBall.startAi가 점들을 베지어 곡선으로 이어 한 구간에 1.4초씩
/// 공을 옮기고, 마지막 점 뒤로는 마지막 방향으로 굴려 보낸다. 경로는 파울 라인에서 출발해
/// 훅을 그리며 핀 앞줄(1번 핀의 z)에 닿는다.
/// </summary>
public class Computer : MonoBehaviour
{
    [SerializeField]
    private Transform _headPin = null;           // 1번 핀 (풀랙일 때 노리는 곳)

    private const float START_Z = 0f;            // 공이 출발하는 파울 라인 (MoveBall은 z 0~1에서 던진다)
    private const float START_X_RANGE = 0.8f;    // 출발 위치의 좌우 범위
    private const float HOOK_RANGE = 0.4f;       // 가운데서 휘어 나가는 정도
    private const float STRIKE_ERROR = 0.25f;    // 풀랙에서 1번 핀을 빗나가는 정도
    private const float SPARE_RANGE = 1.0f;      // 남은 핀을 노릴 때의 좌우 범위
    private const float LANE_MARGIN = 0.5f;      // 레인 끝에서 띄우는 거리 (공 반지름)

    /// <summary>
    /// 출발점, 휘는 두 점, 도착점의 네 점 (세 구간, 약 4.2초).
    /// </summary>
    /// <param name="isFullRack">true = 핀 10개가 모두 서 있음 (1번 핀을 노림)</param>
    /// <param name="y">공 중심 높이</param>
    public List<Vector3> getLine(bool isFullRack, float y)
    {
        Vector3 target = _headPin.position;

        float startX = Random.Range(-START_X_RANGE, START_X_RANGE);
        float endX = target.x;
        if (isFullRack)
        {
            endX += Random.Range(-STRIKE_ERROR, STRIKE_ERROR);
        }
        else
        {
            // 어떤 핀이 남았는지는 모르므로 핀 자리 안 아무 곳이나 노린다.
            endX += Random.Range(-SPARE_RANGE, SPARE_RANGE);
        }

        // 훅: 가운데에서 바깥으로 휘었다가 핀 쪽으로 돌아온다.
        float hook = Random.Range(-HOOK_RANGE, HOOK_RANGE);

        List<Vector3> line = new List<Vector3>();
        line.Add(getPoint(startX, endX, target.z, 0f, 0f, y));
        line.Add(getPoint(startX, endX, target.z, 0.45f, hook, y));
        line.Add(getPoint(startX, endX, target.z, 0.8f, hook * 0.6f, y));
        line.Add(getPoint(startX, endX, target.z, 1f, 0f, y));

        return line;
    }

    /// <summary>
    /// 출발점과 도착점을 잇는 직선 위 rate 지점에서 x로 offset만큼 비킨 점. 레인 안으로 자른다.
    /// </summary>
    private Vector3 getPoint(float startX, float endX, float endZ, float rate, float offset, float y)
    {
        float x = Mathf.Lerp(startX, endX, rate) + offset;
        x = Mathf.Clamp(x, Def.LANE_X_MIN + LANE_MARGIN, Def.LANE_X_MAX - LANE_MARGIN);
        float z = Mathf.Lerp(START_Z, endZ, rate);

        return new Vector3(x, y, z);
    }
}
