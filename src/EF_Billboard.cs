/*
 * Re-orients the object toward the main camera every frame by the chosen Axis mode, adding a
 * random extra Euler rotation drawn on each enable. The loop ends when the renderer is disabled,
 * and when an Animation component is present and has stopped playing it deactivates the parent
 * object instead.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("ScriptTalviNo/Effect/Billboard")]
public class EF_Billboard : MonoBehaviour
{
    public enum Billboard_type
    {
        none,
        ALL,
        X,
        Y,
        Z,
        LocalY,
        Bar
    }

    private Vector3 rotate;
    public Billboard_type Axis;
    public bool Mirror;

    public Vector2 RandomRotX;
    public Vector2 RandomRotY;
    public Vector2 RandomRotZ;

    private bool bBarstate;
    private bool bMirrorstate;
    private Vector3 YRot;
    private Animation ani;

    private void Awake()
    {
        ani = gameObject.GetComponent<Animation>();
    }

    private void Play()
    {
        rotate.x = Random.Range(RandomRotX.x, RandomRotX.y);
        rotate.y = Random.Range(RandomRotY.x, RandomRotY.y);
        rotate.z = Random.Range(RandomRotZ.x, RandomRotZ.y);
        if (Mirror && !bMirrorstate)
        {
            // Mirroring negates every scale axis, once per component lifetime like Bar below.
            bMirrorstate = true;
            transform.localScale = transform.localScale * -1f;
        }

        StartCoroutine(UpdateBillboard());
    }

    private void OnEnable()
    {
        Play();
    }

    public IEnumerator UpdateBillboard()
    {
        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            if (ani != null)
            {
                if (!ani.isPlaying)
                {
                    // This needs a parent; the finished animation turns off the whole parent
                    // hierarchy.
                    gameObject.transform.parent.gameObject.SetActive(false);
                    yield break;
                }
            }

            var Tran_Cam = Camera.main.transform;
            switch (Axis)
            {
                case Billboard_type.ALL:
                    transform.LookAt(Tran_Cam);
                    transform.Rotate(rotate);
                    break;
                // X, Y and Z drop that world component of the direction to the camera before
                // facing it, so Y keeps the object upright and turns it only about world Y.
                case Billboard_type.X:
                {
                    var direction = Tran_Cam.position - transform.position;
                    direction.x = 0;
                    transform.forward = direction;
                    transform.Rotate(rotate);
                }
                    break;
                case Billboard_type.Y:
                {
                    var direction = Tran_Cam.position - transform.position;
                    direction.y = 0;
                    transform.forward = direction;
                    transform.Rotate(rotate);
                }
                    break;
                case Billboard_type.Z:
                {
                    var direction = Tran_Cam.position - transform.position;
                    direction.z = 0;
                    transform.forward = direction;
                    transform.Rotate(rotate);
                }
                    break;
                case Billboard_type.LocalY:
                {
                    // The camera direction is taken in local space and the angle between local +x
                    // and its XZ part is found; Vector2.Angle gives 0 to 180, so it is negated
                    // when the local z part is positive. A camera straight along local +x gives 0,
                    // so the turn is 90 plus rotate.y about local Y.
                    var direction = Tran_Cam.position - transform.position;
                    direction = transform.InverseTransformDirection(direction);
                    direction.Normalize();
                    var directionXZ = new Vector2(direction.x, direction.z);
                    var angle = Vector2.Angle(Vector2.right, directionXZ);
                    if (directionXZ.y > 0)
                    {
                        angle *= -1;
                    }

                    YRot = new Vector3(0.0f, angle + 90 + rotate.y, 0.0f);
                    transform.Rotate(YRot);
                }
                    break;
                case Billboard_type.Bar:
                {
                    // The scale flip happens once per component lifetime; after it the object
                    // copies the camera's Euler angles plus the random offset every frame.
                    if (!bBarstate)
                    {
                        bBarstate = true;
                        transform.localScale = transform.localScale * -1f;
                    }

                    transform.eulerAngles = rotate + Tran_Cam.rotation.eulerAngles;
                }
                    break;
            }

            yield return new WaitForSeconds(0);
        }
    }
}
