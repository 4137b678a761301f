/*
 * Gives 900 to cells whose bomb-eliminable element sits on an ice layer over a ToyUnicorn
 * collection. Obstacles that bombs cannot eliminate, and all other cells, get -1.
 */
using UnityEngine;

public class EnvelopeFinder : TargetFinder {

	public EnvelopeFinder() {

		 _priority = 900;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell) {

		if (cell.HasObstacle() && !cell.obstacle.isElimByBomb)
			return -1;

		//找到冰层下有收集物的格子
		if (cell.HasElement () && cell.element.isElimByBomb 
			&& cell.HasAddition () 
			&& cell.addition.IsIceLayer
			&& cell.collectionModel != null
			&& cell.collectionModel.type == CollectionType.ToyUnicorn)
			return _priority;

		return -1;
	}
}
