/*
 * Validated labour-service line with entry number, optional kit, labour and model codes,
 * descriptions, budget number, quantity, price, discounts and status.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoOSCupomRevisaoMaoObraModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        public int? Kit { get; set; }

        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Required]
        [MaxLength(15)]
        public string Maodeobra { get; set; }

        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }

        [MaxLength(8)]
        public string AdicionalServico { get; set; }

        [Required]
        [MaxLength(35)]
        public string DesResumida { get; set; }

        public char? TipoServicoOs { get; set; }

        [MaxLength(40)]
        public string Nome { get; set; }
        public long? NroOrcamento { get; set; }

        /// <summary>
        /// Quantidade and the discount fields are double while ValServico is decimal, so in C# any
        /// arithmetic that mixes them needs an explicit conversion.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        public decimal ValServico { get; set; }
        public double? PerDesconto { get; set; }
        public double? ValDesconto { get; set; }

        [MaxLength(6)]
        public string TipoServico { get; set; }

        /// <summary>
        /// Situacao is a non-nullable char, so an unsent value becomes '\0', and Required does not
        /// reject that because it is not null.
        /// </summary>
        [Required]
        public char Situacao { get; set; }

        [MaxLength(40)]
        public string Descricao { get; set; }
        public double? ValDescontoReal { get; set; }
    }
}
