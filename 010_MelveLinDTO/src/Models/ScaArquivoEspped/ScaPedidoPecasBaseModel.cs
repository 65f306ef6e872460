namespace MelveLin.DTO.Models.ScaArquivoEspped
{
    public class ScaPedidoPecasBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodSegmento { get; set; }
        public int CodSegmentoPeca { get; set; }
        public string Pedido { get; set; }
        public string ItemEstoque { get; set; }
    }
}
