/*
 * Loads a config that maps achievement ids to lists of task ids, then reports each achievement
 * whose listed tasks are all finished. Init must run first to fill taskConditionAchievementIds
 * from the named GameConfig entry. TryGotAchievementIds then walks that map and skips achievements
 * the social layer already marks as completed. It reports the rest once every one of their tasks
 * has Finish status. A single lazily created instance is reached through Current.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class AchievementConfig
{
	/// <summary>
	/// Key is an achievement id and value is the task ids that must all be finished; LoadConfig
	/// rebuilds it.
	/// </summary>
	public Dictionary<string, List<string> > taskConditionAchievementIds = new Dictionary<string, List<string>>();

    public static AchievementConfig Current
    {
        get
        {
            // Created on first access; later calls return the same object.
            if( _instance == null )
            {
                _instance = new AchievementConfig();
            }
            return _instance;
        }
    }

    public void TryGotAchievementIds()
    {
        var user = GameManager.Instance.User;
        var social = QuabeRex.Singleton<UnitySocial>.Instance;
        foreach( var pair in taskConditionAchievementIds )
        {
            if( !social.HasCompletedAchievementId( pair.Key ) )
            {
                // An empty task list leaves allCompleted true, so such an achievement is reported
                // the first time this runs.
                var allCompleted = true;
                foreach( var taskId in pair.Value )
                {
                    if( user.GetTaskInfo( taskId ).Status != TaskStatus.Finish )
                    {
                        allCompleted = false;
                        break;
                    }
                }
                if( allCompleted )
                {
                    social.AddCompletedAchievementId( pair.Key );
                }
            }
        }
    }

    public void Init( string confName )
    {
        LoadConfig( confName );
    }

    private void LoadConfig(string confName)
    {
        // Clearing first lets a second Init replace the map; otherwise Add would throw on an
        // achievement id already present.
        taskConditionAchievementIds.Clear();

        var conf = QuabeRex.Singleton<GameConfig>.Instance.GetConfig( confName );
        var dict = conf.dict;
        if( dict != null )
        {
            if( dict.Count != 1 )
            {
                MTDebug.LogError( "AchievementConfig::LoadConfig: Config should has only one object. confName = " + confName );
            }
            // Only the first top-level object is read; its entries are the achievements, each
            // holding a "taskId" array of strings.
            var achievementsDict = dict.GetEnumerator();
            achievementsDict.MoveNext();
            var items = achievementsDict.Current.Value.dict;
            if( items.Count > 0 )
            {
                achievementsDict = items.GetEnumerator();
                while( achievementsDict.MoveNext() )
                {
                    var tasks = new List<string>();
                    for( var i = 0; i < achievementsDict.Current.Value["taskId"].count; ++i )
                    {
                        tasks.Add( achievementsDict.Current.Value["taskId"].Get(i).s );
                    }
                    taskConditionAchievementIds.Add( achievementsDict.Current.Key, tasks );
                }
            }
            else
            {
                MTDebug.LogError( "AchievementConfig::LoadConfig: Config has no items. confName = " + confName );
            }
        }
        else
        {
            MTDebug.LogError( "AchievementConfig::LoadConfig: Config is null. confName = " + confName );
        }
    }
    private static AchievementConfig _instance = null;
}
