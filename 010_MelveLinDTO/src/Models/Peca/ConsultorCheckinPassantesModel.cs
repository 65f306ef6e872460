namespace MelveLin.DTO.Models.Peca
{
    public class ConsultorCheckinPassantesModel
    {
        public int CodigoConsultor { get; set; }
        public string NomeConsultor { get; set; }
    }
}
