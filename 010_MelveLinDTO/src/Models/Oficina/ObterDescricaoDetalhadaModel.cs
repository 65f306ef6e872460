/*
 * Four keys locating one solicitation's detailed description; GravarDescricaoDetalhadaModel uses
 * the same keys.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDescricaoDetalhadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
    }
}
