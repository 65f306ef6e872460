namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Recebe o valor da descrição do item
    /// </summary>
    public class JunNotaFiscalDescLivreRequest
    {
        /// <summary>
        /// The invoice is identified by client, transaction type, number and series together.
        /// </summary>
        public int Cliente { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Codigo do item na nota
        /// </summary>
        public string CodigoItem { get; set; }

        /// <summary>
        /// Descrição do item na nota
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Quantidade do item caso esteja zerado envia nulo
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor do item
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Desconto do item se estiver zerado envia para a tabela nulo
        /// </summary>
        public decimal Desconto { get; set; }

        /// <summary>
        /// Codigo de tributação do item
        /// </summary>
        public int CodigoTributacao { get; set; }
        /// <summary>
        /// Position of the line within the invoice's free-text description.
        /// </summary>
        public int Ordem { get; set; }
    }

    /// <summary>
    /// Modelo request para descrever qual nota fiscal deseja excluir da exib_descricao livre usandao a procedure
    /// </summary>
    public class JunExclusaoNotaFiscalDescricaoLivreRequest
    {
        /// <summary>
        /// Contador selects which free-text line of the invoice is removed.
        /// </summary>
        public int Pedido { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
    }
}
