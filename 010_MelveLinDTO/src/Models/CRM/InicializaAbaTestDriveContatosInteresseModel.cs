namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One test drive row for the interest tab: DesModelo, timestamp, Motivo, NovoUsado text and a
    /// Sequencia number.
    /// </summary>
    public class InicializaAbaTestDriveContatosInteresseModel
    {
        public string DesModelo { get; set; }
        public DateTime DtaHora { get; set; }
        public string Motivo { get; set; }
        public string NovoUsado { get; set; }
        public int Sequencia { get; set; }
    }
}
