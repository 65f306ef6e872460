namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Modelo de dados para requisições de gravação feitas decorrentes da tela | FAA | de Criação de Novo Contato.
    /// </summary>
    public class CacContatoFAAModel
    {
        /// <summary>
        /// No validation attributes are present, so zero or unset values pass through. AtivoPassivo
        /// is an int here, while the other models use a char for it.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        public int SubTipoTrafego { get; set; }
        public int TipoTrafego { get; set; }
        public int AtivoPassivo { get; set; }
        public string Descricao { get; set; }
        public bool ClienteIndicouVendedor { get; set; }
    }
}
