/*
 * Plain data holder for one contact with its names and user identifiers; it has no attributes or
 * logic, so unset members stay 0 or null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ConsultaUsuarioContato
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string? Nome { get; set; }
        public int Usuario { get; set; }
        public string? NomeCliente { get; set; }
        public int UsuarioEncaminhadoOriginal { get; set; }
        public int UsuarioEncaminhado { get; set; }
    }
}
