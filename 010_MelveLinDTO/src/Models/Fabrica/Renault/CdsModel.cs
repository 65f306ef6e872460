namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// An open vehicle contact of a client (CAC_CONTATO) with its owner and the client's name.
    /// </summary>
    public class CdsModel
    {
        public int? Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string NomeUsuario { get; set; }
        public int Usuario { get; set; }
        public string NomeCliente { get; set; }
        public int UsuarioEncaminhadoOriginal { get; set; }
        public int UsuarioEncaminhado { get; set; }
    }
}
