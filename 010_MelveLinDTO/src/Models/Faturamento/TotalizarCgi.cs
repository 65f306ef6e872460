/*
 * Extends TotalizaCgiRequest with the same brand, date, login and database strings as
 * ConsolidarCgi. It does not redeclare Usuario or the print answers.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class TotalizarCgi : TotalizaCgiRequest
    {
        public string Marca { get; set; }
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
