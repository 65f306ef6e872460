/*
 * Shared service-entry fields: order and launch numbers, mechanic, dates, service code and type,
 * quantities and reason, plus contact and solicitation keys. Nullable members mark values that may
 * be absent.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BaseServicoModel
    {
        public int? NroLancamento { get; set; }
        public int? NroOs { get; set; }
        public int? Mecanico { get; set; }
        /// <summary>
        /// ManterAberto and Encerrar are char flags that default to '\0' when unset.
        /// </summary>
        public char ManterAberto { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Servico { get; set; }
        public string TipoServico { get; set; }
        /// <summary>
        /// Quantidade is a double, while QtdFuturo is a nullable int.
        /// </summary>
        public double Quantidade { get; set; }
        public int? QtdFuturo { get; set; }
        public int? Motivo { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public char Encerrar { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamentoSol { get; set; }
    }
}
