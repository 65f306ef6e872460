/*
 * Holds the vehicle API integration settings and picks between production and homologation
 * addresses from a one-character flag. Callers check utilizaIntegracao first, then use
 * obterUrlAutenticacao and obterUrlBase; both read the same AmbienteAtivoApivec flag, so the token
 * and service URLs always come from the same environment.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaApiVeiculosModel
    {
        public char UtilizaIntegracaoApivec { get; set; }
        public char AmbienteAtivoApivec { get; set; }
        public string LinkTokenProdApivec { get; set; }
        public string LinkTokenHomoApivec { get; set; }
        public string LinkWsProdApivec { get; set; }
        public string LinkWsHomoApivec { get; set; }
        public string MetodoApivec { get; set; }
        public string UsuarioApivec { get; set; }
        public string SenhaApivec { get; set; }

        public bool utilizaIntegracao()
        {
            // Only an uppercase 'S' turns the integration on; 'N', a lowercase 's' or an unset
            // char all give false.
            return this.UtilizaIntegracaoApivec == 'S';
        }

        public bool validarAmbienteProd()
        {
            return this.AmbienteAtivoApivec == 'P';
        }

        public string obterUrlBase()
        {
            if (this.validarAmbienteProd())
            {
                return this.LinkWsProdApivec;
            }
            return this.LinkWsHomoApivec;
        }

        public string obterUrlAutenticacao()
        {
            if (this.validarAmbienteProd())
            {
                return this.LinkTokenProdApivec;
            }
            return this.LinkTokenHomoApivec;
        }
        
    }
}
