/*
 * Shows a sector-shaped range indicator for two seconds. Awake stores the single instance and
 * creates an empty mesh, and Start hides the object. Show moves it, takes dis as the radius,
 * rebuilds the mesh and restarts the Hidden coroutine by name, so repeated calls extend the
 * display instead of hiding it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class DrawHalfCycle : MonoBehaviour {
    private static DrawHalfCycle _instance;
    public float radius = 6f;           //外圆半径
    public float innerRadius = 1f;      //内圆半径
    public float angleDegree = 360f;    //内切扇形角度
    public int segments = 30;           //扇形细分数量


    private MeshFilter meshFilter;
    private Mesh mesh;

    private void Awake() {
        _instance = this;
        meshFilter = GetComponent<MeshFilter>();
        mesh = new Mesh();
        meshFilter.mesh = mesh;
    }

    // Start is called before the first frame update
    void Start() {
        _instance.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        
    }

    public static void Show(Vector3 pos, float dis) {
        _instance.gameObject.SetActive(true);
        _instance.transform.localPosition = pos;
        _instance.radius = dis;
        _instance.CreateMesh();
        _instance.StopCoroutine("Hidden");
        _instance.StartCoroutine("Hidden");
    }

    IEnumerator Hidden() {
        yield return new WaitForSeconds(2f);
        _instance.gameObject.SetActive(false);
    }

    private void CreateMesh() {     
        // Two vertices per boundary line and segments + 1 lines, so segments 30 gives 62 vertices:
        // even slots on the outer circle, odd slots on the inner one, so the mesh is a flat ring.
        int terrainVerticesCount = segments*2 + 2;
        Vector3[] terrainVerticesArray = new Vector3[terrainVerticesCount];     //顶点数组
        float radian = angleDegree * Mathf.Deg2Rad;
        float deltaradian = radian / segments;
        // The angle starts at angleDegree and drops by angleDegree / segments per step; for
        // example, 360 over 30 segments steps by 12° from 360° down to 0°.
        for(int i = 0; i < terrainVerticesCount; i+=2) {
            float cosf = Mathf.Cos(radian);
            float sinf = Mathf.Sin(radian);
            terrainVerticesArray[i] = new Vector3(radius * cosf, 0, radius * sinf);
            terrainVerticesArray[i + 1] = new Vector3(innerRadius * cosf, 0, innerRadius * sinf);
            radian -= deltaradian;
        }

        int terrainTrianglesCount = segments * 6;
        int[] terrainTrianglesArray = new int[terrainTrianglesCount];       //三角形数组
        for (int i = 0, index = 0; i < terrainTrianglesCount; i += 6, index += 2) {
            terrainTrianglesArray[i] = index;
            terrainTrianglesArray[i + 1] = index + 3;
            terrainTrianglesArray[i + 2] = index + 1;
            terrainTrianglesArray[i + 3] = index + 2;
            terrainTrianglesArray[i + 4] = index + 3;
            terrainTrianglesArray[i + 5] = index;
        }

        Vector2[] uvs = new Vector2[terrainVerticesCount];                  //uv坐标
        for (int i = 0; i < terrainVerticesCount; i++) {
            // Maps x and z from -radius..radius onto 0..1, so a rim point at x = radius gets u = 1
            // and the centre gets 0.5.
            uvs[i] = new Vector2(terrainVerticesArray[i].x / radius / 2 + 0.5f, terrainVerticesArray[i].z / radius / 2 + 0.5f);
        }

        mesh.vertices = terrainVerticesArray;
        mesh.triangles = terrainTrianglesArray;
        mesh.uv = uvs;
        // A yaw of angleDegree/2 − 90 turns the middle of the sector onto local forward; a 90°
        // sector, for example, is rotated by −45°.
        this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, angleDegree / 2 - 90, this.transform.eulerAngles.z);        //设置正对模型正方向
    }
}
