/*
 * Describes one contract record built on ScaDadosContratoBaseModel. Each property carries a
 * database column name and validation limits. Under standard DataAnnotations validation, a null or
 * empty value passes the StringLength, RegularExpression and Range checks. Those checks only apply
 * to values that are actually supplied.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosContratoModel: ScaDadosContratoBaseModel
    {
        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CONTRACTNUMBER")]
        public string ContractNumber { get; set; }

        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("FINALDATE")]
        public string FinalDate { get; set; }

        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("FINALKM")]
        public string FinalKm { get; set; }

        /// <summary>
        /// CurrentSituation is the only property in this class marked Required, and it is capped at
        /// 50 characters.
        /// </summary>
        [Required(ErrorMessage = "Chassi é obrigatório. ")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CURRENTSITUATION")]
        public string CurrentSituation { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CONTRACTTYPE")]
        public string ContractType { get; set; }

        /// <summary>
        /// A regular expression check must match the whole value, so only "S" or "N" passes. A null
        /// ChargeType is not checked.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S -> Fatura Serviço contra Ixrano N -> Fatura Serviço contra Cliente. ")]
        [Column("CHARGETYPE")]
        public char? ChargeType { get; set; }

        /// <summary>
        /// As with ChargeType, FlagLocal accepts exactly "S" or "N", or null.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S -> Contrato Local N -> Contrato Nacional. ")]
        [Column("FLAGLOCAL")]
        public char? FlagLocal { get; set; }

        /// <summary>
        /// Because the match must cover the whole string, only "M" or "RM" passes. "MR" or "RMX"
        /// fails.
        /// </summary>
        [RegularExpression("(M|RM)", ErrorMessage = "O campo {0} aceita: M -> Manutenção Preventivas RM -> Manutenção Corretiva e Preventivas. ")]
        [Column("TIPOCONTRATO")]
        public string TipoContrato { get; set; }


        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("HOMEDEALER")]
        public string HomeDealer { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("HOMEDEALERNAME")]
        public string HomeDealerName { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("HOMEDEALERSHORTNAME")]
        public string HomeDealerShortName { get; set; }

        /// <summary>
        /// DiscountId must be exactly one digit from 1 to 4. For example, "12" and "5" both fail.
        /// </summary>
        [RegularExpression("[1234]", ErrorMessage = "O campo {0} aceita: 1 -> Desconto sobre Peças 2 -> Desconto sobre Óleo ou Lubrificantes 3 -> Valor Mão Obra 4 -> Comissão. ")]
        [Column("DISCOUNTID")]
        public string DiscountId { get; set; }

        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DISCOUNTIDDESCR")]
        public string DiscountIdDescr { get; set; }

        /// <summary>
        /// DiscountType accepts exactly "P" or "V", or null.
        /// </summary>
        [RegularExpression("[PV]", ErrorMessage = "O campo {0} aceita: P -> Percentual V -> Valor. ")]
        [Column("DISCOUNTTYPE")]
        public string DiscountType { get; set; }

        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DISCOUNTTYPEDESCR")]
        public string DiscountTypeDescr { get; set; }

        /// <summary>
        /// The bounds are inclusive, so 0 and 9999999 both pass. A negative value fails, and null
        /// is not checked.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("DISCOUNTVALUE")]
        public double? DiscountValue { get; set; }

        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DEALERID")]
        public string DealerId { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("EMAILS")]
        public string Emails { get; set; }

        public ScaDadosContratoModel() { }
    }
}
