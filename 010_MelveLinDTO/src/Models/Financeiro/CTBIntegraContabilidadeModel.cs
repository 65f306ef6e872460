/*
 * Carries two parallel sets of keys: Empresa, Revenda and Usuario, and pEmpresa, pRevenda and
 * pUsuario.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class CTBIntegraContabilidadeModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Espelhado { get; set; }
        public DateTime DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string HabilitaMonitor { get; set; }
        /// <summary>
        /// The p-prefixed values are separate properties, so setting Empresa leaves pEmpresa at
        /// zero.
        /// </summary>
        public string pTipo { get; set; }
        public int pUsuario { get; set; }
        public int pEmpresa { get; set; }
        public int pRevenda { get; set; }
        public long pOperacao { get; set; }
        public long pLctoInicial { get; set; }
        public long pDocumento { get; set; }
        /// <summary>
        /// Three bool switches, each false unless set.
        /// </summary>
        public bool pVlrLiquido { get; set; }
        public bool pAbaterIss { get; set; }
        public bool pAbaterPCC { get; set; }
    }
}
