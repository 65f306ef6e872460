/*
 * Mostly lower-case names. formaContato is an int here, while the Simples and Simplificado models
 * hold FormaContato as a string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoModel
    {
        public int formaContato { get; set; }
        public string tipoFormaContato { get; set; }
        public int empresa { get; set; }
        public string desFormaContato { get; set; }
        public string LeadPadraoRennotia { get; set; }
    }
}
