/*
 * Describes one service line of a quote: labor code, request and entry numbers, description,
 * quantity and total value.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class OrcamentoServicoResult
    {
        public string MaoDeObra { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValTotal { get; set; }
    }
}
