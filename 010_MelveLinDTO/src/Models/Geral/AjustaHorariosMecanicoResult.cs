/*
 * Returns a boolean outcome with separate alert and success message texts.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AjustaHorariosMecanicoResult
    {
        public string MensagemAlerta { get; set; }
        public string MensagemSucesso { get; set; }
        public bool Result { get; set; }
    }
}
