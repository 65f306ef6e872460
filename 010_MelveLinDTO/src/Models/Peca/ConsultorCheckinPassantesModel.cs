/*
 * Groups CheckinPassantesModel entries under one consultor. CheckinPassantes has no initializer
 * and stays null until it is assigned.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class ConsultorCheckinPassantesModel
    {
        public int CodigoConsultor { get; set; }
        public string NomeConsultor { get; set; }
        public List<CheckinPassantesModel> CheckinPassantes { get; set; }
    }
}
