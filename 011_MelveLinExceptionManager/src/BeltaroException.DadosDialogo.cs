using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The statusCode:/dadosDialogConfirmation: form the billing modules write.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// A message with its status and the dialog the screen shows (e.g. 208 with a yes/no question).
        /// </summary>
        public BeltaroException(string message, int? statusCode, BeltaroDialogConfirmationModel dadosDialogConfirmation) : this(message, message, new StackTrace(true), statusCode, "", dadosDialogConfirmation)
        {
        }
    }
}
