/*
 * FormaContato is a string here, though other models hold it as an int.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoSimplesModel
    {
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public string FormaContato { get; set; }
    }
}
