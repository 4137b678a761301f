/*
 * Character info panel. On Show it slides its first child in from the right with a fade and fills
 * a row of head icons, unlocked characters first. On Hide it slides that child out to the left
 * with a fade while the base class finishes the hide. Curve animations started here are tracked,
 * so each Show or Hide stops the previous ones before starting its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapUICharacterInfo : MapUIBase {
    [SerializeField]
    GameObject headPrefab;
    [SerializeField]
    Transform headParent;

    /// <summary>
    /// Each template created here, with the target it was given.
    /// </summary>
    readonly Dictionary<CurveTemplate,Transform> _currCurveTemplates = new Dictionary<CurveTemplate, Transform>();

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }


    public override void Show() {
        base.Show();
        ClearCurveTemplates();
        // Child 0 starts at X 2000 and moves -2000 over 1 s.
        CreateCurveTemplateIn(gameObject.transform.GetChild(0),0,2000);

        InitHeads();


    }

    void InitHeads() {
        headParent.GetComponent<RectTransform>().anchoredPosition=Vector3.zero;

        var cUserModel=QuabeRex.Singleton<GameManager>.Instance.User.GetDataModel<CharacterInfoUserModel>();
        List<CharacterInfoItem> characterList=CharacterInfoConfig.Current.characterList;

        // Sorts the config's list in place: unlocked characters come before locked ones, then by
        // screenIndex. For example, locked A(1), unlocked B(3) and unlocked C(2) become C, B, A.
        characterList.Sort(delegate (CharacterInfoItem x, CharacterInfoItem y) {
            bool xUnlock = cUserModel.unlockedCharacters.ContainsKey(x.characterId);
            bool yUnlock = cUserModel.unlockedCharacters.ContainsKey(y.characterId);
            if (xUnlock ^ yUnlock)
            {
                return xUnlock ? -1 : 1;
            }
            else
            {
                return (x.screenIndex < y.screenIndex ? -1 : (x.screenIndex > y.screenIndex ? 1 : 0));
            }
        });

        // Icons from an earlier Show are reused by index; only missing ones are created, and extra
        // ones are left as they are.
        var currHeadIcons = headParent.GetComponentsInChildren<CharacterInfoHeadIcon>();
        CharacterHeadIconCollection collection = 
            Resources.Load<GameObject>("CharacterInfoHead/CharacterHeadIcons").GetComponent<CharacterHeadIconCollection>();

        CharacterInfoHeadIcon headIcon = null;
        for (int i = 0; i < characterList.Count; i++) {
            if (currHeadIcons != null && i < currHeadIcons.Length) {
                headIcon = currHeadIcons[i];
            } else {
                GameObject go = UnityEngine.Object.Instantiate<GameObject>(headPrefab);
                go.transform.SetParent(headParent);
                go.transform.localScale=Vector3.one;
                go.transform.localRotation=Quaternion.Euler(Vector3.zero);
                go.transform.localPosition=new Vector3(0,0,0);

                headIcon = go.GetComponent<CharacterInfoHeadIcon>();
            }

            if (headIcon != null) {
                var id = characterList[i].characterId;
                var characterModel = cUserModel.GetCharacterById(id);
                // Locked means no character model; only an unlocked character can be new.
                var isLocked = characterModel == null;
                var isNew = characterModel !=null&& characterModel.NewInfoToCheck;
                headIcon.Display(id, isNew, isLocked,collection.GetHeadIcon(characterList[i].screenIndex, isLocked));
            }
            
        }
    }

    public override void Hide(float delay, HopEnvStatus status, string cutscene, CutsceneStartType type) {
        // Every hide path reaches this override, since the base three-argument Hide forwards here
        // with delay 0.
        base.Hide(delay, status, cutscene, type);

        ClearCurveTemplates();
        CreateCurveTemplateOut(gameObject.transform.GetChild(0),0,2000);
    }


    private CurveTemplate CreateCurveTemplateOut(Transform target, float delayTime, float distanceX) {
        GetComponent<CanvasGroupFade>().FadeOutAnim();

        CurveTemplate curveTemplate = AssetUtility.CreateCurveTemplate("window2_out");
        curveTemplate.target = target;
        curveTemplate.info.delay = delayTime;
        // The out slide moves the child 2000 to the left over 0.3 s.
        curveTemplate.info.duration = 3/10f;
        curveTemplate.info.distanceX = -distanceX;
        curveTemplate.isExecute = true;
        _currCurveTemplates.Add(curveTemplate,curveTemplate.target);
        return curveTemplate;
    }

    private CurveTemplate CreateCurveTemplateIn(Transform target, float delayTime, float distanceX) {
        GetComponent<CanvasGroupFade>().FadeInAnim( );

        CurveTemplate curveTemplate = AssetUtility.CreateCurveTemplate("window2_in");
        curveTemplate.target = target;
        curveTemplate.info.delay = delayTime;
        curveTemplate.info.duration = 1;
        curveTemplate.info.distanceX = -distanceX;
        // Placed at the start X before the curve runs.
        curveTemplate.target.GetComponent<RectTransform>().anchoredPosition=Vector3.right*distanceX;
        curveTemplate.isExecute = true;
        _currCurveTemplates.Add(curveTemplate,curveTemplate.target);
        return curveTemplate;
    }


    private void ClearCurveTemplates() {
        var enumerator = _currCurveTemplates.GetEnumerator();
        while(enumerator.MoveNext()) {
            // Stops a template only while its target is still the transform recorded here, then
            // forgets all of them.
            if(enumerator.Current.Key.target == enumerator.Current.Value) {
                enumerator.Current.Key.isExecute = false;
            }
        }
        _currCurveTemplates.Clear();
    }
}
