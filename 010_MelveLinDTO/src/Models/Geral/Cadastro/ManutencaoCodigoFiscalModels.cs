/*
 * Maps one fiscal-operation record to database columns through Column attributes, with
 * data-annotation rules that a validator such as Validator.TryValidateObject enforces. Required
 * never fails on the int and double members, since they cannot be null, so a Range beside them is
 * the real limit. Nullable members carry no Required, and Range and StringLength both accept null,
 * so leaving them unset passes validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManutencaoCodigoFiscalModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int revenda { get; set; }

        /// <summary>
        /// Range is inclusive: 1 and 9999 pass, 0 and 10000 fail, so an unset 0 is rejected even
        /// though Required alone would accept it.
        /// </summary>
        [Required]
        [Range(1, 9999)]
        [Column("CODFISCAL_OPERACAO")]
        public int codFiscalOperacao { get; set; }

        /// <summary>
        /// No Required or length rule, so null, empty or any length passes.
        /// </summary>
        [Column("ANTECIPACAO")]
        public string antecipacao { get; set; }

        /// <summary>
        /// Required rejects blank text, then StringLength keeps 1 to 60 characters; 61 characters
        /// fail.
        /// </summary>
        [Required]
        [StringLength(60, MinimumLength = 1)]
        [Column("DES_CODFISCAL_OPERACAO")]
        public string desCodFiscalOperacao { get; set; }

        /// <summary>
        /// Unlike codFiscalOperacao, 0 is allowed here, and null passes because Range skips null.
        /// </summary>
        [Range(0, 9999)]
        [Column("CODFISCAL_SERVICO")]
        public int? codigoFiscalServico { get; set; }

        /// <summary>
        /// Required already rejects empty text, so MinimumLength 0 changes nothing: the value needs
        /// a non-whitespace character and at most 6 characters.
        /// </summary>
        [Required]
        [StringLength(6, MinimumLength = 0)]
        [Column("CODIGO_LIVROFISCAL")]
        public string codigoLivroFiscal { get; set; }

        /// <summary>
        /// The lower bound rejects negative values such as -0.5; 0 and positive values pass.
        /// </summary>
        [Required]
        [Range(0.00, Double.MaxValue)]
        [Column("ALIQUOTA_ICMS")]
        public double aliquotaICMS { get; set; }

        [Required]
        [Range(0.00, Double.MaxValue)]
        [Column("ICMS_RETIDO")]
        public double ICMSRetido { get; set; }

        /// <summary>
        /// These Required strings fail when blank, but their content is not restricted.
        /// </summary>
        [Required]
        [Column("ICMS_RETIDO_SUBST")]
        public string ICMSRetidoSubst { get; set; }

        [Required]
        [Column("SOMA_ICMS_RETIDO")]
        public string somaICMSRetido { get; set; }

        [Column("SOMA_ICMS_RETIDO_NOTA")]
        public string somaICMSRetidoNota { get; set; }

        [Required]
        [Column("ARREDONDA_ICMS")]
        public string arredondaICMS { get; set; }

        /// <summary>
        /// Null or blank text fails Required, and 16 or more characters fails StringLength.
        /// </summary>
        [StringLength(15, MinimumLength = 1)]
        [Required]
        [Column("CODIGO_ECF")]
        public string codigoECF { get; set; }

        [Required]
        [Column("PAGA_COMISSAO")]
        public string pagaComissao { get; set; }

        [Required]
        [Column("ENVIA_GARANTIA")]
        public string enviaGarantia { get; set; }

        /// <summary>
        /// Accepts null or 0 to 999; 1000 fails.
        /// </summary>
        [Range(0, 999)]
        [Column("OBS_PADRAO")]
        public int? obsPadrao { get; set; }

        [Column("CALCULAICMS_NAOGRAVA_NANF")]
        public string calculaICMSNaoGravaNANF { get; set; }

        /// <summary>
        /// From here on most members are nullable char with no rule, so null or any single
        /// character passes.
        /// </summary>
        [Column("FORMA_CALC_ICMSRET_DENTROUF")]
        public char? formaCalcICMSRetDentroUF { get; set; }

        [Column("IMP_ICMSRET_CAMPOS_NOTA")]
        public char? IMPICMSRetCamposNota { get; set; }

        [Column("IMP_ICMSRET_ESPACO_FISCO")]
        public char? IMPICMSRetCamposFisco { get; set; }

        [Column("CALC_ICMS_RETIDO_SEM_SOMARNF")]
        public char? calcICMSRetidoSemSomarNF { get; set; }

        [Column("IMP_ICMSNORMAL_DADOS_ADIC")]
        public char? IMPICMSNormalDadosAdic { get; set; }

        [Column("SOMA_ICMS_RETIDO_NOTA_DE")]
        public char? somaICMSRetidoNotaDE { get; set; }

        [Column("USO_COMB_LUBRIF")]
        public char? usoCombLubrif { get; set; }

        [Column("SOMA_ICMS_RETIDO_NOTA_PF")]
        public char? somaICMSRetNotaPF { get; set; }

        /// <summary>
        /// No Range applies, so null, zero or negative values pass.
        /// </summary>
        [Column("MODAL_BASE_CALC_ICMS_ST")]
        public int? modalBaseCalcICMSST { get; set; }

        [Column("ICMS_RETIDO_RECOLHER")]
        public char? ICMSRetidoRecolher { get; set; }

        [Column("ICMS_RETIDO_RECOLHER_DIFERENCA")]
        public char? ICMSRetidoRecolherDiferenca { get; set; }

        [Column("CALCULAR_ICMS_ST_BRUTO")]
        public char? calcularICMSSTBruto { get; set; }

        [Column("IMPRIME_ICMSST_ULTIMA_COMPRA")]
        public char? imprimeICMSSTUltimaCompra { get; set; }

        [Column("CFOP_EXIGE_TRANSPORTADORA")]
        public char? CFOPExigeTransportadora { get; set; }

        /// <summary>
        /// Up to 15 characters; empty and null pass, since there is no Required.
        /// </summary>
        [StringLength(15, MinimumLength = 0)]
        [Column("COD_SERVICO_ISSQN")]
        public string codigoServicoISSQN { get; set; }

        [Column("CALCULA_ICMS_DIFERIDO")]
        public char? calculaICMSDiferido { get; set; }

        [Range(0.00, Double.MaxValue)]
        [Column("ALIQ_DIFERIMENTO_ICMS")]
        public double? aliquotaDiferimentoICMS { get; set; }

        [Column("GRAVAR_ICMS_OPER_PROP")]
        public char? gravarICMSOperProp { get; set; }

        [Column("IDENT_DESTINO")]
        public int? identDestino { get; set; }

        [Column("RETORNO_DEVOLUCAO")]
        public char? retornoDevolucao { get; set; }

        /// <summary>
        /// Range is inclusive with a fractional bound: 9999.999 passes, 10000 fails, null passes.
        /// </summary>
        [Range(0.00, 9999.999)]
        [Column("PCT_FECOP")]
        public double? percentualFECOP { get; set; }

        [Column("CALC_ICMS_DIFER_NT201305")]
        public char? calcICMSDiferNT201350 { get; set; }

        [Column("GRAVAR_ICMSST_SAIDAS")]
        public char? gravarICMSSTSaidas { get; set; }

        [Column("SIMPLES_REMESSA_LANRERIA")]
        public char? simplesRemessaLANRERIA { get; set; }

        /// <summary>
        /// The blank line does not detach the attribute; it still applies to CalcIcmsPrecoSugerido.
        /// </summary>
        [Column("CALC_ICMS_PRECO_SUGERIDO")]

        public char? CalcIcmsPrecoSugerido { get; set; }

        [Column("COD_MOT_REST_COMPL")]
        public string CodMotRestCompl { get; set; }

        [Column("COD_MOT_COMPL_TAB57")]
        public string CodMotCompl { get; set; }

        [Column("COD_DIPAM_B")]
        public int? CodDipamB { get; set; }

        [Column("CALCULA_ICMS_ANTECIPADO")]
        public char? CalculaICMSAntecipado { get; set; }

        [Column("IPI_TAG_VIPIDEVOL")]
        public char? TagVIPIDevol { get; set; }

        [Column("DIFAL_CONTRIBUINTE_190_2022")]
        public char? DifalContribuinte { get; set; }

        [Column("CALC_BC_ICMS_CARGATRIB")]
        public char? CalculaIcmsCargaTrib { get; set; }

        [Column("CALCULA_ST_CARGATRIB")]
        public char? CalculaSTCargaTrib { get; set; }

        [Column("INDTOT")]
        public int? IndTotValido { get; set; }

        [Column("CALC_TRANSF_ICMS_MEDIA")]
        public char? CalcTransfIcmsMedia { get; set; }
    }
}
