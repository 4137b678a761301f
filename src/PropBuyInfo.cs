/*
 * Describes what PropBuyBox sells: an item id, its type (1 start prop, 2 in-game prop) and the
 * panel type to return to.
 */
using UnityEngine;
using System;


    public class PropBuyInfo
    {
        public int id;
        public int type;
        public Type backType;


        public PropBuyInfo(int id_, int type_, Type backType_)
        {
            id = id_;
            type = type_;
            backType = backType_;
        }

        public string DebugLog()
        {
            return string.Format("[PropBuyInfo][{0},{1},{2}]", id, type, backType);
        }
    }
