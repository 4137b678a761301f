/*
 * Fills one leaderboard row from a RankListItemData and keeps that data, so the rank list can read
 * the row's index back through GetData.
 */
using UnityEngine;

using UnityEngine.UI;

public class BalloonActivityRankUIItem : MonoBehaviour
{

    public GameObject rankingFirst;
    public GameObject rankingSecond;
    public GameObject rankingThird;
    public Text rankingNumber;

    public Image headIcon;
    public Text userName;

    public Text collectNum;

    public GameObject boxGold;
    public GameObject boxSilver;
    public GameObject boxBronze;
    public GameObject boxWooden;

    BalloonActivityUserModel.RankListItemData _data;

    public void SetData(BalloonActivityUserModel.RankListItemData data)
    {
        _data = data;

        // Ranks 1 to 3 get medal and box objects. Higher ranks show the number, with the wooden
        // box only up to rank 15, so rank 16 shows its number and no box.
        rankingFirst.SetActive(data.rank == 1);
        rankingSecond.SetActive(data.rank == 2);
        rankingThird.SetActive(data.rank == 3);
        rankingNumber.gameObject.SetActive(data.rank > 3);
        rankingNumber.text = data.rank.ToString();

        collectNum.text = data.bombCount.ToString();

        boxGold.SetActive(data.rank == 1);
        boxSilver.SetActive(data.rank == 2);
        boxBronze.SetActive(data.rank == 3);
        boxWooden.SetActive(data.rank > 3 && data.rank <= 15);

        data.SetHeadIconAndName(headIcon, userName);
    }

    public BalloonActivityUserModel.RankListItemData GetData()
    {
        return _data;
    }
}
