/*
 * On start, passes removeTime (0.5 s by default) once to TxMeshRotationRemove.SetRotationRemove.
 */
using UnityEngine;

public class TxSetRotationRemove : MonoBehaviour
{
    [SerializeField]
    private float removeTime = 0.5f;

    void Start()
    {
        TxMeshRotationRemove.Instance.SetRotationRemove(removeTime);
    }
}
