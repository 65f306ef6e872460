using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The constructors in the forms the parts callers write them (detail and trace with statusCode:); each
    /// hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Message, detail, trace and status code.
        /// </summary>
        public BeltaroException(string message, string detailedMessage, StackTrace stack, int? statusCode) : this(message, detailedMessage, stack, statusCode, "", null)
        {
        }

        /// <summary>
        /// Message, detail, trace and the status the message is shown with (messageDisplayType:,
        /// e.g. 412 for a warning to the user).
        /// </summary>
        public BeltaroException(string message, string detailedMessage, StackTrace stack, int messageDisplayType) : this(message, detailedMessage, stack, (int?)messageDisplayType, "", null)
        {
        }
    }
}
