namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlResumoModel
    {
        public string CnpIvWeb { get; set; }
        public string CnpIcWeb { get; set; }
        public string CnpVisitasWeb { get; set; }
        public string CnpVendasWeb { get; set; }
        public string CnpIvTel { get; set; }
        public string CnpIcTel { get; set; }
        public string CnpVisitasTel { get; set; }
        public string CnpVendasTel { get; set; }
        public string CnpContatosCampanhas { get; set; }
        public string CnpVisitasCampanhas { get; set; }
        public string CnpVendasCampanhas { get; set; }
        public string CpOrigemTel { get; set; }
        public string CpOrigemWeb { get; set; }
        public string CpOrigemLeadVw { get; set; }
        public string CpOrigemLeadVwVenda { get; set; }
        public string CpOrigemWebVenda { get; set; }
        public string CpOrigemTelVenda { get; set; }
        public string CpOrigemOficina { get; set; }
        public string CpOrigemOficinaVendas { get; set; }
        public string CpOrigemEspontaneo { get; set; }
        public string CpOrigemEspontaneoVendas { get; set; }
        public string CpOrigemRetorno { get; set; }
        public string CpOrigemRetornoVendas { get; set; }
        public string DriveRealizado { get; set; }
        public string DriveNaoRealizado { get; set; }
        public string DriveRealizadoVenda { get; set; }
        public string DriveNaoRealizadoVenda { get; set; }
        public int Empresa { get; set; }
        public string Nome { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string VendasShowroom { get; set; }
        public string VendasTotais { get; set; }
        public string Vendedor { get; set; }
    }
}
