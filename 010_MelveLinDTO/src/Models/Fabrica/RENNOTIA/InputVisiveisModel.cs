/*
 * Seven independent boolean flags, one for each named input or button. A new instance has every
 * flag false until a caller sets it.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class InputVisiveisModel
{
    public bool PerguntasAtendimentoEnabled { get; set; }
    public bool DefinicaoBarulhosRuidosEnabled { get; set; }
    public bool EsquerdoEnabled { get; set; }
    public bool DireitoEnabled { get; set; }
    public bool BtnAlterarEnabled { get; set; }
    public bool BtnGravarEnabled { get; set; }
    public bool BtnCancelarEnabled { get; set; }
}
