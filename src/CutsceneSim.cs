/*
 * Plays through the game's story without a player. A persistent object runs one coroutine that, on
 * each pass, finds the first screen state it recognises and acts on it. States are checked in a
 * fixed order: loading, level scene, map notice state, tutorial, visit screen, task list, sync and
 * naming boxes, skin panel, closeup, skip button and paused cutscene. Each handled case ends the
 * pass with continue. The two flags chosen in StartPlay decide whether skip buttons are pressed
 * and whether the map scene is reloaded between tasks.
 */
using QuabeRex;
using System;
using CinemaDirector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CutsceneSim : MonoBehaviour
{
    /// <summary>
    /// Set from the first letter of the StartPlay argument. When true, the skip button is pressed
    /// whenever it is visible.
    /// </summary>
    private bool autoSkip = false;
    /// <summary>
    /// Set from the second letter of the argument. When true, each task click is followed by a map
    /// reload through the isClear flag in CheckCutsceneState.
    /// </summary>
    private bool ClearGarbage = false;

    /// <summary>
    /// Seconds waited at the top of every loop pass, so every handled action is followed by at
    /// least this pause.
    /// </summary>
    public float deltaTime = 1f;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Upper-casing first makes the check case-insensitive, so "sc" and "SC" both pass. Anything
    /// other than the four two-letter codes shows an alert listing them and starts nothing.
    /// </summary>
    public static void StartPlay(string args)
    {
        args = args.ToUpper();
        if (args != "NN" && args != "SN" && args != "NC" && args != "SC")
        {
            AlertInfo info = new AlertInfo();
            info.content = "\n<size=70>输入正确的参数(不分大小写)</size>:\n<color=#05701C>NN</color>:不跳过,不清理\n<color=#05701C>SN</color>:自动跳过,不清理\n<color=#05701C>NC</color>:不跳过,每次清理\n<color=#05701C>SC</color>:自动跳过,每次清理";
            PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, info, AlertType.OK);
            return;
        }
        // The component lives on its own DontDestroyOnLoad object so the coroutine keeps running
        // across the scene changes it triggers. For example, "SN" gives autoSkip true and
        // ClearGarbage false.
        CutsceneSim go = new GameObject("CutsceneSim").AddComponent<CutsceneSim>();
        DontDestroyOnLoad(go.gameObject);
        go.autoSkip = args[0] == 'S';
        go.ClearGarbage = args[1] == 'C';
        Singleton<GameConfig>.Instance.enableTutor = false;
        go.StartCoroutine(go.CheckCutsceneState());
    }

    private IEnumerator CheckCutsceneState()
    {
        // isClear gates task clicks: a task is clicked only while it is true, and clicking sets it
        // false. Without ClearGarbage it is forced true on every pass. With ClearGarbage, only the
        // map-scene branch sets it back, after destroying HopEnv and reloading the map.
        bool loop = true;
        bool isClear = false;
        // Counts loop passes, not rendered frames, and is used only in the task-click log.
        int FrameCount = 0;
        while (loop)
        {
            FrameCount++;
            if (!ClearGarbage) isClear = true;
            yield return new WaitForSeconds(deltaTime);


            // The object is looked up once, and the inner loop polls that same reference each
            // second until it is deactivated or destroyed.
            GameObject UILoadingGo = GameObject.Find("UILoading");
            while (UILoadingGo != null && UILoadingGo.activeSelf)
            {
                yield return new WaitForSeconds(1f);
            }

            // A level scene is left after three seconds by returning to the map, and then the pass
            // restarts.
            if (Singleton<GameManager>.Instance.isLevelScene())
            {
                yield return new WaitForSeconds(3f);
                Singleton<GameManager>.Instance.GotoMapScene();
                yield return new WaitForSeconds(1f);
                continue;
            }
            else if (Singleton<GameManager>.Instance.IsActiveMapScene() && Singleton<GameManager>.Instance.CanShowNoticeBox())
            {
                // With isClear false (a task was clicked under ClearGarbage), HopEnv is destroyed
                // and the map scene reloaded. Otherwise the Home button on the map HUD is pressed.
                if (!isClear)
                {
                    GameObject go = GameObject.Find("HopEnv");
                    GameObject.Destroy(go);

                    Singleton<GameManager>.Instance.GotoMapScene();
                    isClear = true;
                }
                else
                {
                    GameObject lobby = GameObject.Find("UI/HUD/MapUINormal/Content/Home");
                    Button lobbyBtn = lobby.GetComponent<Button>();
                    lobbyBtn.onClick.Invoke();
                }
                continue;
            }

            Tutorial tutorail = TutorialManager.Current.Tutorial;
            if (tutorail != null)
            {
                // Waits for two frame ends before reading ClickTarget, so a target set during
                // those frames is used.
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                GameObject clickGo = tutorail.ClickTarget;
                if (clickGo != null)
                {
                    // Simulates a click by calling OnPointerClick on every IPointerClickHandler on
                    // the target, with a fresh event bound to the current EventSystem and no
                    // raycast.
                    UnityEngine.EventSystems.PointerEventData ped = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                    var PointerList = clickGo.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>();
                    for (int i = 0; i < PointerList.Length; i++)
                    {
                        PointerList[i].OnPointerClick(ped);
                    }
                    yield return new WaitForSeconds(1f);
                }
                continue;
            }
            GameObject MapUIVisitGo = GameObject.Find("MapUIVisit");
            // Presses the visit screen's back button about every four seconds while the screen
            // stays active.
            while (MapUIVisitGo != null && MapUIVisitGo.activeSelf)
            {
                yield return new WaitForSeconds(1f);
                Transform tsfBackButton = MapUIVisitGo.transform.Find("Content/BackButton");
                Button backBtn = tsfBackButton.GetComponent<Button>();
                backBtn.onClick.Invoke();
                yield return new WaitForSeconds(3f);
            }
            GameObject MapUITaskGo = GameObject.Find("UI/Box/MapUIInfo/Content/MapUITask");
            // Find returns null for inactive objects, so this path and the skin and closeup paths
            // below are checked for null before use.
            if (MapUITaskGo != null && MapUITaskGo.activeSelf)
            {
                Transform tsfCommingSoon = MapUITaskGo.transform.Find("Content/CommingSoon");
                GameObject CommingSoonGo = tsfCommingSoon.gameObject;

                // An active coming-soon child ends the run: the coroutine logs and exits here,
                // which is its only exit.
                if (CommingSoonGo.activeSelf)
                {
                    Debug.Log("剧情结束");
                    break;
                }
                yield return new WaitForSeconds(2f);
                MapUITaskItem[] items = MapUITaskGo.GetComponentsInChildren<MapUITaskItem>();
                if (items.Length > 0 && isClear)
                {
                    UserModel user = Singleton<GameManager>.Instance.User;
                    // Before each task click, stars below 10 get 50 added and cash below 1000 gets
                    // 2000 added, both tagged as cheat sources.
                    if (user.StarInfo.Star < 10) user.StarInfo.AddStar(50, TrackGotSource.Cheat);
                    if (user.CashBase < 1000) user.AddCash(2000, TrackGotSource.Cheat);

                    // Random.Range with ints excludes the upper bound, so 3 items give index 0, 1
                    // or 2.
                    MapUITaskItem item = items[UnityEngine.Random.Range(0, items.Length)];
                    isClear = false;
                    item.OnButtonClick();
                    Debug.Log("[" + FrameCount + "]Click Task Item : " + item.taskKey);
                    yield return new WaitForSeconds(2f);
                    continue;
                }
            }

            GameObject UserSyncChooseBoxGo = GameObject.Find("UI/Box/UserSyncChooseBox");
            if (UserSyncChooseBoxGo != null && UserSyncChooseBoxGo.activeSelf)
            {
                UserSyncChooseBox scp = UserSyncChooseBoxGo.GetComponent<UserSyncChooseBox>();
                // The sync choice box is always answered with the local option.
                scp.OnLocal();
                continue;
            }

            GameObject InputNameBoxGo = GameObject.Find("UI/Box/InputNameBox");
            if (InputNameBoxGo != null && InputNameBoxGo.activeSelf)
            {
                InputNameBox scp = InputNameBoxGo.GetComponent<InputNameBox>();
                string robotname = "I'm_Robot";
                // Types the fixed name one character per frame into the input field, then waits a
                // second and submits.
                for (int i = 0; i < robotname.Length; ++i)
                {
                    scp.input.text += robotname[i];
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(1f);
                scp.OnClick();
                continue;
            }

            bool findEscape = EscapeTraverse.CanEscape();
            // When CanEscape returns true, the pass ends without checking the panels below.
            if (findEscape)
            {
                continue;
            }

            GameObject skinPanel = GameObject.Find("UI/HUD/SkinCustomizePanel/Content");
            if (skinPanel != null && skinPanel.activeSelf)
            {
                SkinCustomizePanel scp = skinPanel.GetComponentInParent<SkinCustomizePanel>();
                SkinChoiceItem[] choiceItems = scp.GetComponentsInChildren<SkinChoiceItem>();
                // Drawing indices without replacement clicks every skin choice exactly once in
                // random order, half a second apart. For example, 3 items might be clicked 2, 0,
                // 1. Confirm follows the last click.
                var indexList = new List<int>();
                for (int i = 0; i < choiceItems.Length; ++i)
                {
                    indexList.Add(i);
                }
                while (indexList.Count > 0)
                {
                    int tmp = UnityEngine.Random.Range(0, indexList.Count);
                    int random = indexList[tmp];
                    indexList.RemoveAt(tmp);

                    choiceItems[random].OnClick();
                    yield return new WaitForSeconds(0.5f);
                }
                scp.OnClickConfirm();
                continue;
            }

            GameObject closeupGo = GameObject.Find("UI/HUD/Closeup/Content");
            if (closeupGo != null && closeupGo.activeSelf)
            {
                // Waits a second before hiding the closeup.
                Closeup scp = closeupGo.GetComponentInParent<Closeup>();
                yield return new WaitForSeconds(1f);
                scp.Hide(true);
                continue;
            }

            // 跳过
            if (autoSkip)
            {
                // Pressing a visible skip button ends the pass.
                GameObject skipGo = GameObject.Find("UI-Overlay/SkipButton");
                if (skipGo != null && skipGo.activeSelf)
                {
                    Button skipBtn = skipGo.GetComponent<Button>();
                    skipBtn.onClick.Invoke();
                    continue;
                }
            }

            // 剧情暂停(10秒后强制继续)
            if (HopEnvController.Current.Status == HopEnvStatus.Cutscene)
            {
                // Only the cutscene of the Block start type is watched.
                Cutscene cutscene = CutsceneManager.Current.Get(CutsceneStartType.Block);

                if (cutscene != null && cutscene.State == Cutscene.CutsceneState.Paused)
                {
                    Debug.Log("[cutsceneSim]:" + cutscene.name + "剧情暂停,10秒后没继续,将强制继续~~");
                    // pausedTime counts down by each frame's deltaTime, so at 60 fps the wait
                    // spans about 600 frames. It stops early if the cutscene is gone or no longer
                    // paused.
                    float pausedTime = 10f;
                    while (pausedTime > 0f)
                    {
                        yield return new WaitForEndOfFrame();
                        pausedTime -= Time.deltaTime;
                        if (cutscene == null || cutscene.State != Cutscene.CutsceneState.Paused)
                        {
                            break;
                        }
                    }

                    // Resume is called only when the full ten seconds ran out and the cutscene is
                    // still paused, so a cutscene resumed by the game itself is left alone.
                    if (cutscene != null && cutscene.State == Cutscene.CutsceneState.Paused && pausedTime <= 0f)
                    {
                        cutscene.Resume();
                    }
                }
            }
        }
    }
}
