namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Modelo para adicionar um item em uma nota fiscal
    /// </summary>
    public class JunNotaFiscalItemRequest
    {
        /// <summary>
        /// Items are tied to their invoice through Cliente, TipoTransacao, Contato and SerieNf
        /// together.
        /// </summary>
        public int Cliente { get; set; }

        /// <summary>
        /// Tax code that is applied to this item.
        /// </summary>
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Codigo do tipo de transacao da nota fiscal
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Codigo do contato dos itens da nota fiscal
        /// </summary>
        public long Contato { get; set; }

        /// <summary>
        /// Serie da nota fiscal
        /// </summary>
        public string SerieNf { get; set; }

        /// <summary>
        /// Codigo do item da nota fiscal
        /// </summary>
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Quantidade do item da nota fiscal
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor e desconto do item na nota fiscal
        /// </summary>
        public decimal ValorItem { get; set; }

        /// <summary>
        /// se o item foi calculado S / N
        /// </summary>
        public char Calculado { get; set; }

    }
}
