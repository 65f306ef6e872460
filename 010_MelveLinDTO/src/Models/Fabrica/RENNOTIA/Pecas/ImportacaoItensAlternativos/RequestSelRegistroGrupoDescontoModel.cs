/*
 * Request that carries only the company number used to select discount-group records.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestSelRegistroGrupoDescontoModel
    {
        public int Empresa { get; set; }
    }
}
