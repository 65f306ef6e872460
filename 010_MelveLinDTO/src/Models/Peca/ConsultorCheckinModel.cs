/*
 * Pairs a CodigoConsultorCheckin code with its NomeConsultorVenda.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class ConsultorCheckinModel
    {
        public int CodigoConsultorCheckin { get; set; }
        public string NomeConsultorVenda { get; set; }
    }
}
