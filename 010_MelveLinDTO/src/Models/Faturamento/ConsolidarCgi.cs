/*
 * Extends ConsolidaCgiRequest with strings for the brand, processing date, login and database.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsolidarCgi : ConsolidaCgiRequest
    {
        public string Marca { get; set; }
        /// <summary>
        /// Redeclaring Usuario hides the inherited [Required] property, so code holding this object
        /// as ConsolidaCgiRequest reads a separate value.
        /// </summary>
        public int Usuario { get; set; }
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string BancoDados { get; set; }
        public string DataBase { get; set; }
        public string SenhadoBanco { get; set; }
        public string UsuarioOracle { get; set; }
        public string HabilitaMonitor { get; set; }
        public string Espelhado { get; set; }

        public char? RespostaImprimirNF { get; set; }
        public char? PerguntaImprimirNota { get; set; }
    }
}
