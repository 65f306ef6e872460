namespace MelveLin.DTO.Models.Geral
{
    public class PecItensQuantidadeRomaneioModel
    {
        public int CodigoItemEstoque { get; set; }
        public int QuantidadeParaImprimir { get; set; }
        public int? Ordem { get; set; }
        public string Kit { get; set; }
        public decimal ValUnitario { get; set; }
        public string ItemEstoquePub { get; set; }
        public bool PossuiItemCoringa { get; set; }
        public decimal QuantidadeRomaneio { get; set; }
        public decimal QuantidadeSaldo { get; set; }
        public decimal QuantidadeRequisitada { get; set; }
        public string ItemCoringa { get; set; }
        public byte[] Imagem { get; set; }
    }
}
