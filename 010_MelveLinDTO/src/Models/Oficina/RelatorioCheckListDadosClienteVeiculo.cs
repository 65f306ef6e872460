namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Client (delivery address and phone) and vehicle of a visit with its service order, for the
    /// checklist report: the order columns are empty while no order is open, TelefoneCompleto is
    /// "DDD-number" and DataEmissaoOS is the short date as text.
    /// </summary>
    public class RelatorioCheckListDadosClienteVeiculo
    {
        public int? Cliente { get; set; }
        public string Nome { get; set; }
        public string Logradouro { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public long? CEP { get; set; }
        public string Municipio { get; set; }
        public string UF { get; set; }
        public int? DDD { get; set; }
        public long? Telefone { get; set; }
        public string Ramal { get; set; }
        public string TelefoneCompleto { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string CodigoFrota { get; set; }
        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public int? NumeroOS { get; set; }
        public string DataEmissaoOS { get; set; }
        public long? KM { get; set; }
    }
}
