// Stand-in for the UGUI MiniMap plug-in: the minimap follows its target from above once set up.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public Transform m_Target;
    public float height = 50f;
    bool _following;

    /// <summary>Starts following m_Target.</summary>
    public void SetMinimap()
    {
        _following = m_Target != null;
    }

    void LateUpdate()
    {
        if (!_following || m_Target == null) return;
        Vector3 p = m_Target.position;
        transform.position = new Vector3(p.x, p.y + height, p.z);
    }
}
