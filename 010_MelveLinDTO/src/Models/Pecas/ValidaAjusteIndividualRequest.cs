/*
 * Pairs a question text with a RealizaAjusteIndividualInventarioRequest held as InfoModal.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ValidaAjusteIndividualRequest
    {
        public string PerguntaSolicitarAutorizacao { get; set; }
        public RealizaAjusteIndividualInventarioRequest InfoModal { get; set; }
    }
}
