/*
 * Request that carries only the brand, as text, used to select group records.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestSelRegistroGrupoModel
    {
        public string Marca { get; set; }
    }
}
