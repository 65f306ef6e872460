/*
 * Identifies one quote item on top of the inherited attendance identifier. It carries the contact,
 * an optional client, a stock item or labor code, request and entry numbers, condition, counter,
 * days, value, service type and order; the nullable fields may be left out.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Televendas
{
    public class ExcluirItemOrcamentoRequest : IdentificadorBaseAtendimentoModel
    {
        public long Contato { get; set; }
        public int? Cliente { get; set; }
        public int ItemEstoque { get; set; }
        public string MaoDeObra { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int Condicao { get; set; }
        public int Contador { get; set; }
        public int NumeroDeDias { get; set; }
        public decimal Valor { get; set; }
        public string TipoServicoOS { get; set; }
        public int? Ordem { get; set; }
    }
}
