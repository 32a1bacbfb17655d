/*
 * Debug component. Each frame it box-casts a unit cube forward from its position and logs every
 * hit point. When selected, it draws the cube red if BoxCastAll found hits and green otherwise.
 */
using UnityEngine;
public class Test : MonoBehaviour
{
    private Color _color;

    void Start()
    {
        
    }

    void Update()
    {
        bool check = Physics.BoxCast(transform.position, Vector3.one / 2, Vector3.forward, transform.rotation,0.05f);

        RaycastHit[] hits = Physics.BoxCastAll(transform.position, Vector3.one / 2, Vector3.forward, transform.rotation, 0);
        if(hits.Length != 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                Debug.Log(hits[i].point);
            }
            _color = Color.red;
        }
        else
        {
            _color = Color.green;
        }
    }
    private void OnDrawGizmosSelected()
    {

        Gizmos.color = _color;
        Gizmos.DrawCube(transform.position, Vector3.one);
    }
}
