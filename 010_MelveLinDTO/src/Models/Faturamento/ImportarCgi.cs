/*
 * Extends the CGI import request with brand, processing date, login and database connection
 * settings, all as unvalidated strings.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportarCgi : ImportarCgiRequest
    {
        public string Marca { get; set; }
        /// <summary>
        /// Held as a string rather than DateTime, so no date format is enforced here.
        /// </summary>
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string BancoDados { get; set; }
        public string DataBase { get; set; }
        public string SenhadoBanco { get; set; }
        public string UsuarioOracle { get; set; }
        public string HabilitaMonitor { get; set; }
        public string Espelhado { get; set; }



    }
}
