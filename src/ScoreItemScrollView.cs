/*
 * Displays one score row, or, through the array overload, a special block for the first three
 * scores. The single-row Setup writes name, position and score and, for team scores, picks a
 * background sprite by rank. The array Setup needs exactly three entries and otherwise falls back
 * to a normal row built from the first entry.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

public class ScoreItemScrollView : MonoBehaviour
{
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Position;
    [SerializeField]
    private Text Score;

    // Runtime
    ScoreData mData;

    // Special : used only in special TopScore
    [Header("For Special first 3 in the score")]
    [SerializeField]
    private bool isFirst = false;
    [SerializeField]
    private Text[] Names; // 0 : first, 1 : second , 2 : third
    [SerializeField]
    private Text[] Positions; // 0 : first, 1 : second , 2 : third
    [SerializeField]
    private Text[] Scores; // 0 : first, 1 : second , 2 : third
                           // Runtime
    ScoreData[] mDatas;

    // Special name :
    [Header("For Team scores")]
    [SerializeField]
    private Image Background;
    [SerializeField]
    private Sprite[] spriteScores;

    public void Setup(ScoreData data, bool isScoreTeam = false, int position = -1)
    {
        Name.text = data.Name;
        Position.text = data.Position.ToString();
        Score.text = data.Score.ToString();

        if (isScoreTeam && spriteScores.Length > 0)
        {
            // Example: position 5 becomes 2, so every rank after third shares the third sprite;
            // the default -1 leaves the background unchanged.
            if (position > 2)
                position = 2;
            if (position >= 0 && position <= 2)
                Background.sprite = spriteScores[position];
        }

        mData = data;

        ColoredUI.GetInstance().UpdateExternalElement(gameObject);
    }

    public void Setup(ScoreData[] datas)
    {
        // Any other count logs an error; an empty array leaves the row untouched.
        if (datas.Length != 3)
        {
            Debug.LogError("Invalid Setup Special -> Normal score apply");
            if (datas.Length > 0)
                Setup(datas[0]);
            return;
        }
        mDatas = datas;
        // Entries map by index onto Names, Positions and Scores, so each of those needs three
        // elements.
        for (int i = 0; i < datas.Length; ++i)
        {
            Names[i].text = datas[i].Name;
            Positions[i].text = datas[i].Position.ToString();
            Scores[i].text = datas[i].Score.ToString();
        }

        ColoredUI.GetInstance().UpdateExternalElement(gameObject);
    }
}
