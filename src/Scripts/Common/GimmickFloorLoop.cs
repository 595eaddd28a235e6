/*
 * Spawns objectNum copies of prefab along a vertical line and moves them each frame by velocity
 * along direction. Each block jumps back to the origin once it passes moveDistance, so the blocks
 * cycle like a conveyor. Setting isMove to false, as EndFloorCtrl does, freezes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ゴール後の一方通行の絡繰り床
/// </summary>
public class GimmickFloorLoop : MonoBehaviour
{
	public enum DIRECTION
	{
		UP = 1,
	};

	[SerializeField]
	private GameObject prefab;  //ここに、順送りで移動するブロックを入れる
	[SerializeField]
	private int objectNum;
	[SerializeField]
	private DIRECTION _direction;


    /// <summary>
    /// 順送りで移動するスピード
    /// </summary>
    [SerializeField]
    private float velocity;
    [SerializeField]
    private float moveDistance;


	private float interval;
	private IList<Transform> transList;


    /// <summary>
    /// 床が移動中かどうか
    /// </summary>
    public bool isMove { get; set; }

    public DIRECTION direction{
        get{
            return _direction;
        }
    }


    void Awake()
	{
		// Example: moveDistance 6 and objectNum 3 give an interval of 2, blocks at y 0, 2 and 4,
		// and the End child at y 6. With a negative velocity the blocks sit at 0, -2 and -4
		// instead.
		interval = moveDistance / objectNum;
		transList = new List<Transform>();
		for (int i = 0; i < objectNum; i++)
		{
			GameObject obj = Instantiate(prefab) as GameObject;
			Transform trans = obj.transform;
			trans.parent = transform;
			trans.localPosition = new Vector2(0f, Mathf.Sign(velocity) * (int)_direction * interval * i);
			transList.Add(trans);
		}
        transform.FindChild("End").localPosition = new Vector2(0f, moveDistance * (int)_direction);

        isMove = true;
    }

    void Update()
    {

        if (isMove)
        {
            var moveDelta = velocity * Time.deltaTime;

            for (int i = 0; i < objectNum; i++)
            {
                var trans = transList[i];
                trans.localPosition = new Vector2(0f, trans.localPosition.y + (int)_direction * moveDelta);

                // The wrap is checked after each move, so a block reaching |y| > moveDistance
                // (above 6 in the example) restarts at 0 in the same frame.
                if (Mathf.Abs(trans.localPosition.x) > moveDistance || Mathf.Abs(trans.localPosition.y) > moveDistance)
                {
                    trans.localPosition = Vector2.zero;
                }
            }
        }
	}
}
