/*
 * Request that carries only the company number used to select category records.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestSelRegistroCategoriaModel
    {
        public int Empresa { get; set; }
    }
}
