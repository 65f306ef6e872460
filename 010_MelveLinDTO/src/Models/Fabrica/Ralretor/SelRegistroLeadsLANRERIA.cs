/*
 * Wraps one string, Selecionados, whose format is not parsed here.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class SelRegistroLeadsLANRERIA
    {
        public string Selecionados { get; set; }
    }
}
