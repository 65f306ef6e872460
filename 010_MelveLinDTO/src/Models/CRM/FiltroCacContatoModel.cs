namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Contact registration filter with interest vehicle, lead, routing and customer vehicle data.
    /// </summary>
    public class FiltroCacContatoModel
    {
        /// <summary>
        /// Non-nullable ints such as empresa, revenda, cliente and formaContato read 0 when never
        /// set, while the int? and long? fields read null, so only the nullable ones can tell unset
        /// from zero.
        /// </summary>
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string familiaVeiculoInteresse { get; set; }
        public int? codigoLead { get; set; }
        public string modeloVeiculoInteresse { get; set; }
        public int vendedorEncaminhado { get; set; }
        public string ProspecaoPerdida { get; set; }
        public int codigoUsuario { get; set; }
        public string corExterna { get; set; }
        public string corInterna { get; set; }
        public int formaContato { get; set; }
        public string descricao { get; set; }
        public int interessePor { get; set; }
        public int origemTrafego { get; set; }
        public int? revendaLead { get; set; }
        public int cliente { get; set; }
        public string clienteMarca { get; set; }
        public int? marcaVeiculoCliente { get; set; }
        public int? modeloVeiculoCliente { get; set; }
        /// <summary>
        /// VendaGerente defaults to false; NegocioFechado is bool? and so has a third, null state.
        /// </summary>
        public bool VendaGerente { get; set; }
        public bool? NegocioFechado { get; set; }
        public long? CodigoMarca { get; set; }
        public long? CodigoModelo { get; set; }
        public long? VersaoModelo { get; set; }
        /// <summary>
        /// ContatoRealizado and ProspecaoPerdida are strings, not bools.
        /// </summary>
        public string ContatoRealizado { get; set; }
        public long? CampanhaClienteId { get; set; }
        public int? MotivoProspecaoPerdida { get; set; }
        public int? AnoModelo { get; set; }
    }
}
