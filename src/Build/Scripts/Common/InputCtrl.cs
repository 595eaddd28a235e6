/*
 * Reads the first touch every frame into a type and two positions, which other code reads through
 * the type, firstPos and nowPos properties. The type is DOWN on Began, PRESS on Moved, STAY on
 * Stationary and UP on Ended. Update calls only ScreenTouch; MouseClick gives the same reading
 * from mouse button 0.
 */
using UnityEngine;

public class InputCtrl : MonoBehaviour
{
	// 入力タイプ
    public enum TYPE
    {
        NONE = 0,
		PRESS,
		DOWN,
		UP,
		STAY,
		MAX	
    };

    private Vector2 m_NowPos;
    private Vector2 m_FirstPos;
    private TYPE	m_NowType;

    /// <summary>
    /// Off-screen sentinel that marks "no position".
    /// </summary>
    Vector2 m_NonePos = new Vector2(-10000, -10000);

    void Awake()
    {
        Reset();
    }



    void Update()
	{
		// 画面タッチ
		ScreenTouch();
	}

	/*! タッチ箇所を設定
	 * @return なし
	 * @detail 入力箇所を保存する
	 */
	void MouseClick()
	{
		m_NowPos.x = Input.mousePosition.x;
		m_NowPos.y = Input.mousePosition.y;
				
		m_NowType = TYPE.NONE;

		if (Input.GetMouseButtonDown(0))
		{
			// 入力開始
			m_FirstPos = m_NowPos;
			m_NowType = TYPE.DOWN;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// 入力終了
			m_NowType = TYPE.UP;
		}
	       else if (Input.GetMouseButton(0))
	       {
			// 押している
	           m_NowType = TYPE.PRESS;
	       }
		
	}
	
	/*! タッチ箇所を設定
	 * @return なし
	 * @detail 入力箇所を保存する
	 */
	void ScreenTouch()
	{
		// The type is reset every frame, so with no touch, or a Canceled phase, it stays NONE.
		m_NowType = TYPE.NONE;
		// 入力している場合
		if (Input.touchCount > 0)
	    {
			// 入力座標を獲得
	    	m_NowPos.x = Input.GetTouch(0).position.x;
	    	m_NowPos.y = Input.GetTouch(0).position.y;
	    		
	    	switch(Input.GetTouch(0).phase)
	    	{
				// 入力開始（タッチ開始）
				case TouchPhase.Began:
		    		// 入力データ初期化
		    		m_FirstPos = m_NowPos;
		    		m_NowType = TYPE.DOWN;
		    		break;
	    		// 押している
        		case TouchPhase.Moved:
            		m_NowType = TYPE.PRESS;
        			break;
        		// 動いていない
        		case TouchPhase.Stationary:
					m_NowType = TYPE.STAY;
        			break;
				// 終了（タッチ終了）
        		case TouchPhase.Ended:
					m_NowType = TYPE.UP;
        			break;
			}
		}
	}

    /*! リセット
     * @return なし
     * @detail リセットする
     */
    public void Reset()
    {
        m_NowType = TYPE.NONE;
        m_NowPos = m_NonePos;
        m_FirstPos = m_NonePos;
    }

	/*! プロパティ
	 * @return TYPE タッチの種類
	 */
	public TYPE type
	{
		get
		{
			return m_NowType;
		}
	}

    /*! プロパティ
     * @return Vector2 最初のタッチ座標
     */
    public Vector2 firstPos
    {
        get
        {
            return m_FirstPos;
        }
    }

    /*! プロパティ
     * @return Vector2 今のタッチ座標
     */
    public Vector2 nowPos
    {
        get
        {
            // Frames with type NONE report the sentinel, even though m_NowPos still holds the last
            // touch position.
            if (TYPE.NONE == m_NowType)
            {
                return (m_NonePos);
            }
            else
            {
                return (m_NowPos);
            }
        }
    }
}
