/*
 * Describes one item sent for approval. It carries the keys, user and Funcao, question and message
 * text, item code and description, and the requested value and percentage. Optional fields hold
 * the NroSolicitacao, NroLancamento, OS numbers, unit value and quantity.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ItemParaAprovacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Usuario { get; set; }
        public int Funcao { get; set; }
        public int RetDesc { get; set; }
        public string Pergunta { get; set; }
        public string Mensagem { get; set; }
        public char Tipo { get; set; }
        public int CodItem { get; set; }
        public string DesItem { get; set; }
        /// <summary>
        /// ValorSolicitado is decimal while PercentualSolicitado is double, the same
        /// money-versus-percentage split used in GerAprovacaoCompletaModel.
        /// </summary>
        public decimal ValorSolicitado { get; set; }
        public double PercentualSolicitado { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamentoOs { get; set; }
        public char? TipoServicoOs { get; set; }
        public decimal? ValUnitario { get; set; }
        public decimal? Quantidade { get; set; }
    }
}
