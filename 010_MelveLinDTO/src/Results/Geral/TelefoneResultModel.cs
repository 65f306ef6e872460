/*
 * Phone number with area code and a TelefonesResult type value.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class TelefoneResultModel
    {
        public TelefonesResult TipoTelefone { get; set; }
        public string Ddd { get; set; }
        public string Telefone { get; set; }
    }
}
