namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlFluxoLojaModel
    {
        public int Empresa { get; set; }
        public string Nome { get; set; }
        public int Revenda { get; set; }
        public string SqlCpOrigemRetorno { get; set; }
        public string SqlFenlemexIcWeb { get; set; }
        public string SqlVendasQtd { get; set; }
        public string SqlVendedorContatou { get; set; }
        public int Usuario { get; set; }
        public string Vendedor { get; set; }
    }
}
