/*
 * Button handler that destroys the assigned object when clicked.
 */
using UnityEngine;

public class OnClickDestroy : MonoBehaviour {

    [SerializeField]
    GameObject objectToDestroy;

    public void Onclick()
    {
        Destroy(objectToDestroy);
    }
}
