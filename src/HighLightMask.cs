/*
 * Draws a colored overlay over its own rect and, once given a target RectTransform, can leave a
 * rectangular hole over that target and let raycasts through it. SetRectTransform converts the
 * target's world position into the overlay's local space and caches the center and size.
 * OnPopulateMesh and IsRaycastLocationValid both read those cached values, and SetAllDirty makes
 * Unity rebuild the mesh from them. Update compares the target's world position with the cached
 * one each frame and recomputes when the target has moved. ClearRectTransform drops the target, so
 * the overlay is drawn solid and reports every raycast location as valid.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighLightMask : Graphic, ICanvasRaycastFilter
{
    RectTransform m_TargetRectTransform;
    bool m_NeedHighlight;
    bool m_NeedRaycast;
    /// <summary>
    /// World position of the target at the last SetRectTransform call; Update compares against it
    /// to detect movement.
    /// </summary>
    Vector3 m_TargetPosition = Vector3.zero;
    /// <summary>
    /// Target's center in this overlay's local space, already corrected for the target's pivot.
    /// </summary>
    Vector2 m_TargetCenter = Vector2.zero;
    /// <summary>
    /// The target's rect.size, used both for the pivot correction and for the hole's width and
    /// height.
    /// </summary>
    Vector2 m_TargetSize = Vector2.zero;

    public void ClearRectTransform()
    {
        ClearRectTransform(Color.clear);
    }
    /// <summary>
    /// Resets all target state and sets the overlay color; the parameterless overload passes
    /// Color.clear, which makes the overlay fully transparent.
    /// </summary>
    public void ClearRectTransform(Color maskColor)
    {
        this.m_TargetRectTransform = null;
        this.m_NeedHighlight = false;
        this.m_NeedRaycast = false;
        this.m_TargetPosition = Vector3.zero;
        this.m_TargetCenter = Vector2.zero;
        this.m_TargetSize = Vector2.zero;
        this.color = maskColor;
        SetAllDirty();
    }
    /// <summary>
    /// target must be non-null, since its position is read right away; the stored flags are reused
    /// by Update when it recomputes after the target moves.
    /// </summary>
    public void SetRectTransform(RectTransform target, bool needHighlight, bool needRaycast)
    {
        this.m_TargetRectTransform = target;
        this.m_NeedHighlight = needHighlight;
        this.m_NeedRaycast = needRaycast;
        this.m_TargetPosition = m_TargetRectTransform.position;
        // World to screen through the UI camera, then screen to this rect's local space, giving
        // the target's pivot point relative to the overlay's pivot.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, RectTransformUtility.WorldToScreenPoint(CameraManager.Instance.UICamera, m_TargetPosition), CameraManager.Instance.UICamera, out m_TargetCenter);
        this.m_TargetSize = m_TargetRectTransform.rect.size;
        // Shifts from the target's pivot to its center: with size 100x40 and pivot (0,1), x gains
        // 100*0.5=50 and y gains 40*(-0.5)=-20.
        m_TargetCenter.x += m_TargetSize.x * (0.5f - m_TargetRectTransform.pivot.x);
        m_TargetCenter.y += m_TargetSize.y * (0.5f - m_TargetRectTransform.pivot.y);
        SetAllDirty();
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // With no target, or with raycast pass-through off, every point counts as a hit on the
        // overlay.
        if (null == m_TargetRectTransform || !m_NeedRaycast)
            return true;
        // Points inside the target report false, so the overlay is skipped there and the raycast
        // can reach whatever lies beneath it.
        return !RectTransformUtility.RectangleContainsScreenPoint(m_TargetRectTransform, sp, eventCamera);
    }
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        // Overlay bounds as (left, bottom, right, top) relative to its pivot; a 200x100 rect with
        // pivot (0.5,0.5) gives (-100,-50,100,50).
        Vector4 fullRect = new Vector4(
            -rectTransform.pivot.x * rectTransform.rect.width,
            -rectTransform.pivot.y * rectTransform.rect.height,
            (1 - rectTransform.pivot.x) * rectTransform.rect.width,
            (1 - rectTransform.pivot.y) * rectTransform.rect.height);
        // No hole to cut: a single quad of two triangles covers the whole rect.
        if (null == m_TargetRectTransform || !m_NeedHighlight)
        {
            UIVertex vertex = UIVertex.simpleVert;
            vertex.position = new Vector2(fullRect.x, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.x, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.z, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.z, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
        else
        {
            // Hole as (left, bottom, right, top) around the stored center, in the same space as
            // fullRect.
            Vector4 clearRect = new Vector4(m_TargetCenter.x - m_TargetSize.x / 2,
                m_TargetCenter.y - m_TargetSize.y / 2,
                m_TargetCenter.x + m_TargetSize.x * 0.5f,
                m_TargetCenter.y + m_TargetSize.y * 0.5f);
            
            // Four quads surround the hole: a full-height strip to its left, a strip above it, a
            // full-height strip to its right and a strip below it, using vertex indices 0-3, 4-7,
            // 8-11 and 12-15 in that order.
            UIVertex vertex = UIVertex.simpleVert;
            vertex.position = new Vector2(fullRect.x, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.x, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.x, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.x, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);

            vertex.position = new Vector2(clearRect.x, clearRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.x, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.z, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.z, clearRect.w);
            vertex.color = color;
            vh.AddVert(vertex);

            vertex.position = new Vector2(clearRect.z, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.z, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.z, fullRect.w);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(fullRect.z, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);

            vertex.position = new Vector2(clearRect.x, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.x, clearRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.z, clearRect.y);
            vertex.color = color;
            vh.AddVert(vertex);
            vertex.position = new Vector2(clearRect.z, fullRect.y);
            vertex.color = color;
            vh.AddVert(vertex);

            // Each pair of triangles splits one quad along the diagonal from its first to its
            // third vertex; the hole gets no triangles, so nothing is drawn there.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            vh.AddTriangle(4, 5, 6);
            vh.AddTriangle(6, 7, 4);
            vh.AddTriangle(8, 9, 10);
            vh.AddTriangle(10, 11, 8);
            vh.AddTriangle(12, 13, 14);
            vh.AddTriangle(14, 15, 12);
        }
    }
    private void Update()
    {
        if (null != m_TargetRectTransform)
        {
            if (m_NeedHighlight || m_NeedRaycast)
            {
                // Only a change of world position triggers a recompute; changing the target's size
                // or pivot alone does not redraw the hole.
                if (Vector3.SqrMagnitude(m_TargetRectTransform.position - m_TargetPosition) != 0)
                {
                    SetRectTransform(m_TargetRectTransform, m_NeedHighlight, m_NeedRaycast);
                }
            }
        }
    }
}
