using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results screen that GameManager.ShowOver pushes when a run ends. It credits the run and
/// offers a new run, the cover or the character select.
/// </summary>
public class OverPanel : BasePanel
{
    public Text DisText;
    public Text SugerText;

    public override void onEnter()
    {
        GameDataManager.gameParam.curSuger += GameDataManager.gameParam.addSuger;
        if (GameDataManager.gameParam.maxDis < GameDataManager.gameParam.curDis)
        {
            GameDataManager.gameParam.maxDis = GameDataManager.gameParam.curDis;
        }
        // maxSuger keeps the highest balance ever held.
        if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger)
        {
            GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
        }
        // This also saves the state.
        GameManager.get.CheckRolerUnlock();

        DisText.text = GameDataManager.gameParam.curDis.ToString();
        SugerText.text = "+" + GameDataManager.gameParam.addSuger;
        gameObject.SetActive(true);
    }

    public override void onExit()
    {
        gameObject.SetActive(false);
    }

    public void Click_Restart()
    {
        UIManager.Instance.popPanel();
        GameManager.get.Restart();
    }

    public void Click_Cover()
    {
        UIManager.Instance.popPanel();
        GameManager.get.ShowCover();
    }

    public void Click_Select()
    {
        UIManager.Instance.popPanel();
        GameManager.get.ShowSelect(false);
    }
}
