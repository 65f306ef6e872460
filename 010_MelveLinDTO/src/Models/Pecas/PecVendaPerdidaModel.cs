using System;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Model referente ao Insert na 'PEC_VENDA_PERDIDA'
    /// </summary>
    public class PecVendaPerdidaModel
    {
        /// <summary>
        /// Together with Revenda and Contato, these fields hold the identifiers and facts of one
        /// lost sale written to PEC_VENDA_PERDIDA.
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Contato { get; set; }

        public int ItemEstoque { get; set; }

        public DateTime DtaVendaPerdida { get; set; }

        public int Motivo { get; set; }

        public int Quantidade { get; set; }

        public int Departamento { get; set; }

        public int Vendedor { get; set; }

        public int Usuario { get; set; }

        /// <summary>
        /// Nullable, so the frequency can be omitted while every other numeric field always carries
        /// a value, zero by default.
        /// </summary>
        public int? FrequenciaPerdidaToy { get; set; }

        /// <summary>
        /// Preco unitario que levava o usuario a decidir por nao concluir a venda
        /// </summary>
        public decimal PrecoPublico { get; set; }

        /// <summary>
        /// Preco unitario cobrado pela concorrencia
        /// </summary>
        public decimal PrecoCompetitivo { get; set; }

        /// <summary>
        /// Denominado como 'OBSERVAÇÃO'
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// NRO_SEQUENCIAL: the table's running number of the row (its highest plus one on insert).
        /// </summary>
        public int NroSequencial { get; set; }
    }
}
