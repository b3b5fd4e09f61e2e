/*
 * UsersAuthorizeResponseError collects authorization error messages and joins them into a single
 * string for display or logging.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace App.Gateways.Server {
    public struct UsersAuthorizeResponseError {
        public string[] Errors { get; set; }

        public string Error {
            get {
                // Each message is followed by one space, so ["a", "b"] yields "a b " with a
                // trailing space; a null array yields "".
                string error = "";
                if (Errors != null) {
                    foreach (var e in Errors) {
                        error += e + " ";
                    }
                }

                return error;
            }
        }
    }
}
