/*
 * Request for version-check; it sets its platform field in the constructor, and the response
 * returns the server url to use.
 */
using System;
using UnityEngine;

namespace Web {
    [Serializable]
    public class RequestVersionCheck : WebOperator.RequestMessage {
        public string platform;

        public RequestVersionCheck() {
            // Set when the object is built, so callers only need to construct the request.
            platform = NorneRel.ApplicationEx.simplePlatform_;
        }
        public override string Path {
            get {
                return "version-check";
            }
        }
    }
    
    [Serializable]
    public class ResponseVersionCheck {
        public string server_url;
    }

}
