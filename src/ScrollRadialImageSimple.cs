/*
 * Draws a radial fill of a unit square, clockwise from the top centre, on this object's mesh.
 * range is the filled fraction from 0 to 1. Update rebuilds the mesh whenever range changes.
 * changeMesh fans triangles from the centre to the cut point, then through each square corner
 * still uncovered, back to the top.
 */
using UnityEngine;

public class ScrollRadialImageSimple : MonoBehaviour {

    private float _range;

    [HideInInspector]
    public float range;


    /// <summary>
    /// Angles of the square's corners, measured clockwise from the top centre. They match points
    /// and uvs index for index, with 0 and 360 both mapping to the top centre.
    /// </summary>
    float[] angles = new float[] {0, 45, 135, 225, 315, 360};
    Vector3[] points = new Vector3[]{new Vector3(0.0f, 0.5f, 0.0f), new Vector3(0.5f, 0.5f, 0.0f), new Vector3(0.5f, -0.5f, 0.0f), new Vector3(-0.5f, -0.5f, 0.0f), new Vector3(-0.5f, 0.5f, 0.0f), new Vector3(0.0f, 0.5f, 0.0f)};
    Vector2[] uvs = new Vector2[]{new Vector2(0.5f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0.0f), new Vector2(0.0f, 0.0f), new Vector2(0.0f, 1.0f), new Vector2(0.5f, 1.0f)};
    Mesh viewedModel;

    float _lastRange;

    int lastCount;

    // Update is called once per frame
    void Update () {
        if(_lastRange != range){
            setNewRange();
        }
        _lastRange = range;
    }

    void Start(){
        _lastRange = range;
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        viewedModel = filter.mesh;
        changeMesh();
    }

    public void setNewRange(){
        changeMesh();
    }

    void changeMesh(){
        // The empty part runs from 0 up to angle, and the fill covers angle to 360. For range
        // 0.75, angle is 90. Two entries, 0 and 45, are at most 90, so index is 4. p1 lies halfway
        // between (0.5,0.5) and (0.5,-0.5), at (0.5,0). The fan then continues through points 2 to
        // 5, giving 4 triangles.
        float angle = (1.0f - range) * 360;

        int index = angles.Length;
        foreach (float a in angles){
            if(angle >= a){
                index--;
            }
        }
        Vector3 p1 = findPointRad(angle);

        Vector3[] vertices = new Vector3[index + 2];
        vertices[0] = new Vector3(0,0,0);
        vertices[1] = p1;
        Vector2[] uv = new Vector2[index + 2];
        uv[0] = new Vector2(0.5f, 0.5f);
        // UVs equal the vertex x and y shifted by 0.5, because the square spans -0.5 to 0.5.
        uv[1] = new Vector2(p1.x + 0.5f, p1.y + 0.5f);

        for(int i = 1 ; i <= index ; i ++)
        {
            vertices[i + 1] = points[points.Length - index + i - 1];
            uv[i + 1] = uvs[uvs.Length - index + i - 1];
        }

        int[] newTriangles = new int[index * 3];
        for(int i = 0 ; i < index ; i ++){

            newTriangles[i*3] = 0;
            newTriangles[i*3 + 1] = i + 1;
            newTriangles[i*3 + 2] = i + 2;
        }

        // When the vertex count shrinks, triangles are set first so no index points past the new
        // vertex array; when it grows, vertices are set first.
        if(index - lastCount <= 0){
            viewedModel.triangles = newTriangles;
            viewedModel.vertices = vertices;
        }
        else{
            viewedModel.vertices = vertices;
            viewedModel.triangles = newTriangles;
        }
        viewedModel.uv = uv;
        _lastRange = range;
        _range = range;
        lastCount = index;
    }

    Vector3 findPointRad(float angle){
        // Linearly interpolates along the square edge between the two corner angles around angle.
        // Values at or beyond 0 and 360 give the top centre.
        if(angle >= 360 || angle <= 0) return new Vector3(0, 0.5f, 0);
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;
        float diff = 0;
        float d = 0;
        for(int i = 0 ; i < angles.Length ; i ++){
            if(angles[i] >= angle){
                v1 = points[i - 1];
                v2 = points[i];
                diff = angles[i] - angles[i - 1];
                d = angle - angles[i - 1];
                break;
            }
        }
        float part = d / diff;
        return (v2 - v1) * part + v1;
    }
}
