/*
 * Builds the game's visual objects from named prefabs, sprites and Spine animations. Nearly every
 * creator goes through InstantiatePrefab, which first asks GameObjectPoolManager for a pooled
 * object, then loads from an AssetBundle or Resources and instantiates a copy. Most board pieces
 * are built the same way: a Spine child is scaled to 0.61, placed under a new empty wrapper at the
 * cell's column and row, and the wrapper gets a view component holding the model. Grid masking is
 * applied either here through LevelController.Current.gridMask or recorded on the component. The
 * preload tables at the end are merged into currPreloadDict by RefreshPreloadList, according to
 * which features a level's GridConfig uses.
 */
using CinemaDirector;
using QuabeRex.Actions;
using QuabeRex;
using QuabeRex.Utils;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资源工具，通过名称获取或创建游戏对象
/// </summary>
public class AssetUtility {

	#region GameObjectPool
	/// <summary>
	/// 实例化预制物,通过对象池
	/// </summary>
	/// <param name="assetName">预制物名称</param>
	/// <param name="check">是否检查</param>
	/// <param name="checkBundle">是否检查AssetBundle</param>
	public static GameObject InstantiatePrefab(string assetName, bool check = true, bool checkBundle = true, bool instantiate = true)
	{
		// A null or empty name returns null at once, and logs an error only when check is true.
		if (string.IsNullOrEmpty(assetName))
		{
			if (check) {
				MTDebug.LogError("AssetUtility::InstantiatePrefab: assetName = " + assetName);
			}
			return null;
		}
		// The pool is tried first. When the manager is missing, the error is logged and loading
		// still goes ahead.
		if (GameObjectPoolManager.instance != null) {
			PooledObj pobj = GameObjectPoolManager.instance.Get(assetName);
			if (pobj != null) {
				// A pooled object is returned as it is: it skips LoadAsset and PlayParticle, and
				// the instantiate flag is ignored.
				return pobj.gameObject;
			}
		} else {
			MTDebug.LogError("AssetUtility::GameObjectPoolManager is null.");
		}

		//先从AssetBundle中加载
		GameObject prefab = LoadAsset(assetName, check, checkBundle);

		//如果预制体为null，或者指定为不实例化，则直接返回预制体
		if (prefab == null || !instantiate) {
			// With instantiate false, the loaded prefab asset itself is returned, not a scene
			// instance, so callers must not change or destroy it as if it were their own copy.
			return prefab;
		} else {
			// Only a fresh copy made here is handed to PlayParticle.
			GameObject obj = UnityEngine.Object.Instantiate(prefab);
			//遍历处理所有的粒子系统
			obj.PlayParticle();
			return obj;
		}
	}
	/// <summary>
	/// Tries the AssetBundle first, but only when checkBundle is true and the manager reports the
	/// name as a bundle asset. If that load gives null, it logs (when check is true) and falls
	/// through to Resources.Load with the same name. Returns null when both attempts fail.
	/// </summary>
	private static GameObject LoadAsset(string assetName, bool check = true, bool checkBundle = true) {
		GameObject prefab = null;
		if (checkBundle && Singleton<AssetBundleManager>.Instance.IsBundleAsset(assetName)) {
			prefab = Singleton<AssetBundleManager>.Instance.LoadAsset<GameObject>(assetName);
			if (prefab != null)
				return prefab;
			else {
				if (check) {
					MTDebug.LogError("AssetUtility::InstantiatePrefab: AssetBundleManager.LoadAsset perfab = null, assetName = " + assetName);
				}
			}
		}
		// Resources.Load runs for every name the bundle path did not settle, including full
		// "Assets/..." paths that are not bundle assets.
		prefab = Resources.Load<GameObject>(assetName);
		if (prefab != null) {
			return prefab;
		} else {
			if (check) {
				MTDebug.LogError("AssetUtility::InstantiatePrefab: Resources.Load perfab = null, assetName = " + assetName);
			}
		}
		return null;
	}

	/// <summary>
	/// Cache of sprites read by CreateRequireImage, keyed by the full "Requires/..." path. It is
	/// created on first access through PreLoadSpriteDict.
	/// </summary>
	private static Dictionary<string, Sprite> s_preloadSpriteDict;

	public static string TestInstantiateList = string.Empty;

	/// <summary>
	/// 回收
	/// </summary>
	public static void PoolDestroy(GameObject obj, float delay = 0.0f, bool checkChildInPool = false)
	{
		// Objects go back to the pool after delay seconds when a pool manager exists; otherwise
		// they are destroyed after the same delay.
		if (GameObjectPoolManager.instance != null) {
			GameObjectPoolManager.instance.Release(obj, delay, checkChildInPool);
		} else {
			UnityEngine.Object.Destroy(obj, delay);
		}
	}

	#endregion


	/// <summary>
	/// 建立切割格子后面的钢条
	/// </summary>
	public static GameObject CreateButtonLine()
	{
		// The empty "ButtonLine" container sits at the origin and is what the caller receives. The
		// line prefab hangs under it as a child.
		GameObject containerGo = new GameObject("ButtonLine");
		GameObject go = InstantiatePrefab("Level/Elements/SpineButtonLine");
		go.transform.SetParent(containerGo.transform);
		return containerGo.gameObject;
	}

	/// <summary>
	/// 通过名称获取CutsceneAsset
	/// </summary>
	/// <returns>CS</returns>
	/// <param name="name">Name</param>
	public static Cutscene GetCutscene(string name)
	{
		// Returns null for an empty name, for a failed load, or for a loaded object that has no
		// Cutscene component. The prefab path comes from CutsceneManager.GetPath.
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		Cutscene cs = null;
		GameObject go = AssetUtility.InstantiatePrefab(CutsceneManager.GetPath(name));
		if (go != null) {
			cs = go.GetComponent<Cutscene>();
		}
		return cs;
	}

	/// <summary>
	/// 通过名称创建或建立一个游戏物体,目标
	/// </summary>
	public static GameObject CreateCollection(string name)
	{
		// The name is resolved under "Level/", and the result is masked by the current level's
		// grid mask straight away.
		GameObject go = InstantiatePrefab("Level/" + name);
		LevelController.Current.gridMask.MaskGameObject(go);
		return go;
	}

	/// <summary>
	/// Maps each listed target type to its own "Level/Require" prefab. Returns null if that prefab
	/// cannot be loaded.
	/// </summary>
	public static GameObject CreateTargetSpine(TargetType type)
	{
		GameObject go = null;

		switch (type)
		{
			case TargetType.Envelope:
				go = InstantiatePrefab
                    ("Level/Require/require_envelope");
				break;

            case TargetType.Waffle:
				go = InstantiatePrefab("Level/Require/require_waffle");
				break;
			case TargetType.Antique:
				go = InstantiatePrefab("Level/Require/require_antique");
				break;
			case TargetType.Mice:
				go = InstantiatePrefab("Level/Require/require_mice");
				break;
			case TargetType.EndlessWall:
				go = InstantiatePrefab("Level/Require/require_musicNote");
				break;
			case TargetType.Button:
				go = InstantiatePrefab("Level/Require/require_button");
				break;
			case TargetType.MusicNote:
				go = InstantiatePrefab("Level/Require/require_Chandelier");
				break;
			case TargetType.Clock:
				go = InstantiatePrefab("Level/Require/require_clock");
				break;
			case TargetType.Umbrella:
				go = InstantiatePrefab("Level/Require/require_umbrella");
				break;
			case TargetType.Table:
				go = InstantiatePrefab("Level/Require/require_table");
				break;
			case TargetType.Door:
				go = InstantiatePrefab("Level/Require/require_door");
				break;
			case TargetType.Statue:
				go = InstantiatePrefab("Level/Require/require_statue");
				break;
			case TargetType.Lamp:
				go = InstantiatePrefab("Level/Require/require_lamp");
				break;
			case TargetType.Telephone:
				go = InstantiatePrefab("Level/Require/require_telephone");
				break;
			case TargetType.CuckooClock:
				go = InstantiatePrefab("Level/Require/require_cuckooClock");
				break;
			case TargetType.MarkedJelly:
				go = InstantiatePrefab("Level/Require/require_MarkedElement");
				break;
			// Every target type not listed above shares the generic require_element prefab.
			default:
				string resName = "Level/Require/require_element";
				go = InstantiatePrefab(resName);
				break;
		}

		return go;
	}

	/// <summary>
	/// 通过名称创建传送带
	/// </summary>
	/// <param name="outDirection">Out direction.</param>
	public static GameObject CreateConveyor(string name, GridPosition pos, Vector2 outDirection, bool isCounterClockWiseTurn, bool lowered)
	{
		// The conveyor is placed directly at (col, row). It gets no wrapper and no view component.
		GameObject conveyor = InstantiatePrefab("Level/Conveyor/" + name);
		Transform conveyorTransform = conveyor.transform;
		// A lowered conveyor is pushed 0.1 along z, which sets it apart in depth from conveyors at
		// z 0.
		float z = 0f;
		if (lowered)
		{
			z = 0.1f;
		}
		conveyorTransform.localPosition = new Vector3(pos.col, pos.row, z);
		// XY scale is a fixed value just above 1, and z stays 1.
		float conveyorScaleX = 1.0060976f;
		conveyorTransform.localScale = new Vector3(conveyorScaleX, conveyorScaleX, 1f);
		// A counter-clockwise turn mirrors the piece on X. The angle table below is chosen to
		// match that mirrored piece.
		if (isCounterClockWiseTurn)
		{
			conveyorTransform.localScale = new Vector3(-conveyorTransform.localScale.x, conveyorTransform.localScale.y, conveyorTransform.localScale.z);
		}
		// The angle depends on the exit direction and on the mirroring. For example, exiting up
		// gives -90 normally and 90 when mirrored, and exiting left gives 0 normally and 180 when
		// mirrored. Any vector that matches none of the four directions keeps angle 0.
		int angle = 0;
		if (outDirection == Vector2.up)
		{
			angle = isCounterClockWiseTurn ? 90 : -90;
		}
		else if (outDirection == Vector2.left)
		{
			angle = isCounterClockWiseTurn ? 180 : 0;
		}
		else if (outDirection == Vector2.right)
		{
			angle = isCounterClockWiseTurn ? 0 : 180;
		}
		else if (outDirection == Vector2.down)
		{
			angle = isCounterClockWiseTurn ? -90 : 90;
		}
		conveyorTransform.localRotation = Quaternion.Euler(0f, 0f, angle);
		LevelController.Current.gridMask.MaskGameObject(conveyor);
		return conveyor;
	}

	/// <summary>
	/// 通过名称创建染料
	/// </summary>
	public static DyeRugView CreateDyeRug(DyeRug model, bool mask = true)
	{
		// Dye rugs reuse the generic SpineAddition prefab, scaled 0.61 at the wrapper's origin.
		string resName = "Level/Additions/SpineAddition";
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineDyeRug";
		go.SetAlpha(1);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);

		// The wrapper is named "DyeRug" plus the rug's color, sits at (col, row, 0) and carries
		// the DyeRugView.
		GameObject obj = new GameObject();
		obj.name = "DyeRug" + model.color.ToString();
		obj.transform.localPosition = new Vector3(model.pos.col, model.pos.row, 0);
		TransformUtil.AddChild(obj.transform, go.transform, false);
		DyeRugView view = obj.AddComponent<DyeRugView>();
		view.model = model;

		// Masking is applied to the Spine child, not to the wrapper, and the child is unmasked
		// explicitly when mask is false.
		if (mask) {
			LevelController.Current.gridMask.MaskGameObject(go);
		} else {
			LevelController.Current.gridMask.UnmaskGameObject(go);
		}

		return view;
	}

	/// <summary>
	/// 创建路径
	/// </summary>
	public static RoadNodeView CreateRoadNodeView(RoadNodeModel model)
	{
		string resPath = null;
		int angle = 0;
		// The piece is chosen from the sum of the entry and exit side values. Sums 2, 4 and 6 give
		// the straight piece turned 90 degrees, and 8, 16 and 24 give it unturned. Sums 10, 12, 18
		// and 20 give the turn piece at 0, 90, 270 and 180 degrees; for example, 18 gives the turn
		// rotated 270. Any other sum leaves resPath null, which InstantiatePrefab rejects with a
		// logged error and a null result.
		switch ((int)model.entrySide + (int)model.exitSide)
		{
			case 2:
			case 4:
			case 6:
				angle = 90;
				resPath = "Level/TrainTracks/RoadNodeNormal";
				break;

			case 8:
			case 16:
			case 24:
				resPath = "Level/TrainTracks/RoadNodeNormal";
				break;

			case 10:
				resPath = "Level/TrainTracks/RoadNodeTurn";
				break;

			case 12:
				angle = 90;
				resPath = "Level/TrainTracks/RoadNodeTurn";
				break;

			case 18:
				angle = 270;
				resPath = "Level/TrainTracks/RoadNodeTurn";
				break;

			case 20:
				angle = 180;
				resPath = "Level/TrainTracks/RoadNodeTurn";
				break;
		}

		// The piece sits at the wrapper's origin with unit scale, so the wrapper's (col, row)
		// decides where it appears.
		GameObject go = InstantiatePrefab(resPath);
		go.name = "RoadNode";
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.Euler(0, 0, angle);

		GameObject obj = new GameObject();
		obj.name = model.name;
		obj.transform.localPosition = new Vector3(model.col, model.row, 0);
		TransformUtil.AddChild(obj.transform, go.transform, false);
		RoadNodeView view = obj.AddComponent<RoadNodeView>();
		view.model = model;
		// Unlike most creators here, the wrapper is masked rather than the Spine child.
		LevelController.Current.gridMask.MaskGameObject(obj);
		return view;
	}

	/// <summary>
	/// Builds the nozzle like the other Spine wrappers, but masks nothing here. The mask flag and
	/// the Spine child are only stored on the OutBubbleNozzle component.
	/// </summary>
	public static OutBubbleNozzle CreateOutBubbleNozzle(OutBubbleNozzleModel model, bool mask)
	{
		string resName = "Level/OutElements/SpineOutBubbleNozzle";
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineOutBubbleNozzle";
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);
		GameObject obj = new GameObject();
		obj.name = model.name;
		obj.transform.localPosition = new Vector3(model.col, model.row, 0);
		TransformUtil.AddChild(obj.transform, go.transform, false);
		OutBubbleNozzle outElem = obj.AddComponent<OutBubbleNozzle>();
		outElem.model = model;
		// pooledObj keeps the Spine child, the part that came from InstantiatePrefab and may be in
		// the pool, apart from the wrapper made with new GameObject.
		outElem.isGridMasked = mask;
		outElem.pooledObj = go;
		return outElem;
	}

	/// <summary>
	/// 通过名称创建传送门入口
	/// </summary>
	/// <returns>The view.</returns>
	public static PortalView CreatePortalIn(CellModel model)
	{
		// The entry portal is the teleporter particle prefab itself, named "Portal.row_col" and
		// placed at (col, row). The PortalView is added straight onto it, with no wrapper.
		GameObject go = AssetUtility.InstantiatePrefab("Effects/Particle/Teleporters/Teleporters_htn");
		go.name = "Portal." + model.row + "_" + model.col;
		Transform t1 = go.transform;
		t1.localPosition = new Vector3(model.col, model.row, 0);

		PortalView view = go.AddComponent<PortalView>();
		view.model = model;
		return view;
	}

	/// <summary>
	/// 通过名称创建传送门喷射状态
	/// </summary>
	/// <returns>The view.</returns>
	public static PortalView CreatePortal(CellModel model)
	{
		// Uses a Spine prefab in place of the particle effects used by the entry and exit
		// versions, and is the only one of the three that is rescaled.
		GameObject go = AssetUtility.InstantiatePrefab("Level/OutElements/Teleporters");
		go.name = "Portal." + model.row + "_" + model.col;
		Transform t1 = go.transform;
		t1.localPosition = new Vector3(model.col, model.row, 0);
		// z scale is set to 0 here, while the other Spine objects in this class keep z scale 1.
		t1.localScale = new Vector3(0.61f, 0.61f, 0);

		PortalView view = go.AddComponent<PortalView>();
		view.model = model;
		return view;
	}

	/// <summary>
	/// 通过名称创建传送门出口
	/// </summary>
	/// <returns>The view.</returns>
	public static PortalView CreatePortalOut(CellModel model)
	{
		// Same construction as CreatePortalIn, with the top particle effect.
		GameObject go = AssetUtility.InstantiatePrefab("Effects/Particle/Teleporters/Teleporters_top");
		go.name = "Portal." + model.row + "_" + model.col;
		Transform t1 = go.transform;
		t1.localPosition = new Vector3(model.col, model.row, 0);

		PortalView view = go.AddComponent<PortalView>();
		view.model = model;
		return view;
	}

	/// <summary>
	/// 通过名称创建出口
	/// </summary>
	/// <returns>The view.</returns>
	public static GameObject CreateExit(CellModel model)
	{

		// The exit arrow is placed at (col, row). Its Spine state plays "still" on track 0 and
		// loops.
		GameObject go = AssetUtility.InstantiatePrefab("Level/OutElements/ArrowDown");
		go.name = "Exit." + model.row + "_" + model.col;
		go.transform.localPosition = new Vector3(model.col, model.row, 0);

		SkeletonAnimation animation = go.GetComponent<SkeletonAnimation>();
		// Assumes the prefab carries a SkeletonAnimation on its root.
		animation.state.SetAnimation(0, "still", true);
		return go;
	}

	/// <summary>
	/// 通过名称创建附加物
	/// </summary>
	/// <returns>The view.</returns>
	/// <param name="model">Model.</param>
	public static Addition CreateAddition(AdditionModel model, bool mask)
	{
		// The Spine child is loaded from the model's own ResPath, so every addition type brings
		// its own art path.
		float resScale = 0.61f;
		// 通过资源名称创建对象
		GameObject prefab = AssetUtility.InstantiatePrefab(model.ResPath);
		prefab.name = "Spine" + model.name;
		prefab.SetAlpha(1);
		prefab.transform.localPosition = new Vector3(0, 0, 0);
		prefab.transform.localScale = new Vector3(resScale, resScale, 1);
		prefab.transform.localEulerAngles = new Vector3(0, 0, 0);

		GameObject go = new GameObject();
		go.name = model.name;
		go.transform.localPosition = new Vector3(model.col, model.row, 0);
		TransformUtil.AddChild(go.transform, prefab.transform, false);
		// Addition.Factory.Create picks and attaches the component that fits model.type. The
		// model, mask flag and Spine child are then stored on it, and no masking is done here.
		Addition aritcle = Addition.Factory.Create(go, model.type);
		aritcle.model = model;
		aritcle.isGridMasked = mask;
		aritcle.pooledObj = prefab;
		return aritcle;
	}

	/// <summary>
	/// 箱子或墙壁
	/// </summary>
	/// <param name="model">Model.</param>
	public static BorderView CreateBorderView(BorderModel model, bool mask = true)
	{
		// A wall sits on cell edges. key1 and key2 are read as half-cell coordinates for
		// placement, and the parity of key2 picks its orientation.
		string resName = "Level/Elements/BarrierWall";
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineBarrierWall";
		go.SetAlpha(1);
		go.transform.localPosition = new Vector3(0, 0, 0);

		// An odd key2 keeps the wall unrotated; an even key2 mirrors Y and rotates it -90 degrees.
		// For example, key2 = 5 is unrotated and key2 = 4 is turned.
		if (((model.key2 + 1) % 2) == 0)
		{
			go.transform.localScale = new Vector3(resScale, resScale, 1);
			go.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		else
		{
			go.transform.localScale = new Vector3(resScale, -resScale, 1);
			go.transform.localEulerAngles = new Vector3(0, 0, -90);
		}

		GameObject obj = new GameObject();
		obj.name = "Border";
		// Halving the keys puts the wall between cells. For example, key1 = 3 and key2 = 4 give
		// position (2, 1.5).
		obj.transform.localPosition = new Vector3(model.key2 / 2f, model.key1 / 2f, 0);
		TransformUtil.AddChild(obj.transform, go.transform, false);
		BorderView board = obj.AddComponent<BorderView>();
		board.model = model;
		board.UpdateSkin("BarrierWall");

		if (mask) {
			LevelController.Current.gridMask.MaskGameObject(go);
		} else {
			LevelController.Current.gridMask.UnmaskGameObject(go);
		}
		return board;
	}

	/// <summary>
	/// 水
	/// </summary>
	public static Transform CreateWaterView()
	{
		// Water reuses the SpineAddition prefab with the "Jam_1" animation at 70% alpha. Its
		// wrapper sits at the origin, and the caller receives the wrapper's Transform.
		string resName = "Level/Additions/SpineAddition";
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineJam";
		// The animation is set up on the first SkeletonAnimation found among the prefab's
		// children, which may be the root itself.
		go.GetComponentInChildren<SkeletonAnimation>().gameObject.InitSpineAnim("Jam_1", null, false);
		go.SetAlpha(0.7f);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);

		GameObject obj = new GameObject();
		obj.name = "Water";
		obj.transform.localPosition = Vector3.zero;
		TransformUtil.AddChild(obj.transform, go.transform, false);
		LevelController.Current.gridMask.MaskGameObject(go);
		return obj.transform;
	}

	/// <summary>
	/// 果冻(苏打)
	/// </summary>
	/// <param name="cellModel">Model.</param>
	public static JamView CreateJamView(CellModel cellModel, bool mask = true)
	{
		// Same wrapper layout as CreateDyeRug, with a JamView whose skin is set to "Jam_1" after
		// the model is assigned.
		string resName = "Level/Additions/SpineAddition";
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineJam";
		go.SetAlpha(1);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);

		GameObject obj = new GameObject();
		obj.name = "Jam";
		obj.transform.localPosition = new Vector3(cellModel.col, cellModel.row, 0);
		TransformUtil.AddChild(obj.transform, go.transform, false);
		JamView jam = obj.AddComponent<JamView>();
		jam.model = cellModel;
		jam.UpdateSkin("Jam_1");

		if (mask) {
			LevelController.Current.gridMask.MaskGameObject(go);
		} else {
			LevelController.Current.gridMask.UnmaskGameObject(go);
		}
		return jam;
	}


	/// <summary>
	/// Builds element types whose prefab already carries the component TheElementType. The path is
	/// "Level/Elements/Spine" plus the type name. There is no wrapper: the pooled object itself is
	/// placed at (col, row) and is also stored as pooledObj. If the prefab lacks the component,
	/// GetComponent yields null.
	/// </summary>
	public static TheElementType CreateElement<TheElementType>(ElementModel model, bool mask, float resAlpha = 1, float resScale = 0.61f) where TheElementType : Element
	{
		string resName = "Level/Elements/Spine" + model.type.ToString();

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "Spine" + model.name;
		go.SetAlpha(resAlpha);
		go.transform.localPosition = new Vector3(model.col, model.row, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);
		// Stops any actions still running on the object, so one reused from the pool does not
		// carry over an earlier animation.
		go.StopAllActions();
		TheElementType element = go.GetComponent<TheElementType>();
		element.model = model;
		element.isGridMasked = mask;
		element.pooledObj = go;
		return element;
	}


	/// <summary>
	/// 通过名称创建元件
	/// </summary>
	/// <returns>The element.</returns>
	public static Element CreateElement(ElementModel model, bool mask = false)
	{
		// Chooses a prefab path, scale and local offset from the element type. Types with their
		// own component class go to the generic overload, and the rest get a wrapper at (col, row)
		// holding a plain Element or an ElementFairy. A type that matches no case leaves resName
		// null, and InstantiatePrefab then returns null.
		string resName = null;
		string bombLeadParticlePath = null;
		float resScale = 0.61f;
		float resAlpha = 1;
		Vector3 pos = Vector3.zero;

		switch (model.type)
		{
			case ElementType.Jelly:
				resName = "Level/Elements/SpineBrick";
				break;
			case ElementType.CupCake:
			case ElementType.HoneyJar:
			case ElementType.AddStep:
			case ElementType.ColorCopier:
			case ElementType.Climber:
			case ElementType.Alternater:
			case ElementType.Mushroom:
			case ElementType.Gift:
			case ElementType.Fish:
				// These types all share one Spine prefab whose path comes from GameConfig.
				resName = Singleton<GameConfig>.Instance.GetSpineElementResName();
				break;
			
			case ElementType.Bomb:
				// subType 8 uses the 2x2 big bomb and gets no lead sparkle. Every other bomb uses
				// SpineNewBomb and later runs InitBombSparkle.
				if (model.subType == 8)
                {
					resName = "Level/Elements/BigBomb2x2";
				}
				else
                {
					bombLeadParticlePath = "Effects/Particle/bomb_still/bomb_lead";
					resName = "Level/Elements/SpineNewBomb";
				}
				break;
			case ElementType.WaterPot:
				resName = "Level/Elements/SpineElements";
				resScale = 0.4f;
				break;
			case ElementType.MusicNote:
				resName = "Level/Elements/SpineChandelier";
				break;
			case ElementType.Clock:
				resName = "Level/Elements/SpineAlarmClock";
				break;
			case ElementType.Lamp:
				// Delegating types return straight away, so none of the wrapper, book or sparkle
				// steps below apply to them.
				return CreateElement<ElementLamp>(model, mask);
			case ElementType.CuckooClock:
				return CreateElement<ElementCuckooClock>(model, mask, 1, 0.61f);
			case ElementType.Waffle:
				resName = "Level/Elements/SpineWaffle";
				break;
			case ElementType.MiceBox:
				resName = "Level/Elements/SpineMiceBox";
				break;
			case ElementType.Treasure:
				resName = "Level/Elements/SpineWaffle";
				// The treasure reuses waffle art at 0.61 × 3 = 1.83 scale, offset by (1, 1) inside
				// its wrapper.
				resScale *= 3;
				pos.x = pos.y = 1;
				break;
			case ElementType.Umbrella:
				resName = "Level/Elements/SpineUmbrella";
				break;
			case ElementType.Table:
				return CreateElement<ElementTable>(model, mask);
			case ElementType.JamJar:
				resName = "Level/Elements/JamJar";
				break;
			case ElementType.PopcornBucket:
				resName = "Level/Elements/PopcornBucket";
				break;
			case ElementType.BubbleNozzle:
				resName = "Level/Elements/SpineBubbleNozzle";
				break;
			case ElementType.CottonCandy:
				resName = "Level/Elements/SpineCottonCandy";
				break;
			case ElementType.FlyMob:
				resName = "Level/Elements/SpineFlyMob";
				break;
			case ElementType.Fairy:
				resName = "Level/Elements/SpineFairy";
				break;
			case ElementType.Lollipop:
				resName = "Level/Elements/SpineLollipop";
				break;
			case ElementType.FairyDestination:
				resName = "Level/Elements/SpineFairyDestination";
				break;
			case ElementType.Lock:
				resName = "Level/Elements/SpineLock";
				break;
			case ElementType.PowerSupply:
				resName = "Level/Elements/PowerSupply";
				break;
			case ElementType.Lampe:
				resName = "Level/Elements/Lampe";
				break;
			case ElementType.Book:
				resName = "Level/Elements/Book";
				break;
			case ElementType.AntiqueBox:
				resName = "Level/Elements/SpineAntique";
				break;
			case ElementType.CottonCandyCreator:
				resName = "Level/Elements/CottonCandyCreator";
				break;
			case ElementType.Stone:
				resName = "Level/Elements/SpineStone";
				break;
			case ElementType.EndlessWell:
				resName = "Level/Elements/EndlessWell";
				break;
			case ElementType.FireWork:
				resName = "Level/Elements/SpineCandle";
				break;
			case ElementType.Key:
				return CreateElement<ElementKey>(model, mask);
			case ElementType.Door:
				return CreateElement<ElementDoor>(model, mask);
			case ElementType.Statue:
				return CreateElement<ElementStatue>(model, mask);
			case ElementType.Telephone:
				return CreateElement<ElementTelephone>(model, mask);
			case ElementType.Lawnmower:
				return CreateElement<ElementLawnmower>(model, mask);
			case ElementType.RedCarpetRolls:
				return CreateElement<ElementRedCarpetRolls>(model, mask);
			case ElementType.MarkedJelly:
				return CreateElement<ElementMarkedJelly>(model, mask);
			case ElementType.TrainCarriage:
				return CreateElement<ElementTrainCarriage>(model, mask);
			case ElementType.TrainTicket:
				return CreateElement<ElementTrainTicket>(model, mask);
			case ElementType.Button:
				return CreateElement<ElementButton>(model, mask);
		}

		// 通过资源名称创建对象
		GameObject elemGo = AssetUtility.InstantiatePrefab(resName);
		// The Spine child keeps the offset from the switch (zero except for Treasure), and its
		// wrapper carries the grid position.
		elemGo.name = "Spine" + model.name;
		Element element = null;

		elemGo.SetAlpha(resAlpha);
		elemGo.transform.localPosition = pos;
		elemGo.transform.localScale = new Vector3(resScale, resScale, 1);
		elemGo.transform.localEulerAngles = new Vector3(0, 0, 0);
		elemGo.StopAllActions();

		// The wrapper is named after the model and is the object the Element component lives on.
		GameObject go = new GameObject();
		go.name = model.name;
		go.transform.localPosition = new Vector3(model.col, model.row, 0);
		TransformUtil.AddChild(go.transform, elemGo.transform, false);

		// Only Fairy gets the ElementFairy subclass; every other type reaching this point gets a
		// base Element.
		if (model.type == ElementType.Fairy)
		{
			element = go.AddComponent<ElementFairy>();
		}
		else
		{
			element = go.AddComponent<Element>();
		}

		element.model = model;
		element.isGridMasked = mask;
		element.pooledObj = elemGo;

		// Books expect child 0 to hold a SkeletonAnimation whose skin becomes "brick" + color
		// number + "_0" (left unchanged when targetColor is None). Child 1 holds a TextMesh that
		// shows targetNum.
		if (model.isBook)
		{
			GameObject leftSlotGo = elemGo.transform.GetChild(0).gameObject;
			SkeletonAnimation anim = leftSlotGo.GetComponentInChildren<SkeletonAnimation>();
			if (anim != null && model.targetColor != ElementColor.None)
			{
				anim.initialSkinName = "brick" + model.targetColor.ToInt() + "_0";
			}

			GameObject rightSlotGo = elemGo.transform.GetChild(1).gameObject;
			TextMesh textMesh = rightSlotGo.GetComponentInChildren<TextMesh>();
			if (textMesh != null)
			{
				textMesh.text = model.targetNum.ToString();
			}

			// The book's art is scaled by its span relative to 3 cells. For example, colSpan 3 and
			// rowSpan 2 give X 1 × 0.61 = 0.61 and Y 0.667 × 0.61 ≈ 0.41.
			float scaleX = model.colSpan / 3.0f;
			float scaleY = model.rowSpan / 3.0f;
			elemGo.transform.localScale = new Vector3(scaleX * resScale, scaleY * resScale, 1);
		}

		// Cotton candy starts with its whole wrapper inactive.
		if (model.isCottonCandy)
		{
			go.SetActive(false);
		}

		// Sparkles are set up only for bombs that set a lead path, which means every bomb other
		// than subType 8.
		if (bombLeadParticlePath != null) {
			InitBombSparkle(bombLeadParticlePath, element);
		}

		return element;
	}

    /// <summary>
    /// Spreads the bomb's sparkle particles over its lead slots. Every grandchild under the Spine
    /// child's slots is collected first, then handed out in order to the slots chosen by subType,
    /// and the other slots are switched off. The two -1 entries match no slot index, so an unset
    /// entry hides nothing extra and activates nothing.
    /// </summary>
    private static void InitBombSparkle(string leadPath, Element bombElem) {
        int[] leadSlots = new int[] { -1, -1 };
        List<Transform> list = new List<Transform>(2);
        // bombElem sits on the wrapper, so child 0 is the Spine bomb object whose children are the
        // lead slots.
        Transform bombSlotTrans = bombElem.transform.GetChild(0);
        for (int i = 0; i < bombSlotTrans.childCount; ++i) {
            Transform leadSlotTrans = bombSlotTrans.GetChild(i);
            for (int j = 0; j < leadSlotTrans.childCount; ++j) {
                list.Add(leadSlotTrans.GetChild(j));
            }
        }
        // subType 1 keeps slots 0 and 1, 2 keeps 2 and 3, 3 keeps slot 4 and 6 keeps slot 5. Any
        // other subType keeps none, so every slot is hidden.
        int subType = bombElem.element.subType;
        if (subType == 2) {
            leadSlots[0] = 2; leadSlots[1] = 3;
        } else if (subType == 1) {
            leadSlots[0] = 0; leadSlots[1] = 1;
        } else if (subType == 3) {
            leadSlots[0] = 4;
        } else if (subType == 6) {
            leadSlots[0] = 5;
        }

        float z = 0f;
        // count advances only for kept slots. For subType 2, slot 2 receives list[0] and slot 3
        // receives list[1], so the list needs at least as many particles as there are kept slots.
        for (int i = 0, count = 0; i < bombSlotTrans.childCount; i++) {
            Transform leadSlotTrans = bombSlotTrans.GetChild(i);
            if (i == leadSlots[0] || i == leadSlots[1]) {
                // When slot 3 is reached, z becomes 1 and stays 1 for any later kept slot. For
                // subType 2 this places slot 2's sparkle at z 0 and slot 3's at z 1.
                if (i == 3) {
                    z = 1f;
                }
                // The particle is moved under its new slot and its local pose is reset, whichever
                // slot it started in.
                Transform sparkleParticle = list[count++];
                sparkleParticle.SetParent(leadSlotTrans);
                sparkleParticle.localPosition = new Vector3(0, 0, z);
                sparkleParticle.localEulerAngles = Vector3.zero;
                sparkleParticle.localScale = Vector3.one;
                if (!leadSlotTrans.gameObject.activeSelf) {
                    leadSlotTrans.gameObject.SetActive(true);
                }
            } else {
                // Slots that are not kept are deactivated. Their particles may already have been
                // moved to kept slots.
                leadSlotTrans.gameObject.SetActive(false);
            }
        }
	}

	/// <summary>
	/// 创建光路特效
	/// </summary>
	public static GameObject CreateLightRoad()
	{
		// Returns an empty "LightRoad" parent holding the pooled light effect.
		GameObject go = new GameObject();
		go.name = "LightRoad";
		GameObject light = InstantiatePrefab("Level/Road/LightRoad");
		TransformUtil.AddChild(go.transform, light.transform, false);
		return go;
	}

	/// <summary>
	/// 创建选择动画特效
	/// </summary>
	public static GameObject CreateSelectAnim()
	{
		GameObject go = new GameObject();
		go.name = "SelectAnim";
		GameObject anim = InstantiatePrefab("Level/Grid/SpineSelect");
		// Here the 0.61 scale goes on the Spine child, not the wrapper. CreateStarStampAnim does
		// the opposite.
		anim.transform.localScale = new Vector3(0.61f, 0.61f, 0.61f);
		TransformUtil.AddChild(go.transform, anim.transform, false);
		return go;
	}

	/// <summary>
	/// 通过名称创建泡泡
	/// </summary>
	/// <returns>The element.</returns>
	public static GameObject CreateBubble(bool mask)
	{
		// Bubbles use the shared Spine prefab path from GameConfig with the "Bubble" and "still"
		// animation settings. The caller receives the Spine object itself, with no wrapper or
		// component.
		string resName = Singleton<GameConfig>.Instance.GetSpineElementResName();
		float resScale = 0.61f;

		// 通过资源名称创建对象
		GameObject go = AssetUtility.InstantiatePrefab(resName);
		go.name = "SpineBubble";
		go.SetAlpha(1);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(resScale, resScale, 1);
		go.transform.localEulerAngles = new Vector3(0, 0, 0);
		go.InitSpineAnim("Bubble", "still", false);

		if (mask) {
			LevelController.Current.gridMask.MaskGameObject(go);
		} else {
			LevelController.Current.gridMask.UnmaskGameObject(go);
		}
		return go;
	}
	/// <summary>
	/// 通过名称创建障碍物
	/// </summary>
	/// <returns>The element.</returns>
	public static Obstacle CreateObstacle(ObstacleModel model, bool mask)
	{
		// Same wrapper layout as CreateElement, with an Obstacle component. Bubble obstacles share
		// GameConfig's Spine path, and an unlisted obstacle type leaves resName null.
		string resName = null;
		float resScale = 0.61f;

		switch (model.type)
		{
			case ObstacleType.Bubble:
				resName = Singleton<GameConfig>.Instance.GetSpineElementResName();
				break;
			case ObstacleType.Pretzel:
				resName = "Level/Obstacles/Pretzel";
				break;
			case ObstacleType.Chain:
				resName = "Level/Obstacles/SpineChain";
				break;
			case ObstacleType.Container:
				resName = "Level/Obstacles/Container";
				break;
			case ObstacleType.IceBlock:
				resName = "Level/Obstacles/IceBlock";
				break;
		}

		// 通过资源名称创建对象
		GameObject elemGo = AssetUtility.InstantiatePrefab(resName);
		elemGo.name = "Spine" + model.name;
		elemGo.SetAlpha(1);
		elemGo.transform.localPosition = new Vector3(0, 0, 0);
		elemGo.transform.localScale = new Vector3(resScale, resScale, 1);
		elemGo.transform.localEulerAngles = new Vector3(0, 0, 0);

		GameObject go = new GameObject();
		go.name = model.name;
		go.transform.localPosition = new Vector3(model.col, model.row, 0);
		TransformUtil.AddChild(go.transform, elemGo.transform, false);
		Obstacle obstacle = go.AddComponent<Obstacle>();
		obstacle.model = model;
		obstacle.isGridMasked = mask;
		obstacle.pooledObj = elemGo;
		return obstacle;
	}

	/// <summary>
	/// Creates the sprite cache on first access, so it costs nothing until a require image is asked
	/// for.
	/// </summary>
	static Dictionary<string, Sprite> PreLoadSpriteDict
	{
		get
		{
			if (s_preloadSpriteDict == null)
			{
				s_preloadSpriteDict = new Dictionary<string, Sprite>();
			}
			return s_preloadSpriteDict;
		}
	}
	/// <summary>
	/// 创建有目标前题的图片
	/// </summary>
	/// <param name="name">图片名称</param>
	public static Sprite CreateRequireImage(string name, bool check = true)
	{
		// Require images are read from the SpriteRenderer of a prefab under "Requires/", without
		// instantiating it.
		string resName = "Requires/" + name;

		Sprite sprite;
		// A cache hit skips Resources.Load. Each path is loaded at most once while it stays
		// cached.
		if (PreLoadSpriteDict.TryGetValue(resName, out sprite))
		{
			return sprite;
		}

		// 通过资源名称创建对象
		GameObject go = Resources.Load<GameObject>(resName);
		// With check true, a missing prefab returns null and nothing is cached, so the next call
		// tries the load again.
		if (check && go == null)
		{
			return null;
		}

		sprite = go.GetComponent<SpriteRenderer>().sprite;
		// Add is safe here because the lookup above has just missed this key.
		PreLoadSpriteDict.Add(resName, sprite);
		return sprite;
	}

	/// <summary>
	/// 通过图片名创建图片实例
	/// </summary>
	/// <param name="name">图片名称</param>
	/// <param name="scale">img.size</param>
	public static GameObject CreateImageGameObject(string name, float scale)
	{
		// The wrapper carries the scale, so the child prefab appears scaled by scale on all three
		// axes.
		string strName = string.Empty + name;

		GameObject go = new GameObject();
		go.name = strName;
		go.transform.localScale = Vector3.one * scale;

		GameObject imgGo = AssetUtility.InstantiatePrefab(strName);
		imgGo.transform.localPosition = new Vector3(0, 0, 0);

		TransformUtil.AddChild(go.transform, imgGo.transform, false);
		return go;
	}

	/// <summary>
	/// 创建引导图片
	/// </summary>
	/// <param name="name">图片名称</param>
	public static Sprite CreateTutorImage(string name)
	{
		// Returns null when the "Tutorial/" prefab is missing or has no SpriteRenderer.
		GameObject prefab = Resources.Load<GameObject>("Tutorial/" + name);
		if (prefab == null)
		{
			return null;
		}
		SpriteRenderer spriteRenderer = prefab.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null)
		{
			return null;
		}
		return spriteRenderer.sprite;
	}

	/// <summary>
	/// 创建图标图片
	/// </summary>
	/// <param name="name">图片名称</param>
	public static Sprite CreateIconImage(string name)
	{
		// Reads the sprite from a UI Image on a prefab under "IconPrefabs/". Returns null when
		// either the prefab or the Image is missing.
		GameObject prefab = Resources.Load<GameObject>("IconPrefabs/" + name);
		if (prefab == null)
		{
			return null;
		}

		Image img = prefab.GetComponent<Image>();
		if (img == null)
		{
			return null;
		}
		return img.sprite;

	}

	/// <summary>
	/// 创建奖励动画物体
	/// </summary>
	/// <returns>奖励动画物体.</returns>
	public static GameObject CreateRewardItem(SystemAwardItem item, Transform parent)
	{

		// Reward items always come from Resources and are instantiated directly, never through the
		// pool.
		string path = "UIRewardAnimation/RewardItem";

		string customCurveName, customParticleName;
		// Energy and unlimited energy fly on the heart curve with the heart particle. Diamonds
		// leave the curve null and use the gold particle. Every other type uses the ice-cream
		// curve with the gold particle.
		switch (item.type) {
		case SysteItemType.Energy:
		case SysteItemType.UnlimitEnergy:
			customCurveName = "Heart_flying";
			customParticleName = "Effects/Particle/Gold/Heart_flying_Particle";
			break;
		case SysteItemType.Diamond:
			customCurveName = null;
			customParticleName = "Effects/Particle/Gold/Gold_flying_y";
			break;
		default:
			customCurveName = "IceCreamProp_Fly";
			customParticleName = "Effects/Particle/Gold/Gold_flying_y";
			break;
		}

		// A missing prefab is logged and gives null, before any instance is made.
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null) {
			MTDebug.LogError("[AssetUtility] RewardItem is null.");
			return null;
		}

		GameObject itemObj = GameObject.Instantiate(prefab);
		if (parent != null) {
			// Passing false keeps the prefab's local layout under the new parent rather than its
			// world pose.
			itemObj.transform.SetParent(parent, false);
		}
		
		// Assumes the first Image, Text and FlyProp found in the children are the icon, the count
		// label and the flight driver.
		Image icon = itemObj.GetComponentInChildren<Image>();
		icon.sprite = CreateSystemItem(item.type, item.subType);
		Text num = itemObj.GetComponentInChildren<Text>();
		num.text = item.numToString();
		FlyProp flyProp = itemObj.GetComponentInChildren<FlyProp>();
		flyProp.item = item;
		flyProp.customCurve = customCurveName;
		flyProp.customParticle = customParticleName;
		return itemObj;
	}

	/// <summary>
	/// Splits a system id into a main type and a subtype through UserModel, then resolves the icon
	/// with the overload below.
	/// </summary>
	public static Sprite CreateSystemItem(string systemId) {
		SysteItemType type;
		object subType = null;
		UserModel.GetTypeBySystemId(systemId, out type, out subType);

		return CreateSystemItem(type, subType);
	}
	/// <summary>
	/// Picks the icon sprite for an item type. Types not handled here return null.
	/// </summary>
	public static Sprite CreateSystemItem(SysteItemType mainType, object subType) {
		if (mainType == SysteItemType.Diamond) {
			return CreateDiamondImage();
		} else if (mainType == SysteItemType.Prop) {
			// subType may arrive as a boxed int or as the enum value itself, and both forms are
			// accepted for props and start props.
			if (subType is int) {
				return CreateGamePropImage((PropsType)((int)subType));
			} else {
				return CreateGamePropImage((PropsType)subType);
			}
		} else if (mainType == SysteItemType.StartProp) {
			if (subType is int) {
				return CreateStartPropImage((StartPropType)((int)subType));
			} else {
				return CreateStartPropImage((StartPropType)subType);
			}
		} else if (mainType == SysteItemType.Energy) {
			return CreateHeartImage();
		} else if (mainType == SysteItemType.Star) {
			return CreateStarImage();
		} else if (mainType == SysteItemType.Skin) {
			// For skins, subType must be the skin id string. Its icon name is then looked up in
			// SkinConfig.Current and loaded from the skin icon bundle.
			SkinConfigItem conf = SkinConfig.Current.GetItem((string)subType);
			return CreateSkinImage(conf.icon);
		} else if (mainType == SysteItemType.UnlimitEnergy) {
			return CreateUnlimitedEnergyImage();
		}
		return null;
	}

	public static Sprite CreatePreLevelGroupIcon() {
		return CreateIcon("Prelevel_Boosters_Group");
	}
    
    /// <summary>
    /// Returns the pending load request at once. Callers read its asset only after the request has
    /// finished.
    /// </summary>
    public static ResourceRequest CreateLocalMailPhoto(string name)
    {
        return Resources.LoadAsync($"LocalMailPhotos/{name}");
    }

    /// <summary>
    /// Every plain icon lives under "Icons/". The diamond, heart, star, unlimited-energy and prop
    /// helpers below only prefix or name the file.
    /// </summary>
    public static Sprite CreateIcon(string name) {
		return Resources.Load<Sprite>(string.Format("Icons/{0}", name));
	}

	/// <summary>
	/// Task icons are loaded by full asset path from the AssetBundle manager, not from Resources.
	/// </summary>
	public static Sprite CreateTaskIcon(string name) {
		return Singleton<AssetBundleManager>
			.Instance.LoadAsset<Sprite>(string.Format("Assets/Art/AbResources/HopUI/TaskIcons/{0}.png", name));
	}

	public static Sprite CreateEditorViewIcon(string name) {
		return Singleton<AssetBundleManager>
			.Instance.LoadAsset<Sprite>(string.Format("Assets/Art/AbResources/HopEnv/UI/SkinEdit/{0}.png", name));
	}

	public static Sprite CreateEditorBubble(bool isEditor = false) {
		var name = "Assets/Art/AbResources/HopEnv/UI/SkinEdit/articleLabelBg.png";
		if (isEditor) {
			return Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>(name);
		} else {
			return Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>(name);
		}
	}

	public static Sprite CreateDiamondImage() {
		return CreateIcon("Gold");
	}

	public static Sprite CreateHeartImage() {
		return CreateIcon("Heart");
	}

	public static Sprite CreateStarImage() {
		return CreateIcon("Star");
	}

	public static Sprite CreateUnlimitedEnergyImage() {
		return CreateIcon("UnlimitedEnergy");
	}

	/// <summary>
	/// Skin icons come from the bundle by "&lt;skinName&gt;.png" under the SkinIcons folder.
	/// </summary>
	public static Sprite CreateSkinImage(string skinName) {
		return Singleton<AssetBundleManager>
			.Instance.LoadAsset<Sprite>(string.Format("Assets/Art/AbResources/HopUI/SkinIcons/{0}.png", skinName));
	}

	/// <summary>
	/// The icon name is "Prop" followed by the enum member's name. StartProp icons follow the same
	/// pattern.
	/// </summary>
	public static Sprite CreateGamePropImage(PropsType type) {
		return CreateIcon("Prop" + type.ToString());
	}

	public static Sprite CreateStartPropImage(StartPropType type) {
		return CreateIcon("StartProp" + type.ToString());
	}

	/// <summary>
	/// 通过对象池创建关卡连击框
	/// </summary>
	/// <returns></returns>
	public static ComboAnim CreateComboAnim()
	{
		// Returns null when the combo prefab cannot be loaded or has no ComboAnim.
		GameObject go = InstantiatePrefab("Level/Grid/SpineCombo");
		if(go != null){
			return go.GetComponent<ComboAnim>();
		}
		return null;
	}

	public static GameObject CreateStarStampAnim()
	{
		GameObject obj = new GameObject();
		obj.name = "StarStamp";
		GameObject anim = InstantiatePrefab("Level/Grid/StarStamp");
		// The 0.61 scale is put on the wrapper, so the stamp is scaled through its parent.
		obj.transform.localScale = new Vector3(0.61f, 0.61f, 0.61f);
		TransformUtil.AddChild(obj.transform, anim.transform, false);
		return obj;
	}

	public static CurveTemplate CreateCurveTemplate(string name)
	{
		GameObject go = InstantiatePrefab("CurveTemplate/" + name);
		// Renaming ensures the returned object carries the template's name.
		go.name = name;
		return go.GetComponent<CurveTemplate>();
	}

	public static GameObject CreateMixedCartoonCustomerProp(MixedCustomerType type)
	{
		string path = "Level/CartoonCustomer/";
		// The prefab name is the type's name in lower case plus "Prop", under
		// "Level/CartoonCustomer/".
		string typeString = type.ToString().ToLower() + "Prop";
		path += typeString;
		GameObject result = InstantiatePrefab(path);
		return result;
	}

	/// <summary>
	/// Builds a throwaway, unmasked view of a level target for flying animations. A fresh model is
	/// made for the element, obstacle or addition type named in target.subType and handed to the
	/// matching creator. Any type with no case here returns null.
	/// </summary>
	public static GameObject CreateFlyingTargetByTargetModel(TargetModel target, ElementModel originalElem = null) {
		if (target.type == ItemType.Element) {
			ElementType type = (ElementType)target.subType;
			ElementModel elemModel = null;
			switch (type) {
			case ElementType.Jelly:
				elemModel = ElementModel.CreateJelly(target.color);
				break;
			case ElementType.MarkedJelly:
				elemModel = ElementModel.CreateMarkedJelly(target.color);
				break;
			case ElementType.FireWork:
				elemModel = ElementModel.CreateFireWork(0);
				break;
			case ElementType.FlyMob:
				elemModel = ElementModel.CreateFlyMob(target.color);
				break;
			case ElementType.CupCake:
				elemModel = ElementModel.CreateCupCake();
				break;
			case ElementType.Waffle:
				elemModel = ElementModel.CreateWaffle(1);
				break;
			case ElementType.Button:
				elemModel = ElementModel.CreateButtonElement( 1);
				break;
			case ElementType.Alternater:
				elemModel = ElementModel.CreateAlternater( 1);
				break;
			// Endless wells fly as the MusicNote prefab itself, returned as it comes, without any
			// element model.
			case ElementType.EndlessWell:
				GameObject go = AssetUtility.InstantiatePrefab("Level/Elements/MusicNote");
				return go;
			case ElementType.MusicNote:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			// Umbrella, Climber and Lawnmower copy subtype, color or direction from originalElem,
			// so a caller targeting them must pass the element it came from.
			case ElementType.Umbrella:
				elemModel = new ElementModel(type,originalElem.subType,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Climber:
				elemModel = new ElementModel(type,0,originalElem.color,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.CuckooClock:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Table:
				elemModel = new ElementModel(type,0,ElementColor.None,0,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Door:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Statue:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Lamp:
				elemModel = new ElementModel(type,0,ElementColor.None,0,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Telephone:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			case ElementType.Lawnmower:
				elemModel = new ElementModel(type,0,originalElem.color,1,1,1,ElementColor.None,0,0,originalElem.direction);
				break;
			case ElementType.TrainCarriage:
				elemModel = new ElementModel(type,0,ElementColor.None,1,1,1,ElementColor.None,0,0,Direction.None);
				break;
			}
			// A null model here falls through the obstacle and addition checks, and those cannot
			// match because target.type is Element, so the call ends with null.
			if (elemModel != null) {
				return CreateElement(elemModel, false).gameObject;
			}
		}

		// Only pretzel obstacles are handled; other obstacle targets return null.
		if (target.type == ItemType.Obstacle) {
			ObstacleType type = (ObstacleType)target.subType;
			ObstacleModel obstacleModel = null;
			switch (type) {
			case ObstacleType.Pretzel:
				obstacleModel = ObstacleModel.CreatePretzel();
				break;
			}
			if (obstacleModel != null) {
				return CreateObstacle(obstacleModel, false).gameObject;
			}
		}

		// Only the Tiles and RedCarpet additions are built, both through the model factory.
		if (target.type == ItemType.Addition) {
			AdditionType type = (AdditionType)target.subType;
			AdditionModel addModel = null;
			switch (type) {
			case AdditionType.Tiles:
				addModel = AdditionModel.Factory.Create(type);
				break;
			case AdditionType.RedCarpet:
				addModel = AdditionModel.Factory.Create(type);
				break;
			}
			if (addModel != null) {
				Addition addition = CreateAddition(addModel, false);
				// The flying-trail particle is attached at the addition's origin with identity
				// rotation and unit scale, so it travels with the addition.
				GameObject animObj = InstantiatePrefab("Effects/Particle/target/target_flying2");
				animObj.transform.SetParent(addition.transform);
				animObj.transform.localPosition = Vector3.zero;
				animObj.transform.localScale = Vector3.one;
				animObj.transform.localRotation = Quaternion.identity;
				return addition.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Loads the effect from "Effects/Spine/" and starts the Spine animation of the same name.
	/// </summary>
	public static GameObject CreateUsePropAnim(string name) {
		GameObject anim = InstantiatePrefab("Effects/Spine/" + name);
		anim.ShowSpineAnim(name, false, 0);
		return anim;
	}

    /// <summary>
    /// Curtains and the fairy entrance are loaded from Resources and instantiated directly,
    /// bypassing the pool.
    /// </summary>
    public static GameObject CreateLevelBgCurtains()
    {
        GameObject bgObj= Resources.Load<GameObject>("Level/Bg/Curtains"); ;
        GameObject curtains=GameObject.Instantiate(bgObj);
        return curtains;
    }

	public static GameObject CreateFairyEnter()
	{
		GameObject bgObj= Resources.Load<GameObject>("Level/Bg/fairy_Enter"); ;
		GameObject curtains=GameObject.Instantiate(bgObj);
		return curtains;
	}

	#region 预载物品表(得到优化性能)
	/// <summary>
	/// Rebuilt on every RefreshPreloadList call. It holds each resource path wanted for the current
	/// level, paired with its count from the source tables.
	/// </summary>
	public static Dictionary<string, int> currPreloadDict = new Dictionary<string, int>();
	/// <summary>
	/// Always merged first, even when no level config is given.
	/// </summary>
	public static Dictionary<string, int> globalPreloadDict = new Dictionary<string, int>(){
		{"CurveTemplate/window1_in", 10},
		{"CurveTemplate/window1_out", 10},
		{"CurveTemplate/window2_in", 3},
		{"CurveTemplate/window2_out", 3},
		{"CurveTemplate/YunSlideDown", 1},
		{"CurveTemplate/YunSlideUp", 1},
		{"CurveTemplate/popupJellyCurve_in", 1},
		{"CurveTemplate/popupJellyCurve_out", 1}
	};
	public static Dictionary<string, int> lvPreloadDictCake = new Dictionary<string, int>(){
		{"Effects/Particle/cake/cake_break", 20},
	};
	public static Dictionary<string, int> lvPreloadDictCookie = new Dictionary<string, int>(){
		{"Effects/Particle/Pretzel/pretzel_break", 20},
	};
	public static Dictionary<string, int> lvPreloadDictTeleporter = new Dictionary<string, int>(){
		{"Effects/Particle/Teleporters/Teleporters_htn", 4},
		{"Effects/Particle/Teleporters/Teleporters_top", 4},
	};
	public static Dictionary<string, int> lvPreloadDictIce = new Dictionary<string, int>(){
		{"Effects/Particle/ice_layer/ice_layer_break", 20},
	};
	public static Dictionary<string, int> lvPreloadEnvelop = new Dictionary<string, int>(){
		{"Effects/Particle/target/target_flying2_xin", 2},
		{"Effects/Particle/target/target_flying_xin", 2}
	};
	public static Dictionary<string, int> lvPreloadDictWaffle = new Dictionary<string, int>(){
		{"Effects/Particle/Waffle/waffle1_break", 10},
		{"Effects/Particle/Waffle/waffle4_2_break", 10},
		{"Effects/Particle/Waffle/waffle5_break", 10},
		{"Effects/Particle/Waffle/waffle6_break", 10},
	};
	public static Dictionary<string, int> lvPreloadDictMiceHolder = new Dictionary<string, int>(){
		{"Effects/Particle/MiceBox_broken/MiceBox_broken", 5},
	};
	public static Dictionary<string, int> lvPreloadDictAntiqueBox = new Dictionary<string, int>(){
		{"Effects/Particle/antiquebox/antiquebox_break1", 5},
		{"Effects/Particle/antiquebox/antiquebox_break2_has", 5},
		{"Effects/Particle/antiquebox/antiquebox_break4_3", 5},
		{"Effects/Particle/antiquebox/antiquebox_break5", 5},
	};
	public static Dictionary<string, int> lvPreloadDictAngryBirds = new Dictionary<string, int>(){
		{"Effects/Particle/angry_birds/angry_birds_strike", 10},
		{"Effects/Particle/angry_birds/angry_birds_break", 10},
		{"Effects/Particle/angry_birds/angry_birds_flying", 10},
	};
	public static Dictionary<string, int> lvPreloadDictDyerug = new Dictionary<string, int>(){
		{"Effects/Particle/dye_rug/dye_rug_1", 3},
		{"Effects/Particle/dye_rug/dye_rug_2", 3},
		{"Effects/Particle/dye_rug/dye_rug_3", 3},
		{"Effects/Particle/dye_rug/dye_rug_4", 3},
		{"Effects/Particle/dye_rug/dye_rug_5", 3},
	};
	public static Dictionary<string, int> lvPreloadDictCommon = new Dictionary<string, int>(){
		{"Level/Grid/SpineCombo", 1},
		{"Effects/Particle/bomb/bomb", 5},
		{"Effects/Particle/move_combination/move_combination_1", 5},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_yuansu_1_a", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_yuansu_1_b", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_zhadan_1_a", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_zhadan_1_b", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_yuansu_2", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_yuansu_3", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_yuansu_4", 20},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_zhadan_4", 20},
		{"Effects/Spine/SpecialEffect/ColorBomb_yuansu", 5},
		{"Effects/Spine/SpecialEffect/ColorBomb_zha", 5},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_1_a", 3},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_1_b", 3},
		{"Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_2", 3},
		{"Effects/Spine/SpecialEffect/ColorBomb_ColorBomb", 1},
		{"Effects/Particle/target/arrived_target", 3},
		{"Effects/Particle/target/target_flying", 6},
		{"Effects/Particle/target/target_flying2", 6},
		{"Effects/Particle/item_highlight/item_highlight", 1},
		{"Effects/Spine/item0", 1},
		{"Effects/Particle/item0/item0", 1},
		{"Effects/Particle/brick_change/brick_move", 1},
		{"Effects/Particle/brick_change/brick_move_0", 1},
		{"Effects/Particle/brick_eliminate/brick1_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick2_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick3_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick4_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick5_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick6_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick7_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick8_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick9_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick10_eliminate", 5},
		{"Effects/Particle/brick_eliminate/brick11_eliminate", 5},
		{"Effects/Particle/number/+5", 1},
		{"Effects/Particle/number/fly_number", 1},
		{"Effects/Particle/number/arrived_number", 1},
		{"Effects/Spine/number", 1},
		{"Effects/Particle/Gold/Gold_flying", 5},
		{"Effects/Particle/Gold/Gold_arrived", 5},
		{"Effects/Spine/Gold", 5},
		{"Effects/Spine/Gold2", 10},
		{"Effects/Particle/Gold/Star_flying_y", 1},
		{"Effects/Particle/Gold/Gold_flying_y", 10},
		{"Effects/Particle/explode_striped_hop/zha_shizi", 6},
		{"Effects/Particle/explode_striped_hop/zha_5x5_z", 3},
		{"Effects/Particle/explode_striped_hop/zha_shu", 4},
		{"Effects/Particle/explode_striped_hop/zha_heng", 4},
		{"Effects/Particle/progressUI/progress_flying_hua", 1},
		{"Effects/Particle/progressUI/progress_hua", 1},
	};
	/// <summary>
	/// Copies every entry of dict2 into dict1 with Add, so a path already in dict1 makes Add throw.
	/// The tables merged into currPreloadDict therefore must not share any path.
	/// </summary>
	public static void UnionPreloadListDict(Dictionary<string, int> dict1, Dictionary<string, int> dict2) {
		Dictionary<string, int>.Enumerator enumer = dict2.GetEnumerator();
		while (enumer.MoveNext()) {
			dict1.Add(enumer.Current.Key, enumer.Current.Value);
		}
	}
	/// <summary>
	/// Clears currPreloadDict and rebuilds it. The global table always goes in; for a level, the
	/// common table is added, and then one table for each feature found in the level's cells and
	/// collections. For example, a level with a waffle element and a pretzel obstacle gets global +
	/// common + waffle + cookie.
	/// </summary>
	public static void RefreshPreloadList(GridConfig conf, bool opt) {
		currPreloadDict.Clear();
		UnionPreloadListDict(currPreloadDict, globalPreloadDict);

		#region 处理关卡特例
		// A null config leaves only the global entries in place.
		if (conf == null) {
			return;
		}
		// The common table goes in for every level before the per-feature scan.
		UnionPreloadListDict(currPreloadDict, lvPreloadDictCommon);

		bool isIce = false,
			isTeleporter = false,
			isConveyor = false,
			isPretzel = false,
			isDyerug = false,
			isAngryBirds = false,
			isWaffle = false,
			isMiceHolder = false,
			isCake = false,
			isAntiqueBox = false,
			isEditEnvelop = false;

		// Each flag only ever changes from false to true, so a feature found in many cells still
		// merges its table just once, and Add meets no duplicate.
		List<List<CellConfig>> cells = conf.cells;
		for (int i = 0; i < cells.Count; i++) {
			List<CellConfig> row = cells[i];
			for (int j = 0; j < row.Count; j++) {
				CellConfig one = row[j];
				// Empty cells are stored as null and skipped.
				if (one == null) {
					continue;
				}
				if (one.addition != null && one.addition.type == AdditionType.IceLayer) {
					isIce = true;
				}
				if (one.conveyor != null) {
					isConveyor = true;
				}
				if (one.dyeRug != null) {
					isDyerug = true;
				}
				if (one.element != null) {
					if (one.element.type == ElementType.FireWork) {
						isAngryBirds = true;
					}
					if (one.element.type == ElementType.Waffle) {
						isWaffle = true;
					}
					if (one.element.type == ElementType.MiceBox) {
						isMiceHolder = true;
					}
					if (one.element.type == ElementType.CupCake) {
						isCake = true;
					}
					if (one.element.type == ElementType.AntiqueBox) {
						isAntiqueBox = true;
					}
				}
				if (one.obstacle != null && one.obstacle.type == ObstacleType.Pretzel) {
					isPretzel = true;
				}
				if (one.teleporterId > 0) {
					isTeleporter = true;
				}
			}
		}
		// A ToyUnicorn collection is what pulls in the envelope flight effects.
		for (int i = 0; i < conf.collections.Count; i++) {
			if (conf.collections[i].type == CollectionType.ToyUnicorn) {
				isEditEnvelop = true;
			}
		}
		// Each flagged feature adds exactly one table. None of these tables share a path with the
		// global or common tables or with each other.
		if (isEditEnvelop) {
			UnionPreloadListDict(currPreloadDict, lvPreloadEnvelop);
		}

		if (isIce) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictIce);
		}
		if (isDyerug) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictDyerug);
		}
		if (isAngryBirds) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictAngryBirds);
		}
		if (isWaffle) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictWaffle);
		}
		if (isMiceHolder) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictMiceHolder);
		}
		if (isPretzel) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictCookie);
		}
		if (isTeleporter) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictTeleporter);
		}
		
		if (isCake) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictCake);
		}

		if (isAntiqueBox) {
			UnionPreloadListDict(currPreloadDict, lvPreloadDictAntiqueBox);
		}
		#endregion
	}
	#region Normal Spine
	public static Dictionary<string, string> sortingLayerDict = new Dictionary<string, string>();
	public static Dictionary<string, Vector3> scaleDict = new Dictionary<string, Vector3>();
	public static Dictionary<string, Quaternion> rotateDict = new Dictionary<string, Quaternion>();
	#endregion
	public static GameObject CreateSpineRewardAnimationObj(string name) {
		return InstantiatePrefab("UIRewardAnimation/" + name);
	}

	public static Sprite CreateMultiLangSprite(string path) {
		return Resources.Load<Sprite>(path);
	}

	/// <summary>
	/// The character prefab is named by its full asset path, so LoadAsset tries the bundle when it
	/// knows that path and otherwise falls back to Resources with the same string. Returns null on
	/// failure, or the SkeletonGraphic of the object renamed to id.
	/// </summary>
	public static SkeletonGraphic CreateCharacterSkeletonGraphic(string id) {
		var go = InstantiatePrefab(string.Format("Assets/Art/AbResources/HopUI/Character/{0}/Spine.prefab", id));
		if (go == null) {
			return null;
		}
		go.name = id;
		return go.GetComponent<SkeletonGraphic>();
	}
	#endregion

	public static CurtainView CreateCurtain(CurtainModel model)
	{
		GameObject go = InstantiatePrefab("Level/Elements/SpineCurtain");
		go.name = "Curtain";
		CurtainView view = go.GetComponent<CurtainView>();
		// The view lives on the pooled object itself, so it is moved directly to (col, row)
		// without a wrapper.
		view.transform.localPosition = new Vector3(model.col, model.row, 0);
		view.model = model;
		return view;
	}
}
