/*
 * InfoAdicionalNotaResult inherits Contato and FretePorConta from the request and adds Origem.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InfoAdicionalNotaRequest
    {
        public int? Contato { get; set; }
        public char? FretePorConta { get; set; }
    }

    public class InfoAdicionalNotaResult : InfoAdicionalNotaRequest
    {
        public char? Origem { get; set; }
    }
}
