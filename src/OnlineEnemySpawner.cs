/*
 * Server-side helper that instantiates three generator prefabs at the origin and spawns them on
 * all clients, then removes them later with network-wide destroys. The three fields hold the
 * instances between creation and destruction.
 */
using UnityEngine;
using UnityEngine.Networking;

public class OnlineEnemySpawner : NetworkBehaviour
{
    public GameObject bulletGenPrefab;
    public GameObject laserGenPrefab;
    public GameObject eventGenPrefab;

    GameObject bulletGen;
    GameObject laserGen;
    GameObject eventGen;

    #region generate functions

    /**
	 * Server: 서버에 적 생성 GameObject 생성
	 */
    [ServerAttribute]
    public void CreateEnemyGenGO()
    {
        bulletGen = (GameObject)Instantiate(bulletGenPrefab, Vector3.zero, Quaternion.identity);
        NetworkServer.Spawn(bulletGen);
        laserGen = (GameObject)Instantiate(laserGenPrefab, Vector3.zero, Quaternion.identity);
        NetworkServer.Spawn(laserGen);
        eventGen = (GameObject)Instantiate(eventGenPrefab, Vector3.zero, Quaternion.identity);
        NetworkServer.Spawn(eventGen);
    }

    /**
	 * [Server/Local] 서버에 적 생성 Game Object 제거 
	 */
    public void DestroyEnemyGenGO()
    {
        // A UnityException from any of the three destroys is logged instead of thrown, and the
        // destroys after it in the block are skipped.
        try
        {
            NetworkServer.Destroy(bulletGen);
            NetworkServer.Destroy(laserGen);
            NetworkServer.Destroy(eventGen);
        }
        catch (UnityException e)
        {
            Debug.LogError(e.ToString());
        }
    }
    #endregion
}
