/*
 * Builds camera waypoint lists from a two-level table of nodes and hands them to the CameraPath
 * component on the same GameObject. The table is cameraNodePath, indexed first by realm and then
 * by level (realmNodeList). RunPath and BackPath validate a start and end node, collect their
 * camera transforms and start a forward or backward move, recording the pair in the start/end
 * fields only when the move starts. The editor menu commands and the AutoMoveCamera coroutine read
 * those fields, and UpdateNode advances them each step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RealmNodePath : MonoBehaviour {


    /// <summary>
    /// Realm index (the first index into cameraNodePath) of the path start. RunPath and BackPath
    /// overwrite this field and the next three only when a move actually starts.
    /// </summary>
    public int startRealmNode = 0;//开始节点所在重
    public int startNodeLevel = 0;//真节点所在等级
    public int endRealmNode = 0;//结束节点所在重
    public int endNodeLevel = 0;//结束节点所在等级

    /// <summary>
    /// Read by the private path builder, so RunPath and BackPath assign it before building. When
    /// true, the end node's firstPath is inserted as a middle waypoint.
    /// </summary>
    public bool useTwoPath;//是否使用第二路径

    /// <summary>
    /// Realm and level of the node that ResetMoveCamera snaps the camera to. Both must be in range,
    /// or the reset only logs a warning.
    /// </summary>
    public int restRealmNode = 0;

    public int restEndLevel = 0;

    [System.Serializable]
    public class RealmNode {                        //一个真的节点
        public GameObject node;  //真的节点本身
        /// <summary>
        /// firstPath is the middle waypoint used when useTwoPath is set. cameraPath is this node's
        /// camera waypoint, which UpdateCameraPathNodeDir positions.
        /// </summary>
        public Transform firstPath;   //各种路径
        public Transform cameraPath;
        public GameObject ball;                     //球
        public GameObject gradeLine;                  //等级线
        public GameObject line1;                   //线1
        public GameObject line2;                   //线 2
        public ParticleAndAnimation niudong;        //老二的flash animation
        public GameObject kaiqi;                  //看不到的等级 颜色是暗的

  
     
    }
    [System.Serializable]
    public class CameraNodePath {
        /// <summary>
        /// Indexed by level; the outer cameraNodePath list is indexed by realm.
        /// </summary>
        public List<RealmNode> realmNodeList = new List<RealmNode>();//上图信息图片对应节点
    }

    private CameraPath mCameraPath;



    /// <summary>
    /// Lazily caches the CameraPath component on this GameObject. While none is found, the lookup
    /// repeats on every access. The setter replaces the cached instance.
    /// </summary>
    public CameraPath cameraPath {
        get {
            if (mCameraPath == null) {
                mCameraPath = GetComponent<CameraPath>();
            }
            return mCameraPath;
        }
        set {
            mCameraPath = value;
        }
    }

    [System.Serializable]
    public class Node {
        /// <summary>
        /// nodeIndex is a realm index and leveIndex a level index, both into cameraNodePath; used
        /// by UpdateTestListToCameraPath.
        /// </summary>
        public int nodeIndex;
        public int leveIndex;
    }
    public List<CameraNodePath> cameraNodePath = new List<CameraNodePath>();

    public List<Node> testNodeList = new List<Node>();


    [ContextMenu("UpdateCameraPath")]
	public void UpdateCameraPath() {
        List<Transform> tempPath =  UpdateCameraPath(startRealmNode, startNodeLevel, endRealmNode, endNodeLevel);
        cameraPath.SetPath(tempPath);
    }

    /// <summary>
    /// Returns null when any index is out of range or when start equals end. Otherwise it lists the
    /// start node's cameraPath, then the end node's firstPath if useTwoPath is set, then the end
    /// node's cameraPath, skipping null transforms, so the list holds zero to three entries.
    /// Example: start (0,2), end (1,0), useTwoPath true gives [realm 0 level 2 cameraPath, realm 1
    /// level 0 firstPath, realm 1 level 0 cameraPath].
    /// </summary>
    private List<Transform> UpdateCameraPath(int startRealmNode,int startNodeLevel,int endRealmNode,int endNodeLevel) {
        if (startRealmNode < 0 || startRealmNode >= cameraNodePath.Count) {
            Debug.LogWarning("不存在的起始重节点!");
            return null;
        }
        if (endRealmNode < 0 || endRealmNode >= cameraNodePath.Count) {
            Debug.LogWarning("不存在的结束重节点!");
            return null;
        }
        if (startNodeLevel < 0||startNodeLevel >= cameraNodePath[startRealmNode].realmNodeList.Count) {
            Debug.LogWarning("不存在的起始等级节点!");
            return null;
        }
        if (endNodeLevel < 0 || endNodeLevel >= cameraNodePath[endRealmNode].realmNodeList.Count) {
            Debug.LogWarning("不存在的结束等级节点!");
            return null;
        }
        if (startRealmNode == endRealmNode &&startNodeLevel == endNodeLevel) {
            Debug.LogWarning("起始节点和结束节点不能相同!");
            return null;
        }
        List<Transform> tempPath = new List<Transform>();

        Transform tempstartPath = cameraNodePath[startRealmNode].realmNodeList[startNodeLevel].cameraPath;

        if (tempstartPath != null) {
            tempPath.Add(tempstartPath);
        }
        if (useTwoPath) {
            Transform endPath = cameraNodePath[endRealmNode].realmNodeList[endNodeLevel].firstPath;
            if (endPath != null) {
                tempPath.Add(endPath);
            }
        }


        Transform tempLastPath = cameraNodePath[endRealmNode].realmNodeList[endNodeLevel].cameraPath;

        if (tempLastPath!= null) {
            tempPath.Add(tempLastPath);
        }
        return tempPath;
    }

    //不同重节点跳转
    public bool RunPath(int startNode, int statLevel, int endNode, int endLevel, bool useTwoPath, List<CameraPath.AlphaObj> alphaList) {

        // Stored before building because UpdateCameraPath reads the field. It stays changed even
        // if the move does not start.
        this.useTwoPath = useTwoPath;
        List<Transform> tempPath = UpdateCameraPath(startNode, statLevel, endNode, endLevel);
        // The start/end fields record the move only when StartMove accepts the path; otherwise
        // they keep the previous move.
        if (cameraPath.StartMove(tempPath, alphaList, CameraPath.Direction.Forward)) {
            this.startRealmNode = startNode;
            this.startNodeLevel = statLevel;
            this.endRealmNode = endNode;
            this.endNodeLevel = endLevel;
            return true;
        }
        return false;
    }

    public bool BackPath(int startNode, int statLevel, int endNode, int endLevel, bool useTwoPath, List<CameraPath.AlphaObj> alphaList) {
        this.useTwoPath = useTwoPath;

        List<Transform> tempPath = UpdateCameraPath(startNode, statLevel, endNode, endLevel);
        
        if (cameraPath.StartMove(tempPath, alphaList, CameraPath.Direction.Back)) {
            this.startRealmNode = startNode;
            this.startNodeLevel = statLevel;
            this.endRealmNode = endNode;
            this.endNodeLevel = endLevel;
            return true;
        }
        // When a backward move cannot start, the return value comes from CameraPath.MoveBack
        // instead of being false.
        return cameraPath.MoveBack();
    }

    [ContextMenu("RestCamera")]
	public void ResetMoveCamera() {
        if (cameraNodePath.Count < 1) {
            Debug.LogWarning("不存在相机位置节点!");
            return;
        }
        if (restRealmNode < 0 || restRealmNode >= cameraNodePath.Count) {
            Debug.LogWarning("不存在的重节点位置!");
            return;
        }
        if (restEndLevel<0|| restEndLevel >= cameraNodePath[restRealmNode].realmNodeList.Count) {
            Debug.LogWarning("不存的等级节点位置!");
            return;
        }
       // Turns lookTest off, then copies the rest node's camera-point position and rotation
       // directly onto the camera.
       cameraPath.lookTest = false;
        cameraPath.transform.position = cameraNodePath[restRealmNode].realmNodeList[restEndLevel].cameraPath.position; 
        cameraPath.transform.rotation = cameraNodePath[restRealmNode].realmNodeList[restEndLevel].cameraPath.rotation;
    }

    [ContextMenu("UpdateTestListToCameraPath")]
    public bool UpdateTestListToCameraPath()
    {
        if (testNodeList.Count < 2) {
            Debug.LogWarning("路径节点不能小于2个!");
            return false;
        } 
        List<Transform> tempList = new List<Transform>();
        // Every entry must name an existing realm and level, because the lookup indexes the lists
        // directly.
        for (int i = 0; i <= testNodeList.Count - 1; i++) {
            Node node = testNodeList[i];
            Transform cameraPoint = cameraNodePath[node.nodeIndex].realmNodeList[node.leveIndex].cameraPath;
            tempList.Add(cameraPoint);
        }
        return cameraPath.SetPath(tempList);
    }

    //更新各节点位置
    [ContextMenu("更新各节点相机距离")]
	public void UpdateCameraPathNodeDir() {
        for (int cameraNode = 0; cameraNode < cameraNodePath.Count; cameraNode++) {
            CameraNodePath camNodePath = cameraNodePath[cameraNode];
            for (int realmNodeIndex = 0; realmNodeIndex < camNodePath.realmNodeList.Count; realmNodeIndex++) {
                RealmNode node = camNodePath.realmNodeList[realmNodeIndex];
                GameObject realmGameObj = node.node;
                if (realmGameObj != null) {
                    Transform realmTransform = realmGameObj.transform;
                    Transform camPath = node.cameraPath;
                    if (camPath != null) {
                        // Places the camera point on the node, then moves it by -cameraDir in
                        // world space, so it sits one cameraDir behind the node. Example: node at
                        // (0,0,0) with cameraDir (0,0,5) gives (0,0,-5). Missing nodes or camera
                        // points are logged and skipped.
                        camPath.position = realmTransform.position;
                        camPath.Translate(cameraPath.cameraDir * -1, Space.World);

                    } else {
                        Debug.Log(string.Format("第{0}重{1}等级节点无相机节点!", cameraNode, realmNodeIndex));
                    }

                } else {
                    Debug.Log(string.Format("第{0}重{1}等级节点为空!", cameraNode, realmNodeIndex));
                }

            }
        }
    }

    [ContextMenu("交换节点首尾")]
	public void RevertList() {
        for (int cameraNode = 0; cameraNode < cameraNodePath.Count; cameraNode++) {
            List<RealmNode> nodeList = cameraNodePath[cameraNode].realmNodeList;
            // Moves the first level to the end of each realm's list, so [A,B,C] becomes [B,C,A].
            // Each list needs at least one entry.
            RealmNode first = nodeList[0];
            nodeList.RemoveAt(0);
            nodeList.Add(first);
        }
    }

    public void AutoMoveCamera() {
        StartCoroutine(UpdateCamera());
    }
    /// <summary>
    /// Repeats every two seconds until the coroutine stops: advance the start/end fields, rebuild
    /// and assign the path, then step the camera forward.
    /// </summary>
    IEnumerator UpdateCamera() {
        while (true) {
            UpdateNode();
            UpdateCameraPath();
            cameraPath.MoveForward();
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// The next step starts where the last one ended. Past level 8 it wraps to level 0 of the next
    /// realm, targets level 1, and snaps the camera to the node set by restRealmNode and
    /// restEndLevel; for example, end (0,9) gives start (1,0) and end (1,1). Otherwise only the end
    /// level advances: end (0,4) gives start (0,4) and end (0,5).
    /// </summary>
    private void UpdateNode() {
        startRealmNode = endRealmNode;
        startNodeLevel = endNodeLevel;
        if (startNodeLevel > 8) {
            startNodeLevel = 0;
            startRealmNode++;
            endRealmNode = startRealmNode;
            endNodeLevel = startNodeLevel + 1;
            ResetMoveCamera();
        } else {
            endNodeLevel++;
        }
    
    }
}
