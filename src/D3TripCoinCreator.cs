/*
 * Spawns coin groups, inekorn and kabak objects ahead of the character at frame-count intervals
 * that are re-randomised after each spawn. Each type keeps its last x so spawns advance along the
 * level, with 0 meaning none yet. Inekorn and coin pieces are tested against layer 11 land and
 * discarded where they would float or overlap it.
 */
using UnityEngine;

public class D3TripCoinCreator : MonoBehaviour
{

    public GameObject[] prefabs;
    private int coinFrequency;
    public GameObject inekorn;
    private int inekornFrequency;
    public GameObject kabak;
    private int kabakFrequency;

    public Transform character;

    float lastCoinPosx;
    float lastInekornPosition;
    float lastKabakPosition;

    void Start()
    {
        // Integer Random.Range excludes its max, so the first coin interval is 75 to 135 frames in
        // steps of 15.
        coinFrequency = Random.Range(5, 10) * 15;
        inekornFrequency = Random.Range(5, 10) * 10;
        kabakFrequency = Random.Range(10, 20) * 10;
    }
    void Update()
    {
        // Intervals count rendered frames, so real-time spacing follows the frame rate; inekorn
        // need global difficulty above 0 and kabak above 1.
        if (Time.frameCount % coinFrequency == 0)
        {
            coinFrequency = Random.Range(5, 10) * 20;
            CreateMushrooms();
        }
        if (Time.frameCount % inekornFrequency == 0 && TripGlobalDifficulty.difficulty>0)
        {
            inekornFrequency = Random.Range(10, 20) * 10;
            CreateInekorn();
        }
        if (Time.frameCount % kabakFrequency == 0 && TripGlobalDifficulty.difficulty >1)
        {
            kabakFrequency = Random.Range(5, 10) * 20;
            CreateKabak();
        }
    }

    void CreateInekorn()
    {
        Vector3 pos = character.position;
        // The first spawn goes 50 ahead of the character, later ones 15 to 44 past the previous
        // one.
        pos.x = lastInekornPosition == 0 ? pos.x + 50 : lastInekornPosition + Random.Range(15, 45);
        lastInekornPosition = pos.x;
        pos.y = -1;
        pos.z = -1;
        GameObject inek = Instantiate(inekorn, pos, Quaternion.Euler(273, 160, 0)) as GameObject;
        inek.layer = 11;
        int layerMask = (1 << 11);

        RaycastHit hit;
        // Kept only with land within 5 units below and no layer 11 object within 1 unit above,
        // then placed 2.5 above the hit object's position.
        if (Physics.Raycast(inek.transform.position, -Vector3.up, out hit, 5, layerMask))
        {
            if (Physics.Raycast(inek.transform.position, Vector3.up, 1, layerMask))
            {
                Debug.Log("inekorn üstünde bisey var");
                Destroy(inek);
            }
            else
            {
                Vector3 newPos = inek.transform.position;
                newPos.y = hit.transform.position.y + 2.5f;

                inek.transform.position = newPos;
            }
        }
        else
        {
            Debug.Log("inekornun alti bos");
            Destroy(inek);
        }
    }

    void CreateKabak()
    {
        Vector3 pos = character.position;
        pos.x = lastKabakPosition == 0 ? pos.x + 50 : lastKabakPosition + Random.Range(50, 100);
        lastKabakPosition = pos.x;
        // This extra 100 to 149 offset is not stored, so the next kabak is spaced from the
        // unshifted x.
        pos.x += Random.Range(100, 150);
        pos.y = Random.Range(-2, 2);
        pos.z = 0;

        Instantiate(kabak, pos, Quaternion.identity);


    }

    void CreateMushrooms()
    {
        Vector3 pos = character.position;
        pos.x = lastCoinPosx == 0 ? pos.x + 50 : lastCoinPosx + Random.Range(15, 45);
        lastCoinPosx = pos.x;
        // Height from -2.5 to 1.4 in steps of 0.1.
        pos.y = Random.Range(-25, 15) / 10f;
        pos.z = 0;

        GameObject go = Instantiate(prefabs[Random.Range(0, prefabs.Length)], pos, Quaternion.identity) as GameObject;

        int layerMask = (1 << 11);
        foreach (Transform t in go.transform)
        {
            Vector3 p1 = t.position;
            p1.y -= .01f;

            Vector3 p2 = t.position;
            p2.y += .01f;

            // Children overlapping land are removed; the rest are detached so they outlive the
            // destroyed group object.
            if (Physics.CheckCapsule(p1, p2, .1f, layerMask))
            {
                Destroy(t.gameObject);
            }
        }

        go.transform.DetachChildren();
        Destroy(go);
    }
}
