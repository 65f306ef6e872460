/*
 * Describes one kit with its parts and services; both lists start empty, and ValorTotal is stored
 * on its own rather than summed from them.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class ObterKitsResponseModel
    {
        public decimal ValorTotal { get; set; }
        public int Kit { get; set; }
        public string Descricao { get; set; }
        public List<PecaMobileModel> Pecas { get; set; } = new List<PecaMobileModel>();
        public List<ServicoMobileModel> Servicos { get; set; } = new List<ServicoMobileModel>();
    }
}
