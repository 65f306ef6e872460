/*
 * Splits a service-order payment-form record into two classes. The base class holds the seven
 * identifying fields, and the derived class adds amounts, title reference fields and tax values.
 * The update structure and the update model use the base class alone to carry the record's
 * previous identity next to its new data.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoOsBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int NroOs { get; set; }

        /// <summary>
        /// Required rejects a TipoServicoOs that is null, empty or whitespace-only.
        /// </summary>
        [Required]
        public String TipoServicoOs { get; set; }

        /// <summary>
        /// Required can't fail on a non-nullable char, so the default '\0' also passes.
        /// </summary>
        [Required]
        public Char Origem { get; set; }

        [Required]
        public int Condicao { get; set; }

        [Required]
        public int NroDias { get; set; }
    }

    public class OfiFormaPagamentoOsModel : OfiFormaPagamentoOsBaseModel
    {

        /// <summary>
        /// Required can't fail on non-nullable Valor or Percentual, so any number passes.
        /// </summary>
        [Required]
        public decimal Valor { get; set; }
        [Required]
        public Double Percentual { get; set; }
        public long? Titulo { get; set; }
        /// <summary>
        /// MaxLength rejects a Duplicata of three or more characters, but it lets null through.
        /// </summary>
        [MaxLength(2)]
        public String? Duplicata { get; set; }
        public int? ClienteTitulo { get; set; }
        public int? RevendaTitulo { get; set; }
        [MaxLength(35)]
        public String? NroPac { get; set; }
        public Char? OrcamentoAprovado { get; set; }
        public double? ValTaxaAdicional { get; set; }
        public decimal? ValIssRetido { get; set; }
        public decimal? ValBasePiscofinsSt { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
        public decimal? ValBaseCsll { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? ValPecas { get; set; }
        public decimal? ValServicos { get; set; }
        public string SolicitacoesOs { get; set; }
    }
}
