/*
 * Request and response for information/get-viewable. The request sends a target datetime as a
 * string and the view_unavailable flag. The response lists notices with their category, title,
 * banner, release date, content and links.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestInformationGetViewable : WebOperator.RequestMessage {
        public string target_datetime;
        public bool view_unavailable;

        public override string Path {
            get {
                return "information/get-viewable";
            }
        }
    }

    [Serializable]
    public class ResponseInformationGetViewable {
        [Serializable]
        public class Information {
            public int id;
            public string category;
            public string title;
            public string banner_filename;
            public string release_date;
            public string content;
            /// <summary>
            /// Each notice has at most two external links, each stored as a separate name and url
            /// field.
            /// </summary>
            public string external_link_01_name;
            public string external_link_01_url;
            public string external_link_02_name;
            public string external_link_02_url;
        }

        public Information[] informations;
    }

}
