/*
 * Keeps one persistent pool of firework effects, trap bullets and bullet effects. Objects are
 * taken from the front of a list and returned to its end, deactivated and reparented here; when a
 * list is empty a new object is instantiated and joins the pool on its first return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolingManager : MonoBehaviour
{

    public static PoolingManager poolingManager;

    public GameObject prefabFireWorld;

    public List<GameObject> listEffectFireWorld = new List<GameObject>();

    public GameObject prefabBulletTrap;

    public List<GameObject> listBulletTrap = new List<GameObject>();

    public GameObject prefabEffectBullet;

    public List<GameObject> listEffectBullet = new List<GameObject>();

    /// <summary>
    /// The first instance survives scene loads and later ones destroy themselves; this runs in
    /// Start, so calls made before it find poolingManager unset.
    /// </summary>
    void Start()
    {
        if (poolingManager == null)
        {
            poolingManager = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Schedules one firework per pooled effect at a random delay of 0.1 to 1.5 s, each hidden 1.5
    /// s after it shows; the shared count hands effects out in firing order, so each is used once
    /// however the delays fall.
    /// </summary>
    public void CreateEffectFireWorld()
    {
        int count = 0;
        for (int i = 0; i < listEffectFireWorld.Count; i++)
        {
            float rand = Random.Range(0.1f, 1.5f);
            LeanTween.delayedCall(rand, () =>
            {
                GameObject effect = listEffectFireWorld[count];
                effect.SetActive(true);
                count++;

                LeanTween.delayedCall(1.5f, () =>
                {
                    effect.SetActive(false);
                });

            });
        }
    }

    public GameObject GetBulletTrap()
    {
        GameObject obj;
        if (listBulletTrap.Count > 0)
        {
            obj = listBulletTrap[0];
            listBulletTrap.RemoveAt(0);
            obj.SetActive(true);
        }
        else
        {
            // A new bullet stays unparented here until SetPoolBulletTrap takes it back.
            obj = Instantiate(prefabBulletTrap);
        }

        return obj;
    }

    public void SetPoolBulletTrap(GameObject obj)
    {
        if (obj != null)
        {
            listBulletTrap.Add(obj);
            obj.SetActive(false);
            obj.transform.SetParent(this.transform);
        }
    }

    public void GetEffectBullet(Vector3 position)
    {
        GameObject go;
        if (listEffectBullet.Count > 0)
        {
            go = listEffectBullet[0];
            listEffectBullet.RemoveAt(0);

            go.transform.position = position;
            // Effect size follows the board through mapHandle.ratio, at 1.5 times a cell's scale.
            go.transform.localScale = Vector3.one * GamePlayController.gamePlayController.mapHandle.ratio * 1.5f;
            go.SetActive(true);
        }
        else
        {
            go = Instantiate(prefabEffectBullet);
            go.transform.position = position;
            go.transform.localScale = Vector3.one * GamePlayController.gamePlayController.mapHandle.ratio * 1.5f;
        }

        // Every effect, pooled or new, returns to the pool after 0.75 s.
        StartCoroutine(SetPoolEffectBullet(go));
    }

    public IEnumerator SetPoolEffectBullet(GameObject obj)
    {
        yield return new WaitForSeconds(0.75f);

        if (obj != null)
        {
            listEffectBullet.Add(obj);
            obj.SetActive(false);
            obj.transform.SetParent(this.transform);
        }
    }
}
