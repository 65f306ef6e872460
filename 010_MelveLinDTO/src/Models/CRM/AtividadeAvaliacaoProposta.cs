/*
 * Links an integer evaluation value to an activity code.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AtividadeAvaliacaoProposta
    {
        public int Avaliacao { get; set; }
        public string CodAtividade { get; set; }

    }
}
