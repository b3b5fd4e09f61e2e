/*
 * VelvovexError pairs a numeric error code with a message, and ToString renders both on one line.
 */
using Newtonsoft.Json;

namespace App.Gateways.Server {
    public struct VelvovexError {
        public int Code;
        public string Message;

        public VelvovexError(int code, string message) {
            Code = code;
            Message = message;
        }

        public override string ToString() {
            // For example, code 3 with message "x" renders as "code=3;message=x".
            return $"code={Code};message={Message}";
        }
    }
}
