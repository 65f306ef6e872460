/*
 * Pairs an error message with a found flag. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class MotivoDesoneracaoModel
    {
        public string MensagemErro { get; set; }
        public bool EncontrouMotivoDesoneracao { get; set; }
    }
}
