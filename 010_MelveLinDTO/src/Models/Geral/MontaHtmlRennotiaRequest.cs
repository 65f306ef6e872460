/*
 * Carries every field as a plain string, including appointment date and hour, so this class does
 * no conversion or validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class MontaHtmlRennotiaRequest
    {
        public string Cliente { get; set; }
        public string Modelo { get; set; }
        public string Placa { get; set; }
        public string DataAgendamento { get; set; }
        public string HoraAgendamento { get; set; }
        public string Endereco { get; set; }
        public string EnderecoRodape { get; set; }
        public string Telefone { get; set; }
    }
}
