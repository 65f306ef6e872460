/*
 * Three lowercase string fields; exp is kept as text, not as a date or a number.
 */
namespace MelveLin.DTO.Models.Faturamento.GetCep
{
    public class ResponseGetTokenModel
    {
        public string exp { get; set; }
        public string message { get; set; }
        public string token { get; set; }
    }
}
