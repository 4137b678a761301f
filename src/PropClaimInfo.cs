/*
 * Data for PropClaimBox: the prop id, its type and the amount shown.
 */
using UnityEngine;

	public class PropClaimInfo
	{
		public int id;
		public int type;
        public int num;


        public PropClaimInfo(int id_, int type_, int num_)
        {
            id = id_;
            type = type_;
            num = num_;
        }
	}
