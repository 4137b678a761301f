/*
 * Each Play press spawns an active copy of perfabs inside a new empty object under holder, then
 * plays its iTweenEvent toward tar's position or its mirror.
 */
using UnityEngine;
using QuabeRex;

public class CurveTaget : MonoBehaviour
{
    public GameObject perfabs;
    public GameObject holder;
    public GameObject tar;

    int a = 0;

    void OnGUI()
    {
        if(GUILayout.Button("Play"))
        {
            
            // a cycles 1, 2, 3, 0; a of 0 or 1 picks flying_path1, 2 or 3 picks flying_path2, and
            // odd a negates the target.
            a++;
            a = a % 4;

            GameObject o = new GameObject();
            o.transform.SetParent(holder.transform);

            GameObject go = Instantiate<GameObject>(perfabs);
            go.SetActive(true);
            iTweenEvent ev = go.GetComponent<iTweenEvent>();
           ev.Values["path"] = ((a/2) == 0) ?  "flying_path1" : "flying_path2";

            Vector3 pos = tar.transform.position * ((a % 2 == 0) ? 1 : -1);

            ev.SetTargetPos(pos, ((pos.x < 0) ? true : false));
            float time = (float)ev.Values["time"];
            ev.Play();

            go.transform.SetParent(o.transform);
        }

        if (GUILayout.Button("stop"))
        {

        
        }

        Singleton<TutorManager>.Instance.TutoDone();
    }
}
