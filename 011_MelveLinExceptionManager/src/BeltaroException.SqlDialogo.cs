using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The constructor in the form the workshop's periodic-service module writes it: the full
    /// message/SQL/parameters form with the confirmation dialog last, which becomes the body of the
    /// 208/209 answer.
    /// </summary>
    public partial class BeltaroException
    {
        public BeltaroException(string message, string detailedMessage, StackTrace stack, int? errorCode, string sqlQuery, object parametros, BeltaroDialogConfirmationModel dialogo) : this(message, detailedMessage, stack, errorCode, sqlQuery, (object)dialogo ?? parametros)
        {
        }
    }
}
