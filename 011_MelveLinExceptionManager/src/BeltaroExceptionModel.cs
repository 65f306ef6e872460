/*
 * Holds an error's message, detail, SQL text, SQL parameters and trace as public fields.
 */
namespace MelveLin.ExceptionManager
{
    public class BeltaroExceptionModel
    {
        public string MensagemDeErro;
        public string DetalhesDoErro;
        public string SqlOrigemErro;
        public object ParametrosSql;
        public string TraceList;
    }
}
