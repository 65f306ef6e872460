using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Committed quantity and price values of a part. They are doubles, so rounding differences can
    /// appear when comparing totals.
    /// </summary>
    public class DadosValoresEInfoComprometidoModel
    {
        public string Comprometido { get; set; }

        public double QuantidadeComprometida { get; set; }

        /// <summary>
        /// QUANTIDADE DA PEÇA EM QUESTÃO.REFERENTE AO CAMPO DE MESMO NOME.
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// VALOR UNITÁRIO REFERENTE AO CAMPO DE MESMO NOME.
        /// </summary>
        public double ValorUnitario { get; set; }

        /// <summary>
        /// VALOR DE DESCONTO REFERENTE AO CAMPO DE MESMO NOME.
        /// </summary>
        public double ValorDesconto { get; set; }

        /// <summary>
        /// VALOR DO TOTAL REFERENTE AO CAMPO DE MESMO NOME.
        /// </summary>
        public double ValorTotal { get; set; }
    }
}
