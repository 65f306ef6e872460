/*
 * Both filters may be absent: DataProcessamento is nullable, and ApenasRecentes is a string rather
 * than a bool.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class BuscaContatosAndamentoRequest
    {
        public DateTime? DataProcessamento { get; set; }
        public string ApenasRecentes { get; set; }
    }
}
