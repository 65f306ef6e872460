/*
 * Common fields for report requests: Empresa, Revenda and Usuario codes, database connection
 * values and report naming, all text except the three codes. Report-specific requests such as
 * JsonRequestPlanoContas inherit from it.
 */
namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class JsonPadraoRelatorios
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string BancoDados { get; set; }
        public string DriverBanco { get; set; }
        public string DataBase { get; set; }
        public string UsuarioOracle { get; set; }
        public string SenhadoBanco { get; set; }
        public string Espelhado { get; set; }
        /// <summary>
        /// Text rather than a date, so its format is set by whoever fills it.
        /// </summary>
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string NomeRelatorio { get; set; }
        public string Marca { get; set; }

    }
}
