/*
 * Each time it is enabled, splits the saved elder fragment count into whole shards of three plus
 * leftover pieces, writes both to text, and lights one indicator per piece. For example, 7
 * fragments give 2 shards and 1 piece, which turns on the shard icon and piece 1.
 */
using UnityEngine;
using TMPro;

public class ElderShardsManager : MonoBehaviour
{
    public TextMeshProUGUI _elderShardsText;
    public TextMeshProUGUI _elderShardPiecesText;

    public GameObject _elderShardOn;
    public GameObject _elderShardPiece1On;
    public GameObject _elderShardPiece2On;
    public GameObject _elderShardPiece3On;

    void OnEnable()
    {
        int numberElderShard = Mathf.FloorToInt((SaveManager.GetInstance().currentSaveGame.elderFragments) / 3.0f);
        int numberElderShardPieces = SaveManager.GetInstance().currentSaveGame.elderFragments - (numberElderShard * 3);

        _elderShardsText.text = numberElderShard.ToString() + " " + GameUtil.LocalizeText("Menu.Pause.ElderShard");
        _elderShardPiecesText.text = numberElderShardPieces.ToString() + "/3";

        _elderShardOn.SetActive(numberElderShard > 0);
        _elderShardPiece1On.SetActive(numberElderShardPieces > 0);
        _elderShardPiece2On.SetActive(numberElderShardPieces > 1);
        _elderShardPiece3On.SetActive(numberElderShardPieces > 2);
    }
}
