/*
 * Periodic service request holding parts and services; both lists start empty instead of null, and
 * Kit is nullable, staying null when unset.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class SolicitacaoPeriodicoModel
    {
        public List<ServicoPeriodicoModel> Servicos { get; set; } = new List<ServicoPeriodicoModel>();
        public string Descricao { get; set; }
        public string TipoServico { get; set; }
        public int? Kit { get; set; }
        public List<PecaPeriodicoModel> Pecas { get; set; } = new List<PecaPeriodicoModel>();
    }
}
