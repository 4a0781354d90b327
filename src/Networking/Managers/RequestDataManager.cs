/*
 * Supplies the values for each request: the user id from UserManager, the active scene's name as
 * the world id, and the sid, replace id and MId of a unit or item. Missing parts give an empty
 * string with a warning rather than an exception.
 */
using Networking.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Networking.Managers
{
    public class RequestDataManager
    {
        /// <summary>
        /// Created once by the static constructor; the private constructor leaves this as the only
        /// instance.
        /// </summary>
        private static readonly RequestDataManager instance;

        static RequestDataManager()
        {
            instance = new RequestDataManager();
        }

        private RequestDataManager()
        {

        }

        public static RequestDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        public string UserId
        {
            get { return UserManager.instance.userID; }
        }
        public string WorldId
        {
            // Follows the active scene, so the value depends on when the request is built.
            get { return SceneManager.GetActiveScene().name; }
            
        }

        public string GetSidId(Unit unit)
        {
            return unit.sid.ToString();
        }

        /// <summary>
        /// Returns the id of the unit's replace object, or an empty string with a warning when
        /// there is none.
        /// </summary>
        public string GetReplaceId(Unit unit)
        {
            Replace replace = unit.replace;
            if (replace != null)
            {
                int id= replace.id;
                return id.ToString();
            }
            else
            {
                Debug.LogWarning("Missing Replace Component in unit:"+ unit.name);
                return string.Empty;
            }
        }

        public string GetMid(IItemRequestData itemData)
        {
            if (itemData is DefaultItemRequestData)
            {
                DefaultItemRequestData item = (DefaultItemRequestData) itemData;
                return item.MId;
            }
            Debug.LogWarning("itemData is not DefaultItemRequestData");
            return string.Empty;
        }
}
}
