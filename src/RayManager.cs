/*
 * Turns the first touch of a frame into game actions. It raycasts from the game camera and, unless
 * the touch is over UI, it inspects figures, picks up dropped items, or places and moves the build
 * box on the terrain. It also offers static raycast and UI-hit helpers and drops backpack cards
 * back into the world using WorldItemManager's pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RayManager : MonoBehaviour
{
    private static RayManager _instance;

    /// <summary>
    /// Both cameras are assigned in the Inspector; the static helpers read them through _instance.
    /// </summary>
    public Camera gameCamera;
    public Camera uiCamera;

    private Vector3 _boxPos;
    private Color _boxColor;

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Only the touch path runs each frame.
        UnityAndroid();
    }

    /// <summary>
    /// Mouse version of the same tap handling. With no touch, IsPointerOverUIObject returns false,
    /// so here clicks are never filtered as being over UI.
    /// </summary>
    private void UnityEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (GameCameraRay(out RaycastHit hit))
            {
                if (!IsPointerOverUIObject())
                {
                    // The three tests below are independent ifs. For example, tapping a figure
                    // also reaches the Terrain else branch, which hides the build box.
                    if (hit.collider.CompareTag("Figure"))
                    {
                        Figure figure = hit.collider.GetComponent<Figure>();

                        UIFigureInfo.Show(figure);
                        DrawHalfCycle.Show(figure.transform.localPosition, figure.attackDistance);

                        UIManager.Disable("Build");
                    }
                    else
                    {
                        UIManager.Disable("FigureInfo");
                        UIManager.Disable("FigureInfoPlane");
                        UIManager.Disable("EquiInfoPlane");
                    }

                    // Picking an item up deactivates it, moves its item into the backpack and
                    // returns the object to the shared pool.
                    if (hit.collider.CompareTag("WorldItem"))
                    {
                        GameObject go = hit.collider.gameObject;
                        go.SetActive(false);

                        UIBackpack.Push(go.GetComponent<WorldItem>().item);
                        WorldItemManager.worldItemPool.Push(go);
                    }

                    // Terrain is matched by object name, not by tag.
                    if (hit.collider.name.Equals("Terrain"))
                    {
                        BuildPoint.Build(hit.point);
                        BuildPoint.Move(hit.point);
                    }
                    else
                    {
                        UIManager.Disable("Build");
                        BuildPoint.HiddenCurBox();
                    }
                }
            }
        }
    }

    private void UnityAndroid()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);

        // Acts only in the frame a touch begins, so holding or dragging does nothing more.
        if (touch.phase == TouchPhase.Began)
        {
            if (GameCameraRay(out RaycastHit hit))
            {
                if (!IsPointerOverUIObject())
                {
                    if (hit.collider.CompareTag("Figure"))
                    {
                        Figure figure = hit.collider.GetComponent<Figure>();

                        UIFigureInfo.Show(figure);
                        DrawHalfCycle.Show(figure.transform.localPosition, figure.attackDistance);

                        UIManager.Disable("Build");
                    }
                    else
                    {
                        UIManager.Disable("FigureInfo");
                        UIManager.Disable("FigureInfoPlane");
                        UIManager.Disable("EquiInfoPlane");
                    }

                    if (hit.collider.CompareTag("WorldItem"))
                    {
                        GameObject go = hit.collider.gameObject;
                        go.SetActive(false);

                        UIBackpack.Push(go.GetComponent<WorldItem>().item);
                        WorldItemManager.worldItemPool.Push(go);
                    }

                    if (hit.collider.name.Equals("Terrain"))
                    {
                        BuildPoint.Build(hit.point);
                        BuildPoint.Move(hit.point);
                    }
                    else
                    {
                        UIManager.Disable("Build");
                        BuildPoint.HiddenCurBox();
                    }
                }
            }
        }
    }

    // 游戏摄像机投射射线
    public static bool GameCameraRay(out RaycastHit hit)
    {
        // Aims with Input.mousePosition, so the touch path relies on it following the touch.
        Ray ray = _instance.gameCamera.ScreenPointToRay(Input.mousePosition);
        bool flag = Physics.Raycast(ray, out hit);

        return flag;
    }

    // UI摄像机投射射线
    public static bool UICameraRay(out RaycastHit hit)
    {
        Ray ray = _instance.uiCamera.ScreenPointToRay(Input.mousePosition);
        bool flag = Physics.Raycast(ray, out hit);

        return flag;
    }

    // 获得鼠标点击的UI对象
    public static GameObject GetOnClickUIObj()
    {
        if (IsPointerOverUIObject())
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            // Returns the first result that RaycastAll reports.
            return results[0].gameObject;
        }
        return null;
    }

    // 鼠标或触点是否点击到UI
    public static bool IsPointerOverUIObject()
    {
        // Only touches count; with mouse input alone this always returns false.
        if (Input.touchCount > 0)
        {
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }

        return false;
    }

    /// <summary>
    /// 丢弃物品
    /// </summary>
    /// <param name="type"></param>
    public static void DiscardItem(BackpackItem item, Vector3 pos)
    {
        switch (item.itemType)
        {
            // Figures do nothing when dropped.
            case ItemType.Figure:

                break;
            case ItemType.Card:
                {
                    GameObject go = WorldItemManager.worldItemPool.Pop();
                    if (go == null)
                    {
                        go = Instantiate(go);
                    }
                    go.SetActive(true);
                    go.GetComponent<WorldItem>().item = item;
                    go.transform.position = pos;
                }
                break;
            default:
                break;
        }

    }

    //Visual Debug Gizmos
    private void OnDrawGizmosSelected()
    {
        // Editor gizmo drawn only while the object is selected.
        Gizmos.color = _boxColor;
        Gizmos.DrawCube(_boxPos, Vector3.one);
    }
}
