/*
 * Carries a confirmation dialog. The dialog goes to BeltaroException as its attached object, so
 * GetErrorObject returns it only when errorCode is 208 or 209. With no code the status stays 500.
 */
using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    public class BeltaroDialogConfirmationException : BeltaroException
    {
        public BeltaroDialogConfirmationModel DialogConfirmation { get; set; }

        public BeltaroDialogConfirmationException(string message, StackTrace stack, BeltaroDialogConfirmationModel dialogConfirmation, int? errorCode = null, string sqlQuery = "") : 
            base(message, stack, errorCode, sqlQuery, dialogConfirmation)
        {

            DialogConfirmation = dialogConfirmation;
        }
    }
}
