/*
 * Holds a row of strings plus the non-nullable DataContato and the int Revenda.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacStatusContatoUsuarioModel
    {
        public string DesStatusContato { get; set; }
        public string Contato { get; set; }
        public DateTime DataContato { get; set; }
        public string Login { get; set; }
        public int Revenda { get; set; }
    }
}
