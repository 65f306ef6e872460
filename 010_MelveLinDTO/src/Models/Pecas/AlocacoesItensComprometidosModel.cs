/*
 * Holds one committed allocation row: a contact, optional negotiated and committed quantities, a
 * value and an optional single-character flag.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AlocacoesItensComprometidosModel
    {
        public long Contato { get; set; }

        public double? QuantidadeNegociada { get; set; }

        public double? QuantidadeComprometida { get; set; }

        public double Valor { get; set; }

        public char? Oficina { get; set; }
    }
}
