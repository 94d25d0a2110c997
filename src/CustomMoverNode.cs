/*
 * Lets the player drag a node and plug it into one of the shared PanelColors inputs. A click that
 * hits the node starts a drag, and Update then moves it after the pointer each frame. Releasing it
 * runs DropNode, which picks the nearest input in range. Connect then frees the input the node
 * held, marks the new one as connected, snaps the node onto it and copies the index into progress.
 * InitValues reapplies the saved index the same way through GoForceValueNode.
 */
using UnityEngine;

/// <summary>
/// Node of the colour panel: dragged in its parent's plane and dropped within distanceConnect of
/// one of PanelColors' inputs, it plugs into it (myInputIndex is the input's index); dropped
/// elsewhere it goes home, unplugged (-1). The index is kept as progress, so it is saved.
/// </summary>
public class CustomMoverNode : CustomInterface
{
    public int myInputIndex = -1;
    public float distanceConnect = 0.3f;
    private Vector3 posHome;
    private Vector3 prevPos;

    public override void Awake()
    {
        base.Awake();
        posHome = transform.localPosition;
    }

    public override void InitValues()
    {
        // Seeding progress with the set index makes it the fallback for base.InitValues. The
        // restored float is then cast back to an input index and applied.
        progress = myInputIndex;
        base.InitValues();
        GoForceValueNode((int)progress);
        // Taken after the snap, so the first frame's deltaProgress does not count the jump onto
        // the input.
        prevPos = transform.localPosition;
    }

    public override void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
            if(!World.Instance.aMenuIsOpen && hit.collider.gameObject == gameObject &&
                Input.GetMouseButtonDown(0) && !World.Instance.stuffSelected && !OutilScreen.Instance.IsInvisible())
            {
                // The grab offset, with z zeroed, keeps the node from jumping its centre onto the
                // pointer.
                decalDrag = MyHelper.VectorWith0(transform.position,2) - MyHelper.VectorWith0(myCam.ScreenToWorldPoint(Input.mousePosition),2);
                isSelected = true;
                AudioManager.Instance.PlayCatchMover();
            }
        }

        // Only a drag that this node started ends in a drop.
        if(Input.GetMouseButtonUp(0) && isSelected)
        {
            isSelected = false;
            DropNode();
        }
        CheckHover();
        if(isSelected)
        {
            Vector3 posNow = myCam.ScreenToWorldPoint(Input.mousePosition);
            posNow.z = transform.position.z;
            posNow = posNow+decalDrag;
            Vector3 posLocal = transform.parent.InverseTransformPoint(posNow);
            // Pinned to the home depth so the node stays in the panel's plane.
            posLocal.z = posHome.z;
            transform.localPosition = posLocal;
        }
        // Distance moved this frame in the panel's space.
        deltaProgress = Vector3.Distance(prevPos,transform.localPosition);
        prevPos = transform.localPosition;
    }

    void DropNode()
    {
        InputPanelColor closest = null;
        // The limit shrinks with each match, so the nearest input wins. With inputs at 0.1 and
        // 0.25 and a limit of 0.3, the one at 0.1 is chosen.
        float minDist = distanceConnect;
        foreach (InputPanelColor input in PanelColors.Instance.inputs)
        {
            float dist = Vector2.Distance(MyHelper.Vector3ToVector2(GetLocalPos(input)),MyHelper.Vector3ToVector2(transform.localPosition));
            if(dist <= minDist){
                minDist = dist;
                closest = input;
            }
        }
        if(closest != null){
            Connect(closest);
            AudioManager.Instance.PlaySonOnNode();
        }
        else{
            Connect(null);
            AudioManager.Instance.PlaySonNotOnNode();
        }
    }

    /// <summary>
    /// Plugs the node into input i of PanelColors (by its index), or sends it home unplugged for -1.
    /// </summary>
    public void GoForceValueNode(int i)
    {
        // With no matching index, as for -1, target stays null and the node goes home.
        InputPanelColor target = null;
        foreach (InputPanelColor input in PanelColors.Instance.inputs)
        {
            if(input.index == i){
                target = input;
            }
        }
        isSelected = false;
        Connect(target);
    }

    void Connect(InputPanelColor input)
    {
        // Frees the input held under the old index before taking the new one.
        foreach (InputPanelColor inp in PanelColors.Instance.inputs)
        {
            if(inp.index == myInputIndex){
                inp.isConnected = false;
            }
        }
        if(input != null){
            myInputIndex = input.index;
            input.isConnected = true;
            transform.localPosition = GetLocalPos(input);
        }
        else{
            myInputIndex = -1;
            transform.localPosition = posHome;
        }
        // Mirrored so that SaveValues stores the index.
        progress = myInputIndex;
    }

    Vector3 GetLocalPos(InputPanelColor input)
    {
        Vector3 pos = transform.parent.InverseTransformPoint(input.transform.position);
        pos.z = posHome.z;
        return pos;
    }
}
