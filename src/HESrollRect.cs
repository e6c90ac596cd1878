/*
 * A ScrollRect that, every LateUpdate, deactivates content children none of whose four world
 * corners project inside its own rect through the UI camera, and reactivates them once one does;
 * scrolls that leave the vertical position at or below zero call scrollToBottom.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HE滚动列表
/// </summary>
public class HESrollRect : ScrollRect
{
    /// <summary>
    /// 滚动到底部时回调
    /// </summary>
    public Action<float> scrollToBottom;

    private void Start()
    {
        base.Start();
        // Registered once in Start; the handler fires on every value change while at the bottom,
        // so scrollToBottom can run many times.
        onValueChanged.AddListener(Scroll);
    }

    //LateUpdate
    protected override void LateUpdate()
    {
        base.LateUpdate();

        var childCount = content.childCount;
        for (var i = 0; i < childCount; i++)
        {
            var child = content.GetChild(i) as RectTransform;
            var outOfView = true;
            Vector3[] corners = new Vector3[4];
            child.GetWorldCorners(corners);

            foreach (var worldPoint in corners)
            {
                var screenPoint = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(worldPoint);
                if (RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, screenPoint, HESingleton<CameraManager>.Instance.UICamera))
                {
                    outOfView = false;
                    break;
                }
            }

            VoyageTools.SetGameObjectActive(child.gameObject, !outOfView);
        }
    }

    private void Scroll(Vector2 position)
    {
        if (verticalNormalizedPosition <= 0f && scrollToBottom != null)
        {
            scrollToBottom(verticalNormalizedPosition);
        }
    }
}
