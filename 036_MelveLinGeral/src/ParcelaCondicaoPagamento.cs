/*
 * Settable day count and decimal amount, with an empty constructor.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral
{
    public class ParcelaCondicaoPagamento
    {
        public ParcelaCondicaoPagamento() { }

        public int Dias { get; set; }

        public decimal Valor { get; set; }
    }
}
