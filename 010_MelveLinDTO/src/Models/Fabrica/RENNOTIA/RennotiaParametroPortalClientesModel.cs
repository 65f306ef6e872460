/*
 * Two address bundles: visits with their start date, and six customer-registration addresses. The
 * update model copies each of these properties under the same name.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametrosUrlVisitas
    {
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime InicioEnvioVisitas { get; set; }
        public string UrlVisitas { get; set; }

    }
    public class RennotiaParametrosUrlClientes
    {        
        public string UrlCadastroCliente { get; set; }
        public string UrlContatosClientes { get; set; }
        public string UrlCadastroDadosReceita { get; set; }
        public string UrlCnaeSecundario { get; set; }
        public string UrlQuadroSocietario { get; set; }
        public string UrlCadastroGrupoEmpresarial { get; set; }
    }
}
