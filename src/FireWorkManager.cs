/*
 * Spawns a run of firework prefabs at random points and plays a sound for each, then raises
 * LightComplete 1.5 s after the last one. LightFirework starts the coroutine. count tracks shots
 * within a run and is reset afterwards, and preId keeps the same point from being picked twice in
 * a row.
 */
using System.Collections;
using UnityEngine;

public class FireWorkManager : MonoBehaviour
{
    public static FireWorkManager Instance;

    [SerializeField] private GameObject fwPrefab;

    [SerializeField] private AudioClip fwAudio;

    [SerializeField] private Transform[] fwPoints;

    [SerializeField] private int maxCount = 5;

    [SerializeField] private float interval = 0.2f;

    public delegate void LightFW();

    public event LightFW LightComplete;
    
    private int count;

    private int preId = -1;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        count = 0;
    }

    public void LightFirework() => StartCoroutine(Execute());

    private void FW()
    {
        int id = Random.Range(0, fwPoints.Length);
        if (id == preId)
        {
            // A repeated point moves to the next one, or to the previous one when it is the last;
            // with three points, a repeated 2 becomes 1.
            id = id + 1 < fwPoints.Length ? id + 1 : id - 1;
        }
        preId = id;
        AudioManager.Instance.PlayEffect(fwAudio,true,0.7f);
        GameObject.Instantiate(fwPrefab, fwPoints[id].position, Quaternion.identity);
    }

    private IEnumerator Execute()
    {
        while (count < maxCount)
        {
            FW();
            yield return new WaitForSeconds(interval);
            count++;
        }

        count = 0;
        yield return new WaitForSeconds(1.5f);
        if(LightComplete != null)
            LightComplete();
    }
}
