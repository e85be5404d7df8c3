/*
 * Builds the ground as a chain of land sets, each a left cap, a run of middle pieces and a right
 * cap under one parent holding a single box collider on layer 11. startVector marks where the next
 * set begins and moves past each set plus a gap; Update adds a set whenever the character comes
 * within 100 units of it.
 */
using UnityEngine;

public class D3TripLandCreator : MonoBehaviour
{

    public GameObject land;
    public GameObject landLeft;
    public GameObject landRight;
    public Vector3 startVector;

    public Transform character;
    public Transform parents;
    private float landWidth;
    private float leftWidth;
    private float rightWidth;
    private float landHeight;

    public PhysicMaterial mat;
    // Use this for initialization
    void Start()
    {
        GameObject stationary = GameObject.Find("Land");
        GameObject right = GameObject.Find("LandRight");
        GameObject left = GameObject.Find("LandLeft");

        // Widths come from the scene's template renderers, 0.01 short so neighbouring pieces
        // overlap slightly.
        landWidth = (stationary.renderer.bounds.max.x - stationary.renderer.bounds.min.x) - .01f;
        leftWidth = (left.renderer.bounds.max.x - left.renderer.bounds.min.x) - .01f;
        rightWidth = (right.renderer.bounds.max.x - right.renderer.bounds.min.x) - .01f;
        landHeight = stationary.renderer.bounds.max.y - stationary.renderer.bounds.min.y;

        CreateSet(Random.Range(20, 40));
    }

    // Update is called once per frame
    void Update()
    {
        if (startVector.x - character.position.x <= 100)
        {
            CreateSet(0);
        }
    }

    void CreateSet(int count)
    {
        // Zero asks for a random count that shrinks with global difficulty: at difficulty 1 it is
        // 5 to 24 pieces.
        count = count == 0 ? Random.Range(10/(TripGlobalDifficulty.difficulty+1), 50/(TripGlobalDifficulty.difficulty+1)) : count;
        float setWidth = count * 1f * landWidth + (leftWidth + rightWidth);


        GameObject parent = new GameObject();
        parent.name = "landlord";
        GameObject left = Instantiate(landLeft, Vector3.zero, Quaternion.Euler(270, 0, 0)) as GameObject;
        left.transform.parent = parent.transform;
        // Pieces are laid left to right centred on the parent: with land 2, caps 1 and 3 pieces,
        // setWidth is 8, the left cap sits at -3.5, pieces at -2, 0 and 2, and the right cap at
        // 3.5.
        Vector3 temp = new Vector3(-setWidth / 2 + leftWidth / 2, 0, 0);
        left.transform.localPosition = temp;
        temp.x += leftWidth / 2;
        for (int i = 0; i < count; i++)
        {
            GameObject g = Instantiate(land, Vector3.zero, Quaternion.Euler(270, 0, 0)) as GameObject;
            g.transform.parent = parent.transform;
            temp.x += landWidth / 2;

            g.transform.localPosition = temp;
            temp.x += landWidth / 2;
        }

        GameObject right = Instantiate(landRight, Vector3.zero, Quaternion.Euler(270, 0, 0)) as GameObject;
        right.transform.parent = parent.transform;
        temp.x += rightWidth / 2;

        right.transform.localPosition = temp;

        BoxCollider c = parent.AddComponent<BoxCollider>();
        c.size = new Vector3(setWidth, landHeight, 5);
        c.center = Vector3.zero;
        c.material = mat;

        // The set's left edge lands on startVector.x.
        parent.transform.position = new Vector3(startVector.x + setWidth / 2, startVector.y, 0);
        parent.transform.parent = parents;
        parent.layer = 11;
        // The next set starts 4 or 6 units past this one's right edge.
        float gap = Random.Range(2, 4) * 2;
        startVector.x += setWidth;
        startVector.x += gap;
    }
}
