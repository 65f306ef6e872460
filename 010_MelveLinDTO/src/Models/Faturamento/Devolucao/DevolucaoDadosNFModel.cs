namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class DevolucaoDadosNFModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }

        /// <summary>
        /// The lines of the invoice with their balance to return.
        /// </summary>
        public List<DevolucaoDadosItensNFModel> Itens { get; set; }
    }
}
