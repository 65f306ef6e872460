/*
 * One part or service line on an agenda: Tipo, code, description, item and kit, quantity, optional
 * availability and total value, request date and numbers, situation, service type, and the
 * GarRecallLanreria and GeraChipSelrozo flag strings.
 */
namespace MelveLin.DTO.Models.Geral.RelFluxoAtendimentos
{
    public class PecaServicoAgendaModel
    {
        public string Tipo { get; set; }
        public decimal? Disponivel { get; set; }
        public decimal? ValTotal { get; set; }
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public DateTime DtaSolicitacao { get; set; }
        public string GarRecallLanreria { get; set; }
        public string GeraChipSelrozo { get; set; }
        public string ItemEstoque { get; set; }
        public string Kit { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public decimal Quantidade { get; set; }
        public string Situacao { get; set; }
        public string TipoServicoOs { get; set; }
    }
}
