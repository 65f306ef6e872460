/*
 * A status 412 exception. GetErrorObject returns its bare message as the body, which by default
 * says the parameters are invalid.
 */
namespace MelveLin.ExceptionManager
{
    public class BeltaroParametrosRequestInvalidos : BeltaroException
    {
        public BeltaroParametrosRequestInvalidos() : base("Parâmetros Inválidos", null, 412) { }
        public BeltaroParametrosRequestInvalidos(string message) : base(message, null, 412) { }

    }
}
