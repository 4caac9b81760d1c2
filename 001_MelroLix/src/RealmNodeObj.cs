/*
 * Keeps three lists of RealmNode entries; RealmNode is Serializable, so Unity can edit and save
 * each realmIndex, realm object and node array in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RealmNodeObj : MonoBehaviour
{
    public List<RealmNode> realmNodeList = new List<RealmNode>();
    public List<RealmNode> currentRealmNodeList = new List<RealmNode>();
    public List<RealmNode> completeRealmNodeList = new List<RealmNode>();

    [Serializable]
    public class RealmNode
    {
        public int realmIndex;
        public GameObject realmObj;
        public GameObject[] nodeObj;
    }
}
