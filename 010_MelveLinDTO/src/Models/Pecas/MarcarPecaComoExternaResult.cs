/*
 * Reply after marking a part external: new button caption and success text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class MarcarPecaComoExternaResult
    {
        public string BtnPecaExternaCaption { get; set; }
        public string MensagemSucesso { get; set; }
    }
}
