/*
 * A validated row holding key fields, item, quantities, prices, discount, tax data and the
 * mechanic. Range and MaxLength attributes bound the key and text fields. IndTot defaults to 1, so
 * an instance keeps the second documented meaning unless a caller sets 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConPecaSolicitadaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Because 9999999999 does not fit in an int, this Range uses its double overload, so the
        /// bounds are compared as doubles; 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }
        /// <summary>
        /// Only a single digit from 0 through 9 is accepted; 10 fails.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }
        public int? Kit { get; set; }
        public int? ItemEstoque { get; set; }
        [Required]
        public double Quantidade { get; set; }
        /// <summary>
        /// Nullable, unlike the required Quantidade, so a row can carry a quantity with no
        /// allocated amount recorded.
        /// </summary>
        public double? QtdAlocada { get; set; }
        [Required]
        public double ValUnitario { get; set; }
        public double? ValDesconto { get; set; }
        public double? PerDesconto { get; set; }
        public char? TipoDesconto { get; set; }
        public DateTime? DtaSolicitacao { get; set; }
        /// <summary>
        /// MaxLength counts characters, and a null string passes.
        /// </summary>
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        public long? PosicaoFiscal { get; set; }
        public double? PctPisImporta { get; set; }
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public decimal? PrecoPublicoAtual { get; set; }
        public char? IpiVenda { get; set; }
        public double? AliquotaIpi { get; set; }
        [MaxLength(3)]
        public string GrupoDesconto { get; set; }
        public int? Mecanico { get; set; }
        [MaxLength(40)]
        public string Nome { get; set; }
        public char? ItemRecon { get; set; }
        public double? QtdPecaOs { get; set; }

        /// <summary>
        /// Atribui 0 para fazer manuntenção na OS_PECAS senão atribui 1 para fazer manuntenção na DBAUTO.TRIBUTACAO
        /// </summary>
        public int IndTot { get; set; } = 1;
    }
}
