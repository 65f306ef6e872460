namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaPrazoModel : VeiTaxaPrazoBaseModel
    {
        public int Codigo { get; set; }
        public int Empresa { get; set; }
        public string FatorPrestacoes { get; set; }
        public string Padrao { get; set; }
        public string Prazo { get; set; }
        public string TabelaRetorno { get; set; }
        public string TaxaPrestacoes { get; set; }
    }
}
