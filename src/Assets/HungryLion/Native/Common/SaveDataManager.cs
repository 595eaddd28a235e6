using System;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvevik
{
    /// <summary>
    /// All values go through ObscuredPrefs, so they must be read back through this class or
    /// ObscuredPrefs, not plain PlayerPrefs.
    /// </summary>
    public class SaveDataManager
    {
        #region パブリックアクセサ
        private static readonly string SYSTEM_UUID_KEY = "SYSTEM_UUID_KEY";
        /// <summary>
        /// 端末固有のUUIDを保存・読み込みするアクセサ
        /// </summary>
        /// <value>The UU.</value>
        public static CodeStage.AntiCheat.ObscuredTypes.ObscuredString uuid
        {
            set
            {
                // Storing an empty value means the next read replaces it with a new GUID.
                SetString( SYSTEM_UUID_KEY, value );
            }
            get
            {
                // Created lazily. A missing or empty stored value counts as absent, so the first
                // read generates a GUID and stores it. Later reads return that same value until
                // DeleteUUID runs.
                string uuid = SaveDataManager.GetString( SYSTEM_UUID_KEY, string.Empty );
                if( string.IsNullOrEmpty( uuid ) == true )
                {
                    uuid = System.Guid.NewGuid().ToString();
                    // Save is not called here, so this write is flushed by a later Save or by the
                    // normal prefs write at shutdown.
                    SaveDataManager.SetString( SYSTEM_UUID_KEY, uuid );
                }
                return uuid;
            }
        }
        private static readonly string SYSTEM_USERID_KEY = "SYSTEM_USERID_KEY";
        /// <summary>
        /// ログインIDを保存・読み込みするアクセサ
        /// </summary>
        /// <value>The UU.</value>
        public static CodeStage.AntiCheat.ObscuredTypes.ObscuredString user_id
        {
            set
            {
                SetString( SYSTEM_USERID_KEY, value );
            }
            get
            {
                // Unlike uuid, nothing is generated here. An empty string means no login ID has
                // been stored.
                return SaveDataManager.GetString( SYSTEM_USERID_KEY, string.Empty );
            }
        }
        #endregion

        /// <summary>
        /// UUIDを削除する
        /// </summary>
        public static void DeleteUUID()
        {
            // The next uuid read after this returns a different, newly generated GUID.
            DeleteKey( SYSTEM_UUID_KEY );
        }

        /// <summary>
        /// UserIDを削除する
        /// </summary>
        public static void DeleteUserId()
        {
            // The user_id getter returns an empty string until a new value is set.
            DeleteKey( SYSTEM_USERID_KEY );
        }

        #region ロジック
        /// <summary>
        /// Sets the string.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetString( string key, string value )
        {
            ObscuredPrefs.SetString( key, value );
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static string GetString( string key, string defaultValue  )
        {
            return ObscuredPrefs.GetString( key, defaultValue );
        }

        /// <summary>
        /// Sets the int.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetInt( string key, int value )
        {
            ObscuredPrefs.SetInt( key, value );
        }

        /// <summary>
        /// Gets the int.
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static int GetInt( string key, int defaultValue )
        {
            return ObscuredPrefs.GetInt( key, defaultValue );
        }

        /// <summary>
        /// Sets the float.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetFloat( string key, float value )
        {
            ObscuredPrefs.SetFloat( key, value );
        }

        /// <summary>
        /// Gets the float.
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static float GetFloat( string key, float defaultValue )
        {
            return ObscuredPrefs.GetFloat( key, defaultValue );
        }

        /// <summary>
        /// Sets the bool.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetBool( string key, bool value )
        {
            ObscuredPrefs.SetBool( key, value );
        }

        /// <summary>
        /// Gets the bool.
        /// </summary>
        /// <returns>The bool.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static bool GetBool( string key, bool defaultValue )
        {
            return ObscuredPrefs.GetBool( key, defaultValue );
        }

        /// <summary>
        /// Deletes the key.
        /// </summary>
        /// <param name="key">Key.</param>
        public static void DeleteKey( string key )
        {
            ObscuredPrefs.DeleteKey( key );
        }

        /// <summary>
        /// Save this instance.
        /// </summary>
        public static void Save()
        {
            // None of the setters call this themselves, so writes stay pending until this or
            // shutdown.
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Deletes all.
        /// Not working on Android. Use DeleteKey.
        /// </summary>
        [Obsolete("Not working on Android. Use DeleteKey.")]
        public static void DeleteAll()
        {
            ObscuredPrefs.DeleteAll();
        }
        #endregion

    }
}
