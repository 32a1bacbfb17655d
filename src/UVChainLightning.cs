/*
 * Short-lived chain-lightning line. SetPos draws a LineRenderer from start through each enemy's
 * local position. Update animates it, and the object destroys itself 0.5 s after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UVChainLightning : MonoBehaviour
{
    private LineRenderer _lineRenderer;
    private float _offset = 0.25f;

    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        StartCoroutine(WaitDestroy());
    }

    private void Update()
    {
        // The offset cycles 0.5, 0.75, 1, 0.25 and repeats, one step per frame.
        _offset += 0.25f;
        if(_offset > 1)
        {
            _offset = 0.25f;
        }

        // Reading .material gives this renderer its own material instance, so other lines are not
        // affected.
        _lineRenderer.material.mainTextureOffset = new Vector2(1, _offset);
    }

    public void SetPos(Vector3 start, Enemy[] enemys)
    {
        _lineRenderer.positionCount = enemys.Length + 1;

        _lineRenderer.SetPosition(0, start);
        for (int i = 0; i < enemys.Length; i++)
        {
            _lineRenderer.SetPosition(i + 1, enemys[i].transform.localPosition);
        }
    }

    IEnumerator WaitDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
