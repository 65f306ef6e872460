/*
 * Base fields of a ScaPedidoPecas record: Empresa, Revenda, the two segment codes, the Pedido
 * number, and ItemEstoque, which is a string here rather than an int.
 */
namespace MelveLin.DTO.Models.ScaArquivoEspped
{
    public class ScaPedidoPecasBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CodSegmento { get; set; }
        public string CodSegmentoPeca { get; set; }
        public int Pedido { get; set; }
        public string ItemEstoque { get; set; }
    }
}
