/*
 * Carries one item's monetary amounts, codes and text as a plain property bag with no behaviour of
 * its own. Most amounts are nullable decimals that accept any value. A few members carry
 * DataAnnotations attributes, which take effect only when a caller runs a validator over the
 * object, such as Validator.TryValidateObject with validateAllProperties set to true; without that
 * flag only the Required checks run.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.IntegracaoContabil
{
    public class ServicoDataSet
    {
        /// <summary>
        /// Because decimal cannot hold null, an omitted value arrives as 0 and still passes the
        /// Required check.
        /// </summary>
        [Required]
        public decimal Venda { get; set; }

        /// <summary>
        /// Null here marks an amount as not supplied, distinct from 0; with no attributes on these
        /// members, negative and zero values pass validation.
        /// </summary>
        public decimal? Desconto { get; set; }

        public decimal? Custo { get; set; }

        public decimal? Icms { get; set; }

        public decimal? ValIcmsRetido { get; set; }

        public decimal? ValorIcmsAuxOutros { get; set; }

        public decimal? Ipi { get; set; }

        public decimal? Embalagem { get; set; }

        public decimal? Pis { get; set; }

        public decimal? Cofins { get; set; }

        public decimal? Csll { get; set; }

        public decimal? PisST { get; set; }

        public decimal? CofinsST { get; set; }

        public decimal? Frete { get; set; }

        public decimal? Seguro { get; set; }

        public decimal? IcmsFreteSeguro { get; set; }

        public decimal? ValEmbalagem { get; set; }

        public decimal? ValIrrf { get; set; }

        public decimal? ValEncargos { get; set; }

        public int? ItemEstoque { get; set; }

        public decimal? ValorIcmsRetARessarcir { get; set; }

        public decimal? ValorIcmsRetARecolher { get; set; }

        public decimal? ValIcmsRetidoPF { get; set; }

        public decimal? ValPisFPF { get; set; }

        public decimal? ValCofinsFPF { get; set; }

        public decimal? ValDespAduaneira { get; set; }

        public decimal? ImpostoImportacao { get; set; }

        public int? SecaoOficina { get; set; }

        public decimal? ValMajoracaoCofins { get; set; }

        public decimal? PisOutros { get; set; }

        public decimal? CofinsOutros { get; set; }

        public decimal? ValIcmsPartilRem { get; set; }

        public decimal? ValIcmsPartilDest { get; set; }

        public decimal? ValIcmsCombPobreza { get; set; }

        public decimal? DiferencaIcmsReduzido { get; set; }

        public decimal? ValCreditoIcmsSimplesNac { get; set; }

        public char? SomaIcmsRetTotalNota { get; set; }

        /// <summary>
        /// A negative value fails this Range check and produces the message given.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ValIcmsAntecipado { get; set; }

        public decimal? ValFretePF { get; set; }

        public decimal? ValIcmsFretePF { get; set; }

        public decimal? ValFcpStARecolher { get; set; }

        public decimal? ValIcms { get; set; }

        /// <summary>
        /// Accepts 0 through 999999999, so a ten-digit code such as 1000000000 fails with the
        /// nine-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int Servico { get; set; }

        public decimal? ValInssRetido { get; set; }

        public decimal? IcmsRetido { get; set; }

        public decimal? PlanoCapitalizacao { get; set; }

        public decimal? Bonificacao { get; set; }

        /// <summary>
        /// MaxLength skips null, so an absent value passes here, while a 21-character string fails.
        /// </summary>
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int CofinsOutrosSL { get; set; }

        public decimal? ValFcpST { get; set; }

        public decimal? IssQnRetido { get; set; }

        /// <summary>
        /// As with the other required decimal, a missing value becomes 0 and passes the Required
        /// check.
        /// </summary>
        [Required]
        public decimal NotaDespesa { get; set; }

        public decimal? IssQN { get; set; }

        public char? TipoItem { get; set; }

        public int? Categoria { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and MaxLength then rejects
        /// anything past 300 characters.
        /// </summary>
        [Required]
        [MaxLength(300)]
        public string Descricao { get; set; }

        public decimal? ValInssRetidoEmpresa { get; set; }

        public char? Tipo { get; set; }

        public decimal? ValIcmsPartilUFRem { get; set; }

        public decimal? ValIcmsPartilUFDest { get; set; }

        public decimal? ValSomaMei { get; set; }

        public decimal? ValDifalFCP { get; set; }

        public decimal? FunRural { get; set; }
    }
}
