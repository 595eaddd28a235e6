/*
 * Keeps one instance alive across scene loads; Awake destroys any later copy. The count includes
 * this object, so a length above 1 means another one already exists.
 */
using UnityEngine;

public class TapEventController : MonoBehaviour
{

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // 既に存在してたら削除する
        if (this.hasExistedSameObj())
        {
            Debug.Log("Duplicate TapEventCtrl. So, has destroyed new game obj.");
            Destroy(this.gameObject);
            return;
        }

        //シーン遷移で破棄されないようにする
        DontDestroyOnLoad(this.transform.gameObject);

    }

    /// <summary>
    /// 同じタイプのオブジェクトが存在するかどうか
    /// </summary>
    bool hasExistedSameObj()
    {
        return 1 < FindObjectsOfType<TapEventController>().Length;
    }
}
