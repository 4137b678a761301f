/*
 * Copies three fish targeting options from a FishTargetFinderConfig: whether to rank by remaining
 * count, a forced obstacle type, and a forced element type.
 */
using UnityEngine;

public class FishTargetFinderModel{

    //是否根据鸡蛋层数优先级进行排序
    public bool priorityBasedOnRemainNum;
    //强制优先目标障碍物
    public ObstacleType forcedObstacle;
    //强制优先目标元素
    public ElementType forcedElement;

    public FishTargetFinderModel(FishTargetFinderConfig conf)
    {
        priorityBasedOnRemainNum = conf.priorityBasedOnRemainNum;
        forcedObstacle = conf.forcedObstacleType;
        forcedElement = conf.forcedElementType;
    }
}
