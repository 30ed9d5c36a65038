/*
 * Destroys its own GameObject destroyTime seconds after Start, three by default.
 */
using UnityEngine;

public class DestroyTime : MonoBehaviour
{
    [SerializeField] private float destroyTime = 3f;

    private void Start()
    {
        Destroy(gameObject,destroyTime);
    }
}
