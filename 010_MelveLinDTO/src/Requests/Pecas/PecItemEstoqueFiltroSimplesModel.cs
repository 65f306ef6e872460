/*
 * A simple stock-item filter: Empresa and Revenda, an optional Contato, Descricao and public code,
 * and a PrecoSiteVW flag that is false unless set.
 */
namespace MelveLin.DTO.Requests.Pecas
{
    public class PecItemEstoqueFiltroSimplesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public string? Descricao { get; set; }
        public string? ItemEstoquePub { get; set; }
        public bool PrecoSiteVW { get; set; }
    }
}
