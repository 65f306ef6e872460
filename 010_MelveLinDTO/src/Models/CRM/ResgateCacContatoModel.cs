namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Holds a char Resgate flag and the UsuarioEncaminhado int code.
    /// </summary>
    public class ResgateCacContatoModel
    {
        public char Resgate { get; set; }
        public int UsuarioEncaminhado { get; set; }
    }
}
