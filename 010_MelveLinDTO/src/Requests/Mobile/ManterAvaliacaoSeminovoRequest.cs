/*
 * Wraps one AvaliacaoSeminovoRequest together with the branch, the user and a Modo string.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterAvaliacaoSeminovoRequest
    {
        public FilialRequest Filial { get; set; } 
        public string CodigoUsuario { get; set; }
        public string Modo { get; set; }
        public AvaliacaoSeminovoRequest AvaliacaoSeminovo { get; set; }
    }
}
