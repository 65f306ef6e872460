/*
 * Maps a record keyed by laudoMD5 to its database columns, with StringLength bounds on every text
 * column up to NUMERO_CREDENCIAMENTO_UF. It also declares ValidaRevenda, a small pair of a state
 * text and a one-character flag that has no column mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDadosPafEcfModel
    {
        /// <summary>
        /// Key marks this text as the record's identity, and the 1-character minimum together with
        /// Required rejects both null and an empty string.
        /// </summary>
        [Required]
        [StringLength(100, MinimumLength = 1)]
        [Column("LAUDO_MD5")]
        [Key]
        public string laudoMD5 { get; set; }

        /// <summary>
        /// MinimumLength 0 lets an empty string through, and since nothing marks it Required, null
        /// passes too; only a value over 14 characters fails.
        /// </summary>
        [StringLength(14, MinimumLength = 0)]
        [Column("CNPJ_EMPRESA_DESENV")]
        public string CNPJEmpresaDesenv { get; set; }

        [StringLength(15, MinimumLength = 0)]
        [Column("INSCR_ESTADUAL_DESENV")]
        public string inscrEstadualDesenv { get; set; }

        [StringLength(14, MinimumLength = 0)]
        [Column("INSCR_MUNICIPAL_DESENV")]
        public string inscrMunicipalDesenv { get; set; }

        [StringLength(70, MinimumLength = 0)]
        [Column("RAZAO_SOCIAL_DESENV")]
        public string razaoSocialDesenv { get; set; }

        [StringLength(150, MinimumLength = 0)]
        [Column("ENDERECO_DESENV")]
        public string enderecoDesenv { get; set; }

        [StringLength(15, MinimumLength = 0)]
        [Column("TELEFONE_DESENV")]
        public string telefoneDesenv { get; set; }

        [StringLength(70, MinimumLength = 0)]
        [Column("NOME_PARA_CONTATO_DESENV")]
        public string nomeParaContatoDesenv { get; set; }

        [StringLength(100, MinimumLength = 0)]
        [Column("NOME_COMERCIAL_PAF_ECF")]
        public string nomeComercialPAFEFC { get; set; }

        [StringLength(20, MinimumLength = 0)]
        [Column("VERSAO")]
        public string versao { get; set; }

        [StringLength(200, MinimumLength = 0)]
        [Column("PRINCIPAL_ARQUIVO_EXE")]
        public string principalArquivoEXE { get; set; }

        [StringLength(300, MinimumLength = 0)]
        [Column("CODIGO_MD5")]
        public string codigoMD5 { get; set; }

        [StringLength(2000, MinimumLength = 0)]
        [Column("OUTROS_ARQ_ECE_COD_MD5")]
        public string outrosARQECECodMD5 { get; set; }

        [StringLength(40, MinimumLength = 0)]
        [Column("VERSAO_ER_PAF_ECF")]
        public string versaoERPAFECF { get; set; }

        [StringLength(4000, MinimumLength = 0)]
        [Column("RELACAO_ECF_AUTORIZADOS")]
        public string relacaoECFAutorizados { get; set; }

        [StringLength(300, MinimumLength = 0)]
        [Column("MD5_FRENTE_CAIXA_EXE")]
        public string MD5FrenteCaixaEXE { get; set; }

        /// <summary>
        /// Required and the 1–2 character bound make UF the only mandatory field besides the key,
        /// so "" or "ABC" fail.
        /// </summary>
        [StringLength(2, MinimumLength = 1)]
        [Column("UF")]
        [Required]
        public string UF { get; set; }

        [StringLength(50, MinimumLength = 0)]
        [Column("NUMERO_CREDENCIAMENTO_UF")]
        public string numeroCredenciamentoUF { get; set; }

        [Column("DATA_LAUDO")]
        public DateTime? DataLaudo { get; set; }

        /// <summary>
        /// The columns from here on carry no StringLength, so validation puts no limit on their
        /// length.
        /// </summary>
        [Column("VERSAO_PAF_NFCE")]
        public string VersaoPafNFCE { get; set; }

        /// <summary>
        /// Nullable ints, so an unset architecture value stays null rather than 0.
        /// </summary>
        [Column("ARQUITETURA_IMPL_SIST_GESTAO")]
        public int? ArquiteturaIMPLSistGestao { get; set; }

        [Column("ARQUITETURA_IMPLANT_PAFNFCE")]
        public int? ArquiteturaIMPLPafNFCE { get; set; }

        [Column("NOME_BANCO_DADOS_NUVEN")]
        public string NomeBancoNuven { get; set; }

        [Column("UF_PAF_ECF")]
        public string UfPafEcf { get; set; }
    }

    public class ValidaRevenda
    {
        public string Uf { get; set; }
        public char UsaNFCE { get; set; }
    }
}
