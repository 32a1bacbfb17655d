/*
 * Holds the placement marker for the board and decides where a piece may be built or moved. Awake
 * stores the single instance that every static method goes through, and Start spawns the marker
 * box, so no static call may come before both have run. Build and Move probe a one-unit cell with
 * a zero-distance box cast, which reports only colliders already overlapping that cell. They then
 * tint the marker green or red and, for builds, open the build panel.
 */
using UnityEngine;

public class BuildPoint : MonoBehaviour {
    public Camera gameCamera;
    public GameObject pointTriggerBox;
    private static BuildPoint _instance;
    private Vector3 _curBuildPos;
    private bool isMove;
    private GameObject _curBox;

    private void Awake() {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        _curBox = Instantiate(pointTriggerBox, Vector3.zero, new Quaternion());
    }

    // Update is called once per frame
    void Update() {

    }

    public static Vector3 GetCurBuildPos() {
        return _instance._curBuildPos;
    }

    /// <summary>
    /// An empty cell is accepted as is and recorded as the current build position. A cell holding a
    /// Figure-tagged collider is redirected to the nearest free neighbour of that piece. Anything
    /// else stays red at the clicked spot.
    /// </summary>
    public static void Build(Vector3 buildPos) {
        Vector3 curBoxPos = buildPos;
        Color curBoxColor = Color.red;
     
        //射线检测目标预支建造位置位置上是否存在已建造的对象
         RaycastHit[] cast = Physics.BoxCastAll(buildPos, Vector3.one / 2, Vector3.forward, Quaternion.identity, 0);
        if (cast.Length != 0) {
            //检测到了对象
            if (cast[0].collider.CompareTag("Figure")) {
                //判断是不是显示提示的位置，如果是才建造
                Vector3 target = cast[0].collider.transform.localPosition;
                if (GetBuildPos(buildPos, target, out curBoxPos)) {
                    UIBiuld.Show(curBoxPos);
                    curBoxColor = Color.green;
                }else {
                    curBoxColor = Color.red;
                }
            } else {
                curBoxColor = Color.red;
            }
        }else {
                //没有任何敌机或建造棋子
                _instance._curBuildPos = buildPos;
                curBoxColor = Color.green;
            UIBiuld.Show(curBoxPos);
        }

        SetCurBoxPos(curBoxPos, curBoxColor);
    }

    public static void SetCurBoxPos(Vector3 pos, Color color) {
        _instance._curBox.SetActive(true);
        _instance._curBox.transform.localPosition = pos;
        _instance._curBox.GetComponent<MeshRenderer>().material.color = color;
    }

    /// <summary>
    /// 判断射线检测到的位置是否建造棋子
    /// </summary>
    public static bool GetBuildPos(Vector3 rayPos, Vector3 target, out Vector3 rePos) {
        // The candidates are the four orthogonal neighbours one unit from the hit piece, at height
        // 0. For target (2,0,3) and ray (2.4,0,3.1) the squared distances are 0.97, 1.37, 1.97 and
        // 0.37, so (3,0,3) wins; the call returns false if that cell is occupied.
        Vector3[] positions = new Vector3[4]{
            new Vector3(target.x, 0, target.z + 1),
            new Vector3(target.x, 0, target.z - 1),
            new Vector3(target.x - 1, 0, target.z),
            new Vector3(target.x + 1, 0, target.z)
        };

        rePos = rayPos;
        float minDis = 1000;
        int index = 0;
        for (int i = 0; i < 4; i++) {
            float dis = (positions[i] - rayPos).sqrMagnitude;
            if (dis < minDis) {
                minDis = dis;
                index = i;
                rePos = positions[i];
            }
        }

        RaycastHit[] cast = Physics.BoxCastAll(positions[index], Vector3.one / 2, Vector3.forward, Quaternion.identity, 0);
        if (cast.Length != 0) {
            return false;
        }

        return true;
    }

    public static void Move(Vector3 target) {
        // isMove is set only by StartMoveFigure and is cleared below whatever happens, so each
        // StartMoveFigure call allows exactly one Move attempt.
        if (_instance.isMove) {
             RaycastHit[] cast = Physics.BoxCastAll(target, Vector3.one / 2, Vector3.forward, Quaternion.identity, 0);
            if (cast.Length == 0) {
                Figure curFigure = UIFigureInfo.GetCurFigure();
                curFigure.transform.position = target;
                curFigure.buildPos = target;
                curFigure.Move();
                SetCurBoxPos(target, Color.green);
            }else {
                SetCurBoxPos(target, Color.red);
            }
        }

        _instance.isMove = false;
    }

    public static void StartMoveFigure() {
        _instance.isMove = true;
    }

    public static void HiddenCurBox() {
        _instance._curBox.SetActive(false);
    }

    public static void CanBuild(GameObject trigger) {
        
    }
}
