namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Data to save a contact action: keys, UsuarioEncaminhado, callback time, DescProvidencia text
    /// and status fields.
    /// </summary>
    public class GravarContatoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int FormaContato { get; set; }
        public int Opcao { get; set; }
        public int UsuarioEncaminhado { get; set; }
        /// <summary>
        /// Nullable, so a save with no callback time sends null.
        /// </summary>
        public DateTime? DataHoraLigar { get; set; }
        public int Usuario { get; set; }
        public string DescProvidencia { get; set; }
        public int Cliente { get; set; }
        public string MotivoNaoVenda { get; set; }
        public int ContatoCliente { get; set; }
        public string StatusOportunidade { get; set; }
        /// <summary>
        /// Origem is a char; when unset it holds '\0'.
        /// </summary>
        public char Origem { get; set; }
    }
}
