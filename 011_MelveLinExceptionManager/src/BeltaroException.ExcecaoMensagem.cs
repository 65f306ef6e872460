namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The constructor in the form the workshop application callers write it (the caught exception and a message);
    /// it hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// The caught exception and the message; the exception's own message is the detail.
        /// </summary>
        public BeltaroException(Exception e, string message) : this(e, message, e?.Message)
        {
        }
    }
}
