/*
 * Carries Empresa, Revenda and ClassificacaoPadrão; that property's name contains a non-ASCII
 * letter, so any field name derived from it contains that letter too.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class CarregaDadosIniciaisXentryRennotiaRequest
    {
        public string ClassificacaoPadrão { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
