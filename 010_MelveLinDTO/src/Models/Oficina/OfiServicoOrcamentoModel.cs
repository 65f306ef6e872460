/*
 * Validated budget line that links a contact, an NroSolicitacao and an entry to one service, with
 * quantity, price, discounts and a scheduling flag, for a given Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoOrcamentoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Contato { get; set; }

        /// <summary>
        /// NroOrcamento is the only key number without Required, and it defaults to 0 when it is
        /// not sent.
        /// </summary>
        public long NroOrcamento { get; set; }

        [Required]
        public int NroSolicitacao { get; set; }

        [Required]
        public int NroLancamento { get; set; }

        [Required]
        public int Situacao { get; set; }

        public int? Especialidade { get; set; }

        public int? Mecanico { get; set; }

        public int? Kit { get; set; }

        [Required]
        public int Servico { get; set; }

        [Required]
        public double Quantidade { get; set; }

        /// <summary>
        /// ValUnitario, both discounts and ValAjustado are optional doubles, and null means no
        /// value was sent.
        /// </summary>
        public double? ValUnitario { get; set; }

        public double? ValDesconto { get; set; }

        public double? PerDesconto { get; set; }

        public double? ValAjustado { get; set; }

        public char? TipoDesconto { get; set; }

        [Required]
        public char Agendado { get; set; }

        [MaxLength(40)]
        public string Descricao { get; set; }
    }
}
