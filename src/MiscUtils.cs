/*
 * Shared UI helpers: join array items, cache the screen size, spawn reward icons that fly out in
 * one or two rows, and read a Spine animation's length. CreateGiftRewards builds hidden icons
 * through CreateOneLineGiftRewards. That method starts a coroutine which reveals and launches the
 * icons one by one through FlyGiftReward, and it schedules the callback for when the last flight
 * should end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using QuabeRex.Actions;

public static class MiscUtils
{
  /// <summary>
  /// Joins items with commas and no trailing comma: {1,2,3} gives "1,2,3", and an empty array gives
  /// an empty string.
  /// </summary>
  public static string GetArrayString<T>(T[] array)
  {
    string str = string.Empty;
    for (int i = 0; i < array.Length; i++)
    {
      str += array[i].ToString();
      str += (i == array.Length - 1) ? string.Empty : ",";
    }
    return str;
  }

  private static Vector2 _resolution = Vector2.zero;
  public static Vector2 ScreenResolution()
  {
    // Zero marks "not read yet", so the size comes from the "UI" object's RectTransform once; a
    // zero-sized UI would be looked up again on every call.
    if (_resolution == Vector2.zero)
    {
      _resolution = GameObject.Find("UI").GetComponent<RectTransform>().sizeDelta;
    }
    return _resolution;
  }

  public static List<Transform> CreateGiftRewards(List<SystemAwardItem> items,
      Transform parent, Transform targetPosition = null, Action callback = null)
  {
    if (items == null || items.Count < 0)
      return null;
    List<Transform> newItems = new List<Transform>();
    // Up to four items fit in one centred row. With five or more, the first three go in an upper
    // row at +0.1 height and the rest go lower at -0.1. Only the lower row gets the callback, so
    // it fires once.
    if (items.Count < 5)
    {
      newItems = CreateOneLineGiftRewards(items, parent, targetPosition, 0.0F, callback);
    }
    else
    {
      List<SystemAwardItem> frontItems = new List<SystemAwardItem>();
      List<SystemAwardItem> backItems = new List<SystemAwardItem>();
      frontItems.AddRange(items.GetRange(0, 3));
      backItems.AddRange(items.GetRange(3, items.Count - 3));

      newItems.AddRange(CreateOneLineGiftRewards(frontItems, parent, targetPosition, 0.1F));
      newItems.AddRange(CreateOneLineGiftRewards(backItems, parent, targetPosition, -0.1F, callback));
    }
    return newItems;
  }

  private static List<Transform> CreateOneLineGiftRewards(List<SystemAwardItem> items,
      Transform parent, Transform targetPosition, float offsetY = 0.0F, Action callback = null)
  {
    List<Transform> newItems = new List<Transform>();
    Vector3 scale = Vector3.one;
    for (int i = 0; i < items.Count; i++)
    {
      scale = Vector3.one;
      if (items[i].type == SysteItemType.Skin)
      {
        scale = new Vector3(2, 2, 1);
      }
      var avt = AssetUtility.CreateRewardItem(items[i], parent);
      avt.transform.localScale = scale;
      // Kept hidden until DelayCreateRewardItem reveals it and launches its flight.
      avt.SetActive(false);
      newItems.Add(avt.transform);
    }
    float flyTime = 1.2f;
    float delayCreateTime = 0.1f;
    EffectController.Current.StartCoroutine(DelayCreateRewardItem(newItems, parent, targetPosition,
        offsetY, flyTime, delayCreateTime));
    if (parent != null && callback != null)
    {
      // The delay is the flight time plus one stagger step per item, so three items give 1.2 + 3 ×
      // 0.1 = 1.5 s. The action runs on the parent, so no parent means no callback.
      parent.gameObject.RunActions(new MTDelayTime(flyTime + items.Count * delayCreateTime), new MTCallFunc(callback));
    }
    return newItems;
  }


  private static IEnumerator DelayCreateRewardItem(List<Transform> items, Transform parent,
      Transform targetPosition, float offsetY, float animationTime, float delayCreateTime)
  {
    // Centres the row around zero. With four items the offsets are -1.5, -0.5, 0.5 and 1.5 steps,
    // and with three they are -1, 0 and 1, each step being 15% of the screen width.
    var spanSpace = items.Count /2;
    float modSpace = items.Count % 2 == 0 ? 0.5f : 0.0f;
    Vector2 resolution = ScreenResolution();
    float horOffset = 0.15f;
    float verOffset = 0.05f;
    for (int i = 0; i < items.Count; i++)
    {
      Vector3 targetPos = new Vector3(resolution.x * (horOffset * (i - spanSpace + modSpace)),
          resolution.y * (verOffset + offsetY), 0);
      if(targetPosition != null)
      {
        // Moves the pattern by the difference between the target's and the parent's local
        // positions.
        targetPos = targetPos + targetPosition.localPosition - parent.localPosition;
      }
      FlyGiftReward(items[i], targetPos, animationTime);
      yield return new WaitForSeconds(delayCreateTime);
    }

  }

  private static void FlyGiftReward(Transform target, Vector3 distance, float time)
  {
    target.gameObject.SetActive(true);
    // The icon must carry a FlyProp in its children, because its customParticle path picks the
    // trail effect.
    string path = target.GetComponentInChildren<FlyProp>().customParticle;
    var particleObj = CreateParticle(target, path);
    var flycurve = AssetUtility.CreateCurveTemplate("Icecream_nei_FlyCurve");
    flycurve.target = target;
    flycurve.info.distanceX = distance.x;
    flycurve.info.distanceY = distance.y;
    flycurve.info.duration = time;
    // After 0.9 s the trail particle is swapped for an arrival effect, which destroys itself 2 s
    // later.
    target.gameObject.RunActions(new MTDelayTime(0.9f), new MTCallFunc(()=> {
      GameObject.Destroy(particleObj);
      var parObj = CreateParticle(target, "Effects/Particle/Gold/arrived_reward");
      parObj.RunActions(new MTDelayTime(2f), new MTCallFunc(() => {
        GameObject.Destroy(parObj);
      }));
    }));
    // The curve starts only after its target, distances and duration are set.
    flycurve.isExecute = true;
  }

  private static GameObject CreateParticle(Transform target, string path)
  {
    var particle = AssetUtility.InstantiatePrefab(path, true, true);
    particle.transform.SetParent(target, false);
    particle.transform.localPosition = Vector3.zero;
    EffectController.TrailRendererBugFix(particle);
    return particle;
  }

  private static void SplitListByTow<T>(List<T> orign, out List<T> front, out List<T> back)
  {

    front = new List<T>();
    back = new List<T>();
    if (orign == null || orign.Count < 3)
      return;

    // Five items give a front of 3 (5/2+1) and a back of 2 (Ceil(2.5)-1); four items give 3 and 1;
    // fewer than three leave both lists empty.
    front.AddRange(orign.GetRange(0, orign.Count / 2 + 1));
    back.AddRange(orign.GetRange(orign.Count / 2 + 1, Mathf.CeilToInt(orign.Count / 2F) - 1));
  }

  public static float SpineAnimationTime<T>(T component, string animationName) where T : ISkeletonComponent
  {
    var anim = component.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName);
    if(anim != null)
    {
      // The duration in seconds; an unknown animation name yields 0.
      return anim.duration;
    }
    return 0;
  }
}
