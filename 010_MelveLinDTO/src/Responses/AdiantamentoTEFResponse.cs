/*
 * Title number and operation code returned for a TEF advance.
 */
namespace MelveLin.DTO.Responses
{
    public class AdiantamentoTEFResponse
    {
        public long Titulo { get; set; }
        public int Operacao { get; set; }
    }
}
