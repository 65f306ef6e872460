/*
 * Describes one request together with its items.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SolicitacoesModel
    {
        public int CodigoSolicitacao { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public decimal ValorTotal { get; set; }
        /// <summary>
        /// Nullable, so null marks a request with no origin number.
        /// </summary>
        public int? NRO_SOLICITACAO_ORIGEM { get; set; }
        public string TIPO_SERVICO { get; set; }
        public string IMPORTADO { get; set; }
        public bool Editavel { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned; nothing here sums these items into
        /// ValorTotal.
        /// </summary>
        public List<ItensSolicitacoesModel> Itens { get; set; }
    }
}
