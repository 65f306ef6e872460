/*
 * Holds one budget allocation row, where the budget number and allocated quantity may be null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AlocacoesItensOrcamentosModel
    {
        public int? NumeroOrcamento { get; set; }

        public long Contato { get; set; }

        public double Quantidade { get; set; }

        public double? QuantidadeAlocada { get; set; }

        public double Valor { get; set; }
    }
}
