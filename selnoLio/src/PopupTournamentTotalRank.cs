/*
 * Shows the overall ranking of one individual tournament. Show stores the match id, clears
 * RankGrid and adds one ListRankCell for each entry found under that id in
 * OnlineGame.IndivTournamentTotalRankList. It may add one extra row for the player, then slides
 * the panel in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupTournamentTotalRank : MonoBehaviour {
    public RectTransform RankGrid;
    public GameObject ListRankCell;
    private int matchId;
    public Button BtnBack;

    public void Show(int id) {
        Debug.Log("Total Rank Show");
        matchId = id;
        show();
    }
    private void show() {
        ClearRankList();
        // The dictionary is passed by ref, but showRankList only reads from it.
        showRankList(ref GameManager.Instance.OnlineGame.IndivTournamentTotalRankList);
        gameObject.SetActive(true);
        transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
        transform.GetChild(0).DOMoveY(Screen.height * 0.5f, 0.5f)
            .SetEase(Ease.OutBack);
    }
    private void showRankList(ref Dictionary<int, MatchRankListData> dict) {
        Debug.Log("showRankList MatchRankListData");
        MatchRankListData data;
        // With no entry for the id, the grid stays empty.
        if (dict.TryGetValue(matchId, out data)) {
            for (int i = 0; i < data.RankList.Count; i++) {
                GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.SetParent(RankGrid.transform, false);
                go.GetComponent<ListRankCell>().Show(data.RankList[i], MatchConfigData.MatchType.IndivTournament);
            }
            // The player's own row is added last only when they took part but are absent from the
            // list. For example, a ten-row list with the player ranked 25th gains an eleventh row.
            if (data.UserInMatch && !data.RankListContainsUser) {
                GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.SetParent(RankGrid.transform, false);
                go.GetComponent<ListRankCell>().Show(data.UserRank, MatchConfigData.MatchType.IndivTournament);
            }
        }
    }
    public void ClearRankList() {
        // Destroy is deferred to the end of the frame.
        foreach (Transform child in RankGrid) {
            Destroy(child.gameObject);
        }
    }

    public void Close() {
        gameObject.SetActive(false);
    }
}
