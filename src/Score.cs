/// <summary>
/// 투구 한 번의 기록. Game이 투구마다 하나씩 만들어 점수 리스트에 쌓고, saveTemp/loadTemp가
/// frame, round, pinCount, bonusScore 순서로 int 네 개씩 저장하고 읽는다.
/// </summary>
public class Score
{
    public int frame;           // 프레임 (0부터)
    public int round;           // 프레임 안의 투구 순서 (0, 1, 마지막 프레임은 2까지)
    public int pinCount;        // 이 투구로 쓰러진 핀 수
    public int bonusScore;      // 이 투구로 쓰러진 보너스 핀 점수
}
