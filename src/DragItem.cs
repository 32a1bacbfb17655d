/*
 * Drives the floating icon shown while a backpack item is dragged with a finger. StartDrag records
 * the item, its source container name (Backpack or FigureBackpack) and its slot index, and locks
 * the game camera; the icon then follows the pointer through the UI camera. While the touch lasts,
 * the UI element under it is sampled every frame. When the touch ends, PutDownItem acts on the
 * last sample according to the target's name, the camera is unlocked and the icon hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragItem : MonoBehaviour {
    /// <summary>
    /// UI相机
    /// </summary>
    public Camera uiCamera;

    /// <summary>
    /// 游戏摄像机
    /// </summary>
    public Camera gameCamera;

    /// <summary>
    /// 卡牌世界图标预制体
    /// </summary>
    public GameObject cardWorldObj;

    /// <summary>
    /// 装备世界图标预制体
    /// </summary>
    public GameObject equipWorldObj;

    /// <summary>
    /// 拖动到物体在列表中的索引
    /// </summary>
    private int _itemIndex;

    private BackpackItem _item;

    /// <summary>
    /// 再哪个容器的名字
    /// </summary>
    private string _itemPos;

    /// <summary>
    /// 手指的trouch
    /// </summary>
    private Touch _touch;

    private GameObject _curUI;

    /// <summary>
    /// Snapping to the pointer on enable keeps the icon from appearing for one frame at its
    /// previous location.
    /// </summary>
    private void OnEnable() {
        Vector3 targetPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(targetPos.x, targetPos.y, transform.position.z);
    }

    // Update is called once per frame
    void Update() {
        Vector3 targetPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(targetPos.x, targetPos.y, transform.position.z);

        // With no touch the method stops after repositioning, so a mouse alone never ends the
        // drag.
        if (Input.touchCount == 0) {
            return;
        }

        if (Input.GetTouch(0).phase == TouchPhase.Ended) {
            switch (_item.itemType) {
                case ItemType.Equipment: {
                        PutDownItem(equipWorldObj);
                    }
                    break;
                case ItemType.Card: {
                        PutDownItem(cardWorldObj);
                    }
                    break;
            }

            GameCamera.canMove = true;
            gameObject.SetActive(false);
        } else {
            // The release frame does not refresh _curUI, so the drop target is whatever was under
            // the finger on the frame before release.
            _curUI = RayManager.GetOnClickUIObj();
        }
    }

    public void StartDrag(BackpackItem item, string itemPos, int index) {
        _item = item;
        _itemIndex = index;
        _itemPos = itemPos;

        GameCamera.canMove = false;
    }

    /// <summary>
    /// 将道具放下去
    /// </summary>
    private void PutDownItem(GameObject obj) {
        GameObject curUI = _curUI;

        //从Mesh中点击了物体
        if (_curUI == null) {
            RaycastHit cast;
            if (RayManager.GameCameraRay(out cast)) {
                //弹出物品界面
                UIHint.Show1("是否丢弃？", () => {
                    //点击确认，丢弃物品
                    if (_itemPos.Equals("FigureBackpack")) {
                        UIFigureInfo.Pop(_itemIndex);
                    } else if (_itemPos.Equals("Backpack")) {
                        UIBackpack.Pop(_itemIndex);
                    }
                });
            }
            return;
        }

        //是否可以生成物体
        Transform curTransform = curUI.transform;
        // The target slot's position among its siblings is used as its index in the backpack or
        // equipment array.
        int siblingIndex = curTransform.GetSiblingIndex();
        if (curTransform.name.Equals("BackpackItem")) {
            if (_itemPos.Equals("Backpack")) {
                //哪个界面拖动item,交换item
                BackpackItem curItem = UIBackpack.GetBackpackItems()[siblingIndex];
                //替换为空位置，需要physst
                if (curItem != null) {
                    UIBackpack.Push(_item, siblingIndex);
                    UIBackpack.Push(curItem, _itemIndex);
                }else {
                    UIBackpack.Push(_item, siblingIndex);
                    UIBackpack.Pop(_itemIndex);
                }
            }else if (_itemPos.Equals("FigureBackpack")) {
                //哪个界面拖动item,交换item
                BackpackItem curItem = UIBackpack.GetBackpackItems()[siblingIndex];
                if (curItem != null && curItem.itemType == ItemType.Equipment) {
                    // The source equipment slot is cleared and refilled with the backpack item,
                    // then the backpack slot receives the dragged one. A card there stays and
                    // nothing changes.
                    UIFigureInfo.Pop(_itemIndex);
                    UIFigureInfo.Push(curItem, _itemIndex);

                    UIBackpack.Pop(siblingIndex);
                    UIBackpack.Push(_item, siblingIndex);
                }else if (curItem == null) {
                    UIBackpack.Push(_item, siblingIndex);
                    UIFigureInfo.Pop(_itemIndex);
                }
            }
        } else if (curTransform.name.Equals("FigureBackpackItem")) {
            // Equipment slots accept only equipment; a dropped card falls through and nothing
            // changes.
            if (_item.itemType == ItemType.Equipment) {
                //装备
                if (_itemPos.Equals("FigureBackpack")) {
                    //哪个界面拖动item,交换item
                    if (siblingIndex < UIFigureInfo.GetCurFigure().items.Length) {
                        BackpackItem curItem = UIFigureInfo.GetCurFigure().items[siblingIndex];
                        //替换为空位置，需要physst
                        if (curItem != null) {
                            UIFigureInfo.Pop(siblingIndex);
                            UIFigureInfo.Push(_item, siblingIndex);
                            UIFigureInfo.Pop(_itemIndex);
                            UIFigureInfo.Push(curItem, _itemIndex);
                        } else {
                            UIFigureInfo.Push(_item, siblingIndex);
                            UIFigureInfo.Pop(_itemIndex);
                        }
                    }
                } else if (_itemPos.Equals("Backpack")) {
                    if (siblingIndex < UIFigureInfo.GetCurFigure().items.Length) {
                        BackpackItem curItem = UIFigureInfo.GetCurFigure().items[siblingIndex];
                        //替换为空位置，需要physst
                        if (curItem != null) {
                            UIBackpack.Pop(_itemIndex);
                            UIBackpack.Push(curItem, _itemIndex);
                            UIFigureInfo.Pop(siblingIndex);
                            UIFigureInfo.Push(_item, siblingIndex);
                        } else {
                            UIFigureInfo.Push(_item, siblingIndex);
                            UIBackpack.Pop(_itemIndex);
                        }
                    }
                }
            }
        } else if (curTransform.name.Equals("Store")) {
            // Selling credits the item's coin value through UIResources.CalCoin before removing it
            // from its source container.
            if (_itemPos.Equals("FigureBackpack")) {
                UIResources.CalCoin(_item.coin);
                UIFigureInfo.Pop(_itemIndex);
            }else if (_itemPos.Equals("Backpack")) {
                UIResources.CalCoin(_item.coin);
                UIBackpack.Pop(_itemIndex);
            }
        }
    }
}
