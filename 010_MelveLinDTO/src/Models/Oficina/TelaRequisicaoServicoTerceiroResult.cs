/*
 * Result with keys, the ServicoSolicitado text, a Valor, the UsuarioSolicitante and a Servico
 * code; Valor is decimal, so it holds exact base-ten amounts.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TelaRequisicaoServicoTerceiroResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public string ServicoSolicitado { get; set; }
        public decimal Valor { get; set; }
        public int UsuarioSolicitante { get; set; }
        public int Servico { get; set; }

    }
}
