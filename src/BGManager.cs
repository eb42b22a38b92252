/*
 * Rebuilds the sea's waves under GameManager.Sea for the chosen graphic quality. It places the sea
 * at the cover's origin or under the camera and then keeps it following the camera along x.
 */
using UnityEngine;

/// <summary>
/// The sea under the cover and under scene slot 2, built as waves in GameManager.Sea. Its
/// detail follows gameParam.GraphicQuality (1 to 3).
/// </summary>
public class BGManager : MonoBehaviour
{
    public static BGManager get;

    public int WavesPerQuality = 8;
    public float WaveSize = 20f;
    public float SeaY = -20f;

    private void Awake()
    {
        get = this;
    }

    public void InitSea(bool isCover)
    {
        Transform sea = GameManager.get.Sea.transform;
        while (sea.childCount > 0)
        {
            Destroy(sea.GetChild(0).gameObject);
        }
        int count = WavesPerQuality * GameDataManager.gameParam.GraphicQuality;
        for (int i = 0; i < count; i++)
        {
            GameObject wave = new GameObject("Wave");
            wave.transform.SetParent(sea, false);
            // At quality 2 there are 16 waves, spaced 10 apart from -80 to 70. At quality 3 there
            // are 24 waves, about 6.7 apart from -80 to about 73, so higher quality gives more
            // waves over about the same width.
            wave.transform.localPosition = new Vector3((i - count / 2) * WaveSize / GameDataManager.gameParam.GraphicQuality, 0, 0);
        }
        sea.position = new Vector3(isCover ? 0 : GameManager.get.MCamera.transform.position.x, SeaY, 0);
        GameManager.get.Sea.SetActive(true);
    }

    public void CloseSea()
    {
        GameManager.get.Sea.SetActive(false);
    }

    public void UpdateWithCamera()
    {
        Transform sea = GameManager.get.Sea.transform;
        // Only x follows the camera. The sea stays at SeaY and keeps its own z.
        sea.position = new Vector3(GameManager.get.MCamera.transform.position.x, SeaY, sea.position.z);
    }
}
