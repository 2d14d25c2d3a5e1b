/*
 * On each enable, waits DTime seconds and then deactivates the game object; it is not destroyed.
 */
using UnityEngine;

public class DestroyDTime : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(updateTime());
    }

    private System.Collections.IEnumerator updateTime()
    {
        yield return new WaitForSeconds(DTime);
        gameObject.SetActive(false);
    }

    public float DTime;
}
