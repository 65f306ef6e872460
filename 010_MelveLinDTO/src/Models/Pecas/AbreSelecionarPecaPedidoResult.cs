/*
 * Settings returned when piece selection on an order is opened, with field names given as strings
 * alongside several flags. The nullable char members can come back without a value, so readers
 * check HasValue before using them.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AbreSelecionarPecaPedidoResult
    {
        public bool QtdeEmbalagem { get; set; }

        public string CampoPreco { get; set; }

        public string CampoQuantidade { get; set; }

        public char? PedidoPecas { get; set; }

        public int TipoFonte { get; set; }

        public bool UsaDrabetixRim { get; set; }

        public char? OrigemItemPedidoRimDrabetix { get; set; }

        public string CampoOrdem { get; set; }

        public string CampoStatusPd001 { get; set; }

        public bool PedidoTransmitido { get; set; }

        public char? Valorizacao { get; set; }

        public bool CampoFornecedorVendaDiretaVisible { get; set; }

        public bool AjustaLoteCompraSelrozo { get; set; }

        /// <summary>
        /// Unlike the other char members, this one is not nullable, so it holds '\0' when never
        /// set.
        /// </summary>
        public char TipoPedidoSelrozo { get; set; }
    }
}
