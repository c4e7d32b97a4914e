using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShellObject : MonoBehaviour
{
    public bool isRotate = true;
    public List<GameObject> listShell = new List<GameObject>();

    public void SetListShell(List<GameObject> list)
    {
        listShell = list;
    }

    /// <summary>
    /// Turns the shell by speed degrees each frame, the way LineCreator.Rotate turns the go-round
    /// ball.
    /// </summary>
    public IEnumerator Rotate(float speed)
    {
        while (isRotate)
        {
            if (LineCreator.flagRotate)
                transform.eulerAngles += Vector3.forward * speed;
            else
                transform.eulerAngles -= Vector3.forward * speed;
            yield return null;
        }
    }

    /// <summary>
    /// True once none of the armour segments (layer 13) is left.
    /// </summary>
    public bool CheckTermination()
    {
        for (int i = 0; i < listShell.Count; i++)
        {
            if (listShell[i] != null && listShell[i].layer == 13)
                return false;
        }
        return true;
    }

    public void DestroyGameObject()
    {
        Destroy(gameObject);
    }
}
