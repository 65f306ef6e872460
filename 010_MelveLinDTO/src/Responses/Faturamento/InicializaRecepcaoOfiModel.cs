/*
 * Two button visibility flags returned to set up a reception screen.
 */
namespace MelveLin.DTO.Responses.Faturamento
{
    public class InicializaRecepcaoOfiModel
    {
        public bool BtnValorizacaoVisible { get; set; }
        public bool BtnAgendamentoVisible { get; set; }
    }
}
