/*
 * Data-only component holding a sorting order, an array of particle objects and an integer array
 * named fudges.
 */
using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour
{
	public int  sortingOrder;
	public GameObject[] particles;
	public int[] fudges;
}
