/*
 * Maps a row of state data column by column: UF and Nome, numeric codes, three ICMS percentages
 * held as decimal?, a CNPJSefaz number and several single-char settings. It has no validation
 * attributes, so every value binds as given, and nullable columns may be null.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerEstadoModel
    {
        [Column("UF")]
        public string UF { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("COD_UF")]
        public int? CodUF { get; set; }
        [Column("WS_UF")]
        public string WSUF { get; set; }
        [Column("PCT_ICMS_ESTADUAL")]
        public decimal? PctICMSEstadual { get; set; }
        [Column("PCT_ICMS_ITEM_NACIONAL")]
        public decimal? PctICMSItemNacional { get; set; }
        [Column("PCT_ICMS_ITEM_IMPORTADA")]
        public decimal? PctICMSItemImportada { get; set; }
        /// <summary>
        /// CNPJSefaz is a long, which holds all 14 digits of a CNPJ, but a leading zero is not
        /// kept, so 01234567000189 reads back as 1234567000189.
        /// </summary>
        [Column("CNPJ_SEFAZ")]
        public long? CNPJSefaz { get; set; }
        [Column("ORGAO_RECEPCAO_EVENTO_NFE")]
        public int? OrgaoRecepcaoEventoNFE { get; set; }
        /// <summary>
        /// ICMSSTPelaDIFAL is a string, while most flags here are char?, so it can hold more than
        /// one character.
        /// </summary>
        [Column("ICMSST_PELA_DIFAL")]
        public string ICMSSTPelaDIFAL { get; set; }
        /// <summary>
        /// Several property names differ from their columns, such as SiteIntegra for SITE_SINTEGRA
        /// and IDCRST for ID_CSRT, and the Column attribute, not the name, decides the mapping.
        /// </summary>
        [Column("SITE_SINTEGRA")]
        public string? SiteIntegra { get; set; }
        [Column("FORNEC_TIT_ICMSST_NAO_DECLAR")]
        public int? FornecTitICMSSTNaoDeclar { get; set; }
        [Column("COD_CSRT")]
        public string? CodCSRT { get; set; }
        [Column("ID_CSRT")]
        public int? IDCRST { get; set; }
        [Column("FORMA_CALC_IMPOSTOS_NT2015_03")]
        public char? FormaCacImpostosNT201503 { get; set; }
        [Column("USA_MEDIA_MOVEL_PONDERADA")]
        public char? UsaMediaMovelPonderada { get; set; }
        [Column("FCP_PARTILHA_NT2021_04")]
        public char? PartilhaNT { get; set; }
        [Column("PERMITIR_NF_REF_CHAVE")]
        public char? PermitirNFREFChave { get; set; }
        [Column("REGIME_REG1601")]
        public char? RegimeReg1601 { get; set; }
        [Column("FCP_COMPOE_ICMSST_DIFAL")]
        public char? CompoePercentualFCP { get; set; }
        [Column("ICMSST_DIFAL_VEI_NOVO")]
        public string IcmsStDifalVeiNovo { get; set; }
    }
}
