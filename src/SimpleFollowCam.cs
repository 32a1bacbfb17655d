/*
 * Eases the object toward m_Target each physics step by m_FollowSpeed times the step time of the
 * remaining gap, e.g. 6 × 0.02 = 12% per step.
 */
using UnityEngine;


public class SimpleFollowCam : MonoBehaviour
{
    [SerializeField]
    private Transform m_Target;

    [SerializeField]
    private float m_FollowSpeed = 6f;

    void FixedUpdate()
    {   
        if (null == m_Target)
        {
            return;
        }

        float _alpha = m_FollowSpeed * Time.deltaTime;
        Vector3 _destPos = transform.position;
        _destPos = Vector3.Lerp(_destPos, m_Target.position, _alpha);
        transform.position = _destPos;
    }
}
