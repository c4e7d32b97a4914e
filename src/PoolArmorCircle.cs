/*
 * Holds the circle game's background object and recycles the ball-hit effects. GetEffectBallToPool
 * takes a hidden effect from the front of the list, or instantiates one under the pool when the
 * list is empty, and moves it into place. A coroutine then hides the effect after 0.5 s and
 * appends it to the list again. GetEffectMiddel is itself a coroutine that the caller must start.
 * It shows one fixed middle effect for 1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolArmorCircle : MonoBehaviour
{
    public static PoolArmorCircle poolArmorCircle;

    public GameObject objBGGamePlay;

    public GameObject prefabEffectBall;

    public List<GameObject> listEffectBall = new List<GameObject>();

    /// <summary>
    /// Win effects at the middle, one per MODEGAME_CIRCLE value.
    /// </summary>
    public GameObject[] objEffectMiddel;

    /// <summary>
    /// Set in Awake, as LineCreator uses it in its Start. Later copies destroy themselves.
    /// </summary>
    void Awake()
    {
        if (poolArmorCircle == null)
        {
            poolArmorCircle = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetActiveBGGamePlay(bool value)
    {
        objBGGamePlay.SetActive(value);
    }

    public void GetEffectBallToPool(Vector3 position)
    {
        GameObject go;
        // Hidden effects return to the end of the list, so the one hidden longest is reused first.
        if (listEffectBall.Count > 0)
        {
            go = listEffectBall[0];
            listEffectBall.RemoveAt(0);
            go.SetActive(true);
        }
        else
        {
            go = Instantiate(prefabEffectBall);
            go.transform.SetParent(this.transform);
        }
        go.transform.position = position;

        StartCoroutine(SetPoolEffectBall(go));
    }

    IEnumerator SetPoolEffectBall(GameObject obj)
    {
        yield return new WaitForSeconds(0.5f);
        obj.SetActive(false);
        listEffectBall.Add(obj);
    }

    /// <summary>
    /// The index must fall within objEffectMiddel, which Scenes builds with four entries. A second
    /// call within 1 s moves the same effect, and the earlier run hides it early.
    /// </summary>
    public IEnumerator GetEffectMiddel(int index, Vector3 position)
    {
        GameObject effect = objEffectMiddel[index];
        effect.transform.position = position;
        effect.SetActive(true);
        yield return new WaitForSeconds(1f);
        effect.SetActive(false);
    }
}
