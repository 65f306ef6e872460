namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class GeraDevolucaoDadosNFModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public string TipoTransacao { get; set; }
        public List<DevolucaoDadosItensNFModel> Itens { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public int Contador { get; set; }
        public string CodigoModeloNFUsoFiscal { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int FatOperacao { get; set; }
        public string TipoNotaFiscal { get; set; }
    }
}
