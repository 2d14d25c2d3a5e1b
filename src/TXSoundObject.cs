/*
 * Holds an editable multi-line text. TxSoundPlayer shows it at this object's transform.
 */
using UnityEngine;

public class TXSoundObject : MonoBehaviour {

    [TextArea]
    public string text;
 
}
