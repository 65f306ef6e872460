/*
 * Request that carries only the company number used to select tax-code records.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestSelRegistroCodigoTributacaoModel
    {
        public int Empresa { get; set; }
    }
}
