/*
 * Spawns and drives the ambient animals of one map region. Awake indexes the bird, butterfly and
 * bee points found under the holder objects. Start instantiates the configured numbers of birds,
 * butterflies and bees, and LateUpdate steps every tracked animal each frame while the map scene
 * is active. The animals call back into the GetRandom…Point methods to choose each next
 * destination, and into RemoveMapBird when a bird lands on the south point. One shared pause flag
 * decides whether newly spawned animals start active and whether they move.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAnimalArea : MonoBehaviour
{
    /// <summary>
    /// Start walks this list in order from a random offset, so default birds of the three types
    /// come out as evenly as birdCount allows.
    /// </summary>
    public static List<BirdType> defaultBirdTypes = new List<BirdType> { BirdType.GraySparrow, BirdType.BlueSparrow, BirdType.YellowSparrow };

    /// <summary>
    /// When set, UpdateActive shows the area only once the user's task with this id has status
    /// Finish; an empty or null id keeps the area always shown.
    /// </summary>
    public string TaskId;

    /// <summary>
    /// Destination that BirdsFlyToSouth assigns. GetRandomMapBirdPoint never returns it, and a bird
    /// whose flight ends here is removed through RemoveMapBird.
    /// </summary>
    public MapBirdPoint southPoint;
    public Transform birdsHolder;
    public int birdCount;

    public Transform butterflysHolder;
    public int butterflyCount;

    public Transform beeHolder;
    public int beeCount;

    public GameObject terrestrialAnimalsHolder;

    private bool _pause;
    /// <summary>
    /// A point appears once under every type in its targetBirdTypes, so one point can serve several
    /// bird types.
    /// </summary>
    private Dictionary<BirdType, List<MapBirdPoint>> _mapBirdPoints = new Dictionary<BirdType, List<MapBirdPoint>>();
    private List<MapBird> _mapBirds = new List<MapBird>();
    /// <summary>
    /// Birds spawned with the BonusLevel source are also kept in _mapBirds; this second list lets
    /// DestroyBonusBirds clear just them in one pass.
    /// </summary>
    private List<MapBird> _bounsMapBirds = new List<MapBird>();

    private MapButterflyPoint[] _mapButterflyPoints;
    private List<MapButterfly> _mapButterflys = new List<MapButterfly>();

    private MapBeeFlyPoint[] _mapBeeFlyPoints;
    private List<MapBee> _mapBees = new List<MapBee>();

    private MapTerrestrialAnimal[] _mapTerrestrialAnimals;

    /// <summary>
    /// Runs before Start, so the point tables are filled before any animal is spawned and asks the
    /// area for a destination.
    /// </summary>
    private void Awake()
    {
        // With no bird holder the table stays empty, and AddMapBird then refuses every type.
        if (birdsHolder != null)
        {
            MapBirdPoint[] mapBirdPoints = birdsHolder.GetComponentsInChildren<MapBirdPoint>();
            foreach (var item in mapBirdPoints)
            {
                foreach (var type in item.targetBirdTypes)
                {
                    if (!_mapBirdPoints.ContainsKey(type))
                    {
                        _mapBirdPoints.Add(type, new List<MapBirdPoint>());
                    }

                    _mapBirdPoints[type].Add(item);
                }
            }
        }


        if (butterflysHolder != null)
        {
            _mapButterflyPoints = butterflysHolder.GetComponentsInChildren<MapButterflyPoint>();
        }

        if (beeHolder != null)
        {
            _mapBeeFlyPoints = beeHolder.GetComponentsInChildren<MapBeeFlyPoint>();
        }

        // Terrestrial animals are never spawned here; the ones already placed under the holder are
        // only collected so they can be stepped and paused.
        if (terrestrialAnimalsHolder != null)
        {
            _mapTerrestrialAnimals = terrestrialAnimalsHolder.GetComponentsInChildren<MapTerrestrialAnimal>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Example with the three default types, a random start of 1 and birdCount 4: indices 1, 2,
        // 0, 1 give BlueSparrow, YellowSparrow, GraySparrow, BlueSparrow.
        var defaultTypeIndex = Random.Range(0, defaultBirdTypes.Count);
        for (int i = 0; i < birdCount; i++)
        {
            AddMapBird(defaultBirdTypes[defaultTypeIndex++ % defaultBirdTypes.Count], MapAnimalGenerateSource.Default);
        }

        for (int i = 0; i < butterflyCount; i++)
        {
            AddMapButterfly();
        }

        for (int i = 0; i < beeCount; i++)
        {
            AddMapBee();
        }
    }

    /// <summary>
    /// DestroyImmediate removes each bird within this call, and the null check skips entries whose
    /// game object Unity has already destroyed.
    /// </summary>
    public void DestroyBonusBirds()
    {
        for (int i = 0; i < _bounsMapBirds.Count; i++)
        {
            if (_bounsMapBirds[i] != null)
            {
                _mapBirds.Remove(_bounsMapBirds[i]);
                DestroyImmediate(_bounsMapBirds[i].gameObject);
            }
        }

        _bounsMapBirds.Clear();
    }

    /// <summary>
    /// Logs and returns null when no point accepts birdType, because such a bird could never pick a
    /// destination. Otherwise the bird is parented under birdsHolder, initialised with this area
    /// and starts hidden if the area is paused.
    /// </summary>
    public MapBird AddMapBird(BirdType birdType, MapAnimalGenerateSource source)
    {
        if (!_mapBirdPoints.ContainsKey(birdType))
        {
            MTDebug.LogError("[MapAnimalArea]AddMapBird:birdType = " + birdType + ", name = " + gameObject.name);
            return null;
        }

        // The prefab is chosen by the enum name, so each BirdType needs a matching MapBird_
        // prefab.
        string prefab = string.Format("Assets/Art/AbResources/HopEnv/Default/MapBird_{0}.prefab", birdType);
        MapBird bird = AssetUtility.InstantiatePrefab(prefab).GetComponent<MapBird>();

        QuabeRex.Utils.TransformUtil.AddChild(birdsHolder, bird.transform, false);
        bird.Init(this, birdType, source);
        _mapBirds.Add(bird);
        if (source == MapAnimalGenerateSource.BonusLevel)
        {
            _bounsMapBirds.Add(bird);
        }

        bird.gameObject.SetActive(!_pause);
        return bird;
    }

    public void RemoveMapBird(MapAnimalGenerateSource source)
    {
        // Walks backwards because the overload below removes from this same list; a forward walk
        // would skip the element after each removal.
        for (int i = _mapBirds.Count - 1; i > -1; i--)
        {
            if (_mapBirds[i].MapAnimalGenerateSource == source)
            {
                RemoveMapBird(_mapBirds[i]);
            }
        }
    }

    public void RemoveMapBird(MapBird bird)
    {
        // Destroys only birds this area still tracks, so a second call for the same bird does
        // nothing.
        if (_mapBirds.Remove(bird))
        {
            GameObject.Destroy(bird.gameObject);
        }
    }

    private void AddMapButterfly()
    {
        // At most one butterfly per point: once the count equals the number of points, this logs
        // and spawns nothing.
        if (_mapButterflyPoints != null && _mapButterflyPoints.Length == _mapButterflys.Count)
        {
            MTDebug.LogError("[MapAnimalArea]AddMapButterfly: _mapButterflyPoints = " + _mapButterflyPoints + ", _mapButterflyPoints.Length = " + _mapButterflyPoints.Length + ", name = " + gameObject.name);
            return;
        }
        string prefab = string.Format("Assets/Art/AbResources/HopEnv/Default/MapButterfly.prefab");
        MapButterfly butterfly = AssetUtility.InstantiatePrefab(prefab).GetComponent<MapButterfly>();

        QuabeRex.Utils.TransformUtil.AddChild(butterflysHolder, butterfly.transform, false);
        butterfly.Init(this);
        _mapButterflys.Add(butterfly);
        butterfly.gameObject.SetActive(!_pause);
    }

    private void AddMapBee()
    {
        // The same cap applies to bees: one bee per fly point.
        if (_mapBeeFlyPoints != null && _mapBeeFlyPoints.Length == _mapBees.Count)
        {
            MTDebug.LogError("[MapAnimalArea]AddMapBee: _mapBeeFlyPoints = " + _mapBeeFlyPoints + ", _mapBeeFlyPoints.Length = " + _mapBeeFlyPoints.Length + ", name = " + gameObject.name);
            return;
        }
        string prefab = string.Format("Assets/Art/AbResources/HopEnv/Default/MapBee.prefab");
        MapBee bee = AssetUtility.InstantiatePrefab(prefab).GetComponent<MapBee>();

        QuabeRex.Utils.TransformUtil.AddChild(beeHolder, bee.transform, false);
        bee.Init(this);
        _mapBees.Add(bee);
        bee.gameObject.SetActive(!_pause);
    }

    /// <summary>
    /// Only sets the pending destination. Each bird uses it in its next Fly, which starts when the
    /// bird is free or when it is tapped or touched on the ground.
    /// </summary>
    public void BirdsFlyToSouth(MapAnimalGenerateSource source)
    {
        foreach (var bird in _mapBirds)
        {
            if (bird.MapAnimalGenerateSource == source)
            {
                bird.NextMapBirdPoint = southPoint;
            }
        }
    }

    /// <summary>
    /// Starts the scan at a random index, walks to the end and then wraps to the start, returning
    /// the first point that is neither ignore nor southPoint. If no point qualifies, it returns
    /// ignore. Example: with four points, a start of 2 and ignore at index 2, it returns index 3.
    /// birdType must already be a key; AddMapBird checks this before a bird exists.
    /// </summary>
    public MapBirdPoint GetRandomMapBirdPoint(MapBirdPoint ignore, BirdType birdType)
    {
        int index = Random.Range(0, _mapBirdPoints[birdType].Count);
        for (int i = index; i < _mapBirdPoints[birdType].Count; i++)
        {
            if (_mapBirdPoints[birdType][i] != ignore && _mapBirdPoints[birdType][i] != southPoint)
            {
                return _mapBirdPoints[birdType][i];
            }
        }
        for (int i = 0; i < index; i++)
        {
            if (_mapBirdPoints[birdType][i] != ignore && _mapBirdPoints[birdType][i] != southPoint)
            {
                return _mapBirdPoints[birdType][i];
            }
        }

        return ignore;
    }

    /// <summary>
    /// Uses the same wrap-around scan as the bird version, but returns null when there are no
    /// points.
    /// </summary>
    public MapButterflyPoint GetRandomMapButterflyPoint(MapButterflyPoint ignore)
    {
        if (_mapButterflyPoints == null || _mapButterflyPoints.Length == 0)
        {
            return null;
        }

        int index = Random.Range(0, _mapButterflyPoints.Length);
        for (int i = index; i < _mapButterflyPoints.Length; i++)
        {
            if (_mapButterflyPoints[i] != ignore)
            {
                return _mapButterflyPoints[i];
            }
        }
        for (int i = 0; i < index; i++)
        {
            if (_mapButterflyPoints[i] != ignore)
            {
                return _mapButterflyPoints[i];
            }
        }

        return ignore;
    }

    /// <summary>
    /// Uses the same wrap-around scan for bee fly points, returning null when there are none.
    /// </summary>
    public MapBeeFlyPoint GetRandomMapBeePoint(MapBeeFlyPoint ignore)
    {
        if (_mapBeeFlyPoints == null || _mapBeeFlyPoints.Length == 0)
        {
            return null;
        }

        int index = Random.Range(0, _mapBeeFlyPoints.Length);
        for (int i = index; i < _mapBeeFlyPoints.Length; i++)
        {
            if (_mapBeeFlyPoints[i] != ignore)
            {
                return _mapBeeFlyPoints[i];
            }
        }
        for (int i = 0; i < index; i++)
        {
            if (_mapBeeFlyPoints[i] != ignore)
            {
                return _mapBeeFlyPoints[i];
            }
        }

        return ignore;
    }

    public void UpdateActive()
    {
        if (string.IsNullOrEmpty(TaskId))
        {
            gameObject.SetActive(true);
        }
        else
        {
            UserModel user = MapManager.Current.User;
            TaskInfo taskInfo = user == null ? null : user.GetTaskInfo(TaskId);
            // The area stays hidden while there is no user, the task is unknown, or its status is
            // anything but Finish.
            if (taskInfo == null || taskInfo.Status != TaskStatus.Finish)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns true only when the flag actually changes; repeating the current value touches
    /// nothing. Flying animals are shown or hidden, while terrestrial animals stay active and
    /// receive their own pause call.
    /// </summary>
    public bool PauseOrResume(bool pause)
    {
        if (_pause != pause)
        {
            _pause = pause;
            foreach (var bird in _mapBirds)
            {
                bird.gameObject.SetActive(!_pause);
            }

            foreach (var butterfly in _mapButterflys)
            {
                butterfly.gameObject.SetActive(!_pause);
            }

            foreach (var bee in _mapBees)
            {
                bee.gameObject.SetActive(!_pause);
            }

            if (_mapTerrestrialAnimals != null)
            {
                foreach (var terrestrialAnimal in _mapTerrestrialAnimals)
                {
                    terrestrialAnimal.PauseOrResume(pause);
                }
            }

            return true;
        }

        return false;
    }

    private void LateUpdate()
    {
        if (!QuabeRex.Singleton<GameManager>.Instance.IsActiveMapScene())
        {
            return;
        }

        // Birds are stepped even while paused, with the flag passed in, so they keep their sort
        // order up to date without moving.
        foreach (var bird in _mapBirds)
        {
            bird.Step(_pause);
        }

        // Butterflies, bees and terrestrial animals are not stepped at all while paused.
        if (_pause)
        {
            return;
        }

        foreach (var butterfly in _mapButterflys)
        {
            butterfly.Step();
        }

        foreach (var bee in _mapBees)
        {
            bee.Step();
        }

        if (_mapTerrestrialAnimals != null)
        {
            foreach (var terrestrialAnimal in _mapTerrestrialAnimals)
            {
                terrestrialAnimal.Step();
            }
        }
    }
}
