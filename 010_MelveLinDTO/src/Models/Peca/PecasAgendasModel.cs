/*
 * Describes one part line of an agenda. It holds stock and kit codes, the NroLancamento and
 * NroSolicitacao keys, Situacao with its description, and decimal amounts from PrecoPublicoAtual
 * to ValorTotal.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class PecasAgendasModel
    {
        /// <summary>
        /// This is text, not a bool, so a reader has to compare it against whatever values the
        /// filler writes.
        /// </summary>
        public string CalculaPrecoKit { get; set; }
        public string DescricaoItem { get; set; }
        public string DescricaoSituacao { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string KitCodigo { get; set; }
        public string KitDescricao { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        /// <summary>
        /// This is a decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal Quantidade { get; set; }
        public string Situacao { get; set; }
        public string TipoKit { get; set; }
        public string TipoKitDescricao { get; set; }
        public string UnidadeMedida { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
