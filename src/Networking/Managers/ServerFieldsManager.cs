/*
 * Fixed key names for request field dictionaries. The controller and action keys are added by
 * DefaultCoroRequestHandler; MkickData uses the rest. Every request built from these properties
 * picks up a change made here, so each name has to match what the receiving server reads.
 */
using UnityEngine;

namespace Networking.Managers
{
    public class ServerFieldsManager
    {
        private static readonly ServerFieldsManager instance;

        static ServerFieldsManager()
        {
            instance = new ServerFieldsManager();
        }

        private ServerFieldsManager()
        {
            
        }

        public static ServerFieldsManager Instance
        {
            get
            {
                return instance;
            }
        }

        public string ControllerName
        {
            get { return "ctr"; }
        }
        public string ActionName
        {
            get { return "act"; }
        }
        public string UIdName
        {
            get { return "uID"; }
        }
        public string WIdName
        {
            get { return "wID"; }
        }
        public string SIdName
        {
            get { return "sID"; }
        }
        public string IdName
        {
            get { return "id"; }
        }
        public string MIdName
        {
            get { return "mID"; }
        }



    }
}
