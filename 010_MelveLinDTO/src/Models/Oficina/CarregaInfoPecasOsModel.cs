/*
 * Describes one parts entry of a service order: the key fields (Empresa, Revenda, NroOs,
 * NroLancamento), the stock item, quantity and unit price, discounts, and many optional tax,
 * shipment and return-note values. DataAnnotations attributes limit each required number by digit
 * count and each string by length, while most nullable fields carry no validation at all.
 * FecharOsResult returns a list of these in ListaPecas.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CarregaInfoPecasOsModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, because the value can never be null; Range
        /// is what rejects input, here anything outside 0 to 999999.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        /// <summary>
        /// The bound is beyond int, so the double overload of Range is used; 9999999999 passes and
        /// 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Nullable fields like this one have no attributes, so both null and any value pass
        /// validation.
        /// </summary>
        public int? NroLancamentoSol { get; set; }
        public int? Kit { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        public int? CodigoTributacao { get; set; }
        public int? Motivo { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Vendedor { get; set; }
        public int? Mecanico { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and MaxLength then caps the
        /// value at 6 characters, so "ABCDEFG" fails.
        /// </summary>
        [Required]
        [MaxLength(6)]
        public string TipoServico { get; set; }
        public DateTime? DtaRequisicao { get; set; }
        public long? NroRequisicao { get; set; }

        /// <summary>
        /// Quantidade has no Range, so zero and negative quantities pass, and Required cannot fail
        /// on a double.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }
        /// <summary>
        /// The discounts here are double while ValUnitario is decimal; C# has no implicit
        /// conversion between the two, so arithmetic that mixes them needs an explicit cast.
        /// </summary>
        public double? ValDesconto { get; set; }
        public double? PerDesconto { get; set; }

        [Required]
        public decimal ValUnitario { get; set; }
        public decimal? ValUnitarioImp { get; set; }
        public char? TipoDesconto { get; set; }

        /// <summary>
        /// Single digit: values 0 through 9 pass and 10 fails.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int TipoLancamento { get; set; }
        /// <summary>
        /// Defaults to 1 whenever the object is built without a value for it, and it has no
        /// validation.
        /// </summary>
        public int IndTot { get; set; } = 1;
        public char? TipoAtendimento { get; set; }
        public int? LocalDevolucao { get; set; }
        public double? QtdDevolvida { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable char, so an unset Situacao stays '\0' and still
        /// passes.
        /// </summary>
        [Required]
        public char Situacao { get; set; }
        public char? SitGarantiaGm { get; set; }
        public double? ValDescontoFranquia { get; set; }
        public double? ValIpi { get; set; }
        public double? PerIpi { get; set; }
        public long? ContatoNfRemessa { get; set; }
        public long? ContatoNfRetorno { get; set; }
        public int? SecaoOficina { get; set; }
        public decimal? ValBaseGarantia { get; set; }
        public decimal? ValIcmsComoDesconto { get; set; }
        public decimal? BaseIcmsRetido { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public char? CalcIcmsRetidoSemSomarnf { get; set; }
        public decimal? ValBasePcc { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? ValDescontoIrrf { get; set; }

        /// <summary>
        /// MaxLength counts characters and lets null through, since this field is not Required.
        /// </summary>
        [MaxLength(20)]
        public string ItemEstoquePubPaf { get; set; }
        public int? ClaimNoIls { get; set; }
        public char? DamageCausingIls { get; set; }
        public char? PecaExternaIls { get; set; }
        public decimal? ValBasePisSt { get; set; }
        public decimal? ValBaseCofinsSt { get; set; }
        public decimal? ValRetencaoPis { get; set; }
        public decimal? ValRetencaoCofins { get; set; }
        public decimal? ValBcFcp { get; set; }
        public double? AliqIcmsCombPobre { get; set; }
        public decimal? ValIcmsCombPobreza { get; set; }
        public decimal? ValBcfcpSt { get; set; }
        public double? AliqFcpSt { get; set; }
        public decimal? ValFcpSt { get; set; }
        public char? FracionaAutopartAtual { get; set; }
        public char? ItemRecon { get; set; }
        public int? EmpresaReferencialArmaz { get; set; }
        public int? RevendaReferencialArmaz { get; set; }
        public long? NotaFiscalReferencialArmaz { get; set; }

        [MaxLength(5)]
        public string SerieReferencialArmaz { get; set; }
        [MaxLength(3)]
        public string TransacaoReferencialArmaz { get; set; }
        public int? ContadorReferencialArmaz { get; set; }
        public long? ContatoNfDevolucaoTerceiro { get; set; }
        public int? OrdemNfseDesteItem { get; set; }

        [MaxLength(90)]
        public string Descricao { get; set; }
        public long? Aprovacao { get; set; }

        [MaxLength(20)]
        public string PacotePps { get; set; }
        public char? PacoteOriginalPps { get; set; }
        public decimal? BaseDescontoIrrf { get; set; }
        public double? PctIrrf { get; set; }
        [MaxLength(50)]
        public string DescCategoriaIrrf { get; set; }

        /// <summary>
        /// Required plus MaxLength(20): null or blank fails, and so does any string longer than 20
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Allows up to 90 characters, the same limit as the optional Descricao field.
        /// </summary>
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public char? TipoServicoOs { get; set; }

        [MaxLength(40)]
        public string Nome { get; set; }
        public double? ValDescontoReal { get; set; }
        public long? NroOrcamento { get; set; }
        public int? PoliticaPrecoPeca { get; set; }
        [MaxLength(17)]
        public string Locacao { get; set; }
        public char? GarRecallLanreria { get; set; }
        public int? PsaFfTipo { get; set; }
        public long? NroNfRemessa { get; set; }
        /// <summary>
        /// The remittance and return notes each pair a number with a date, and both halves are
        /// nullable and unchecked, so either can be present without the other.
        /// </summary>
        public DateTime? DtaNfRemessa { get; set; }
        public long? NroNfRetorno { get; set; }
        public DateTime? DtaNfRetorno { get; set; }
    }
}
