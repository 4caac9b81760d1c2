/*
 * Holds a ranking tab's child tab objects, their RankingChildTabData components, its open state
 * and its TabIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingTabData : MonoBehaviour
{
    public GameObject childTabParentObj;
    public List<GameObject> childTabObjList;
    public List<RankingChildTabData> childTabSCList;
    public bool isOpen;

    public RANKING_TAB TabIndex;
}
