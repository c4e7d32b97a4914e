using System.Collections;
using UnityEngine;

/// <summary>
/// A trap on a cell's edge. Once play has started it fires a bullet every f seconds, the first
/// after ds, across distant cells at speed cells per second.
/// </summary>
public class TrapData : MonoBehaviour
{
    public enum DirectionTrap
    {
        left,
        down,
        right,
        up
    }

    public float speed;
    public float f;
    public float ds;
    public DirectionTrap type;
    public int distant;

    void Start()
    {
        StartCoroutine(Fire());
    }

    IEnumerator Fire()
    {
        while (Units.state != Units.StateGame.GAME_PLAY)
        {
            yield return null;
        }
        yield return new WaitForSeconds(ds);
        while (true)
        {
            while (Units.state != Units.StateGame.GAME_PLAY)
            {
                yield return null;
            }
            StartCoroutine(MoveBullet());
            yield return new WaitForSeconds(f);
        }
    }

    IEnumerator MoveBullet()
    {
        Transform container = transform.parent.parent;
        Vector3[] dirs = { new Vector3(-1, 0, 0), new Vector3(0, -1, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) };
        // The trap sits 0.35 in from its cell's back edge, so the wall that ends its line is
        // distant - 0.15 cells ahead.
        Vector3 start = container.InverseTransformPoint(transform.position);
        Vector3 end = start + dirs[(int)type] * (distant - 0.15f);

        GameObject bullet = PoolingManager.poolingManager.GetBulletTrap();
        bullet.transform.SetParent(container);
        bullet.transform.localScale = Vector3.one;
        bullet.transform.localPosition = start;

        float duration = (distant - 0.15f) / speed;
        float time = 0;
        while (time < duration && bullet != null)
        {
            time += Time.deltaTime;
            bullet.transform.localPosition = Vector3.Lerp(start, end, time / duration);
            yield return null;
        }
        if (bullet != null)
        {
            PoolingManager.poolingManager.GetEffectBullet(bullet.transform.position);
            PoolingManager.poolingManager.SetPoolBulletTrap(bullet);
        }
    }
}
