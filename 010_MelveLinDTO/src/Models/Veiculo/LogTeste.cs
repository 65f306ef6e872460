/*
 * Holds one logged pair of historical and present values together with its type, pass number and
 * line number.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class LogTeste
    {
        public decimal ValorHistorico { get; set; }
        public decimal ValorPresente { get; set; }
        public string Tipo { get; set; }
        public int Passagem { get; set; }
        public int Linha { get; set; }
    }
}
