/*
 * Pairs a symptom record with its set of input flags; both properties are null until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class InicializaMenuSintomasResult
{
    public OfiAtendSintomasRennotiaModel ConsultaTela { get; set; }
    public InputVisiveisModel InputVisivel { get; set; }
}
