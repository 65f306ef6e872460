/*
 * Holds a compact customer record: identity, person type and credit flags, contact and mailing
 * consents, phones, delivery address, e-mails, origin and tax settings. Column attributes name the
 * database column behind each property. Clone returns a copy made with MemberwiseClone. Because
 * every property is a value type or a string, the copy shares no mutable state with the original.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSimplificado : ICloneable
    {
        /// <summary>
        /// Not nullable, so an unset instance holds customer 0.
        /// </summary>
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("CLIENTE_TITULAR")]
        public int? ClienteTitular { get; set; }

        /// <summary>
        /// Unlike the other flags, Fisjur is a plain char: it cannot be null, and an unset instance
        /// holds the default char value.
        /// </summary>
        [Column("FISJUR")]
        public char Fisjur { get; set; }

        [Column("CLIFOR")]
        public char? Clifor { get; set; }

        [Column("SITUACAO_CREDITO")]
        public char? SituacaoCredito { get; set; }

        /// <summary>
        /// Held as char? here, while AtualizarDadosClienteModel maps the same BLOQUEIO_CREDITO
        /// column to a long.
        /// </summary>
        [Column("BLOQUEIO_CREDITO")]
        public char? BloqueioCredito { get; set; }

        [Column("PRODUTOR_RURAL")]
        public char? ProdutorRural { get; set; }

        [Column("PRODUTOR_RURAL_SEM_CONTRA_NOTA")]
        public char? ProdutorRuralSemContraNota { get; set; }

        [Column("TIPOCLI")]
        public char? Tipocli { get; set; }

        [Column("ENDERECO_MALA")]
        public int? EnderecoMala { get; set; }

        [Column("COBRA_TAXA")]
        public char? CobraTaxa { get; set; }

        [Column("RECEBE_EMAIL")]
        public char? RecebeEmail { get; set; }

        [Column("RECEBE_MALADIRETA")]
        public char? RecebeMaladireta { get; set; }

        [Column("ACEITA_CONTATADO")]
        public char? AceitaContatado { get; set; }

        [Column("ACEITA_SMS")]
        public char? AceitaSms { get; set; }

        [Column("TIPO_DEPENDENTE")]
        public char? TipoDependente { get; set; }

        [Column("EMITE_CUPOM")]
        public char? EmiteCupom { get; set; }

        [Column("EMITE_NOTAS_FISCAIS")]
        public char? EmiteNotasFiscais { get; set; }

        [Column("CODIGO_PAIS")]
        public int? CodigoPais { get; set; }

        [Column("NOME_PAIS")]
        public string NomePais { get; set; }

        /// <summary>
        /// A single char here, though AtualizarDadosClienteModel holds the same CLIENTE_ESTRANGEIRO
        /// column as a string.
        /// </summary>
        [Column("CLIENTE_ESTRANGEIRO")]
        public char? ClienteEstrangeiro { get; set; }

        [Column("SITUACAO_IRREGULAR")]
        public char? SituacaoIrregular { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// Each phone is split into area code and number, and the numbers are long, so values above
        /// int's maximum fit.
        /// </summary>
        [Column("DDD_TELEFONE")]
        public int? DDDTelefone { get; set; }

        [Column("TELEFONE")]
        public long? Telefone { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        [Column("DDD_CELULAR")]
        public int? DDDCelular { get; set; }

        [Column("CELULAR")]
        public long? Celular { get; set; }

        [Column("DDD_FAX")]
        public int? DDDFax { get; set; }

        [Column("FAX")]
        public long? Fax { get; set; }

        /// <summary>
        /// PaisCelular is a separate int?, kept alongside the cellphone's DDD and number.
        /// </summary>
        [Column("PAIS_CELULAR")]
        public int? PaisCelular { get; set; }

        /// <summary>
        /// The delivery postal code is an int?, so any leading zero of the code is not kept.
        /// </summary>
        [Column("CEP_ENTREGA")]
        public int? CepEntrega { get; set; }

        [Column("TIPOVIA_ENTREGA")]
        public string TipoviaEntrega { get; set; }

        [Column("LOGRADOURO_ENTREGA")]
        public string LogradouroEntrega { get; set; }

        [Column("COMPLEMENTO_ENTREGA")]
        public string ComplementoEntrega { get; set; }

        [Column("BAIRRO_ENTREGA")]
        public string BairroEntrega { get; set; }

        [Column("MUNICIPIO_ENTREGA")]
        public string MunicipioEntrega { get; set; }

        [Column("E_MAIL_TRABALHO")]
        public string EMailTrabalho { get; set; }

        [Column("E_MAIL_CASA")]
        public string EMailCasa { get; set; }

        [Column("UF_ENTREGA")]
        public string UfEntrega { get; set; }

        [Column("REGIAO")]
        public int? Regiao { get; set; }

        /// <summary>
        /// Mailing is free text next to the RecebeMaladireta flag, and nothing here ties the two
        /// together.
        /// </summary>
        [Column("MAILING")]
        public string Mailing { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }

        [Column("DTA_CADASTRO")]
        public DateTime? DtaCadastro { get; set; }

        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [Column("SEGMENTO_PADRAO")]
        public int? SegmentoPadrao { get; set; }

        [Column("EMPRESA_ORIGEM")]
        public int? EmpresaOrigem { get; set; }

        [Column("REVENDA_ORIGEM")]
        public int? RevendaOrigem { get; set; }

        [Column("ORIGEM")]
        public char? Origem { get; set; }

        [Column("FANTASIA")]
        public string Fantasia { get; set; }

        [Column("ENDERECO_COBRANCA")]
        public int? EnderecoCobranca { get; set; }

        [Column("CAIXA_POSTAL")]
        public string CaixaPostal { get; set; }

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("ICMS_COMO_DESCONTO")]
        public char? IcmsComoDesconto { get; set; }

        [Column("PRODUTOR_RURAL_OPT_FOLHAPAG")]
        public char? ProdutorRuralOptFolhapag { get; set; }

        [Column("SCRM_ID")]
        public string ScrmId { get; set; }

        [Column("GRUPO_EMPRESARIAL")]
        public string GrupoEmpresarial { get; set; }

        /// <summary>
        /// Returns a shallow copy. It is independent of the original only because no property holds
        /// a mutable reference object; a property of such a type added later would be shared by
        /// both copies.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
