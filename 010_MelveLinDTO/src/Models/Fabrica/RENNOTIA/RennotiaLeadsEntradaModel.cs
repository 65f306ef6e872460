/*
 * Maps the remote lead service's JSON reply onto lead rows that also name database columns. It
 * also defines the search filter and the status-change request that work on those rows. Local
 * fields such as company, dealer, lead situation, seller and the import and assignment dates have
 * no JSON name. Two nested id-and-name references from the reply are flattened into four string
 * columns by paired properties that write through to the same nested objects, so loading a row
 * from the table rebuilds them.
 */
using MelveLin.DTO.Application;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class LeadsRetorno
    {
        [JsonPropertyName("statusCode")]
        public string? StatusCode { get; set; }
        [JsonPropertyName("processStatus")]
        public string? Status { get; set; }
        [JsonPropertyName("response")]
        public List<RennotiaLeadsEntradaModel> Leads { get; set; }
    }
    public class RennotiaLeadsEntradaModel
    {
        /// <summary>
        /// String key taken from the reply; the status-change request below carries the same column
        /// to point back at this row.
        /// </summary>
        [JsonPropertyName("cr093LeadsShowroomId")]
        [Column("ID_LEAD_RENNOTIA")]
        public string IdLeadRennotia { get; set; }
        /// <summary>
        /// Empresa, Revenda, SituacaoLead and Vendedor have no JSON name, so a reply using the
        /// remote names leaves them at 0, '\0' or null until the table or the caller sets them.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("SITUACAO_LEAD")]
        public char SituacaoLead { get; set; }
        /// <summary>
        /// Has neither a JSON name nor a column mapping, so it holds a value only when code assigns
        /// it directly.
        /// </summary>
        public string? SituacaoLeadDescricao { get; set; }
        [Column("VENDEDOR")]
        public int? Vendedor { get; set; }
        [JsonPropertyName("cr093Name")]
        [Column("NOME")]
        public string? Nome { get; set; }
        [JsonPropertyName("cr093Email")]
        [Column("EMAIL")]
        public string? Email { get; set; }
        [JsonPropertyName("cr093Telefone")]
        [Column("TELEFONE")]
        public string? Telefone { get; set; }
        /// <summary>
        /// The item-level statusCode of each lead lands here, apart from LeadsRetorno.StatusCode,
        /// which uses the same JSON name one level up.
        /// </summary>
        [JsonPropertyName("statusCode")]
        [Column("STATUS_LEAD")]
        public string? StatusLead { get; set; }
        [JsonPropertyName("cr093Concessao")]
        [Column("CONCESSAO")]
        public string? Concessao { get; set; }
        [JsonPropertyName("cr093Categoria")]
        [Column("CATEGORIA")]
        public string? Categoria { get; set; }
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }
        [JsonPropertyName("cr093UF")]
        [Column("UF")]
        public string? Uf { get; set; }
        [JsonPropertyName("cr093Cidade")]
        [Column("CIDADE")]
        public string? Cidade { get; set; }
        [JsonPropertyName("cr093Origem")]
        [Column("ORIGEM")]
        public string? Origem { get; set; }
        [JsonPropertyName("cr093Produto")]
        [Column("PRODUTO")]
        public string? Produto { get; set; }
        [JsonPropertyName("cr093Interesse")]
        [Column("INTERESSE")]
        public string? Interesse { get; set; }
        /// <summary>
        /// These five flags are read through BooleanToCharConverter into a nullable char, the type
        /// their columns take. A property missing from the reply leaves the flag null.
        /// </summary>
        [JsonPropertyName("cr093Consentimento")]
        [JsonConverter(typeof(BooleanToCharConverter))]
        [Column("CONSENTIMENTO")]
        public char? Consentimento { get; set; }
        [JsonPropertyName("cr093ContatoPorEmail")]
        [JsonConverter(typeof(BooleanToCharConverter))]
        [Column("CONTATO_POR_EMAIL")]
        public char? ContatoPorEmail { get; set; }
        [JsonPropertyName("cr093ContatoPorTelefone")]
        [JsonConverter(typeof(BooleanToCharConverter))]
        [Column("CONTATO_POR_TELEFONE")]
        public char? ContatoPorTelefone { get; set; }
        [JsonPropertyName("cr093ContatoPorWhatsApp")]
        [JsonConverter(typeof(BooleanToCharConverter))]
        [Column("CONTATO_POR_WHATSAPP")]
        public char? ContatoPorWhatsapp { get; set; }
        [JsonPropertyName("cr093Marca")]
        [Column("MARCA")]
        public string? Marca { get; set; }
        [JsonPropertyName("cr093Canal")]
        [Column("CANAL")]
        public string? Canal { get; set; }
        [JsonPropertyName("stateCode")]
        [Column("ESTADO_INTERNO")]
        public string? EstadoInterno { get; set; }
        [JsonPropertyName("cr093Data")]
        [Column("DATA_ANALISE")]
        public DateTime? DataAnalise { get; set; }
        [JsonPropertyName("modifiedOn")]
        [Column("DATA_ALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [JsonPropertyName("cr093Isca")]
        [Column("ISCA")]
        public string? Isca { get; set; }
        [JsonPropertyName("cr093Mensagem")]
        [Column("MENSAGEM")]
        public string? Mensagem { get; set; }
        [JsonPropertyName("cr093Quem")]
        [Column("QUEM")]
        public string? Quem { get; set; }
        [JsonPropertyName("cr093Unidade")]
        [Column("UNIDADE")]
        public string? Unidade { get; set; }
        [JsonPropertyName("cr093UTM")]
        [Column("UTM")]
        public string? Utm { get; set; }
        [JsonPropertyName("cr093EnviarArquivar")]
        [JsonConverter(typeof(BooleanToCharConverter))]
        [Column("ENVIAR_ARQUIVAR")]
        public char? EnviarArquivar { get; set; }
        [JsonPropertyName("smDataConsulta")]
        [Column("DATA_CONSULTA")]
        public DateTime? DataConsulta { get; set; }
        /// <summary>
        /// Proposta and ConcessaoPor hold id-and-name objects from the reply. They have no Column
        /// of their own and are stored through the four flattened properties below.
        /// </summary>
        [JsonPropertyName("smQuoteId")]
        public LeadEntradaRennotiaCampo? Proposta { get; set; }
        [JsonPropertyName("cr093ChaveConcessao")]
        public LeadEntradaRennotiaCampo? ConcessaoPor { get; set; }
        /// <summary>
        /// Flattens Proposta.Id into a string column. The getter returns null only while Proposta
        /// is null; otherwise it formats the Guid. The setter first creates Proposta if needed,
        /// then parses the value. A null, empty or whitespace value sets Guid.Empty, so reading it
        /// back gives that Guid's text rather than null. A string that is not a Guid makes the Guid
        /// constructor throw FormatException. For example, loading a row whose PROPOSTA_ID is null
        /// still leaves a non-null Proposta.
        /// </summary>
        [Column("PROPOSTA_ID")]
        public string? PropostaId
        {
            get => Proposta?.Id.ToString();
            set
            {
                Proposta ??= new LeadEntradaRennotiaCampo();
                if (!string.IsNullOrWhiteSpace(value))
                    Proposta.Id = new Guid(value);
                else
                    Proposta.Id = Guid.Empty;
            }
        }
        /// <summary>
        /// Assigning a name also creates Proposta, so assigning null leaves a Proposta object with
        /// a null name. Setting it before or after PropostaId fills the same object.
        /// </summary>
        [Column("PROPOSTA_NOME")]
        public string? PropostaNome
        {
            get => Proposta?.Nome;
            set
            {
                Proposta ??= new LeadEntradaRennotiaCampo();
                Proposta.Nome = value;
            }
        }
        /// <summary>
        /// Same flattening as PropostaId, applied to ConcessaoPor. Blank input becomes Guid.Empty,
        /// a malformed string throws FormatException, and the getter returns null only while
        /// ConcessaoPor is null.
        /// </summary>
        [Column("CONCESSAO_POR_ID")]
        public string? ConcessaoPorId
        {
            get => ConcessaoPor?.Id.ToString();
            set
            {
                ConcessaoPor ??= new LeadEntradaRennotiaCampo();
                if (!string.IsNullOrWhiteSpace(value))
                    ConcessaoPor.Id = new Guid(value);
                else
                    ConcessaoPor.Id = Guid.Empty;
            }
        }
        /// <summary>
        /// Like PropostaNome, any assignment creates ConcessaoPor, even when the value is null.
        /// </summary>
        [Column("CONCESSAO_POR_NOME")]
        public string? ConcessaoPorNome
        {
            get => ConcessaoPor?.Nome;
            set
            {
                ConcessaoPor ??= new LeadEntradaRennotiaCampo();
                ConcessaoPor.Nome = value;
            }
        }
        /// <summary>
        /// The closing reason and the import, seller-assignment, finish and last-contact dates have
        /// no JSON name. They are filled from the table or by the caller, not from the reply's
        /// remote names.
        /// </summary>
        [Column("MOTIVO_ENCERRAMENTO")]
        public string? MotivoEncerramento { get; set; }
        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
        [Column("DATA_ATRIB_VENDEDOR")]
        public DateTime? DataAtribVendedor { get; set; }
        [Column("DATA_FINALIZACAO")]
        public DateTime? DataFinalizacao { get; set; }
        [Column("ULTIMO_CONTATO")]
        public DateTime? UltimoContato { get; set; }

        /// <summary>
        /// Has neither a JSON name nor a column mapping, so only direct assignment gives it a
        /// value.
        /// </summary>
        public string? StatusPrazoAtendimento { get; set; }
    }
    /// <summary>
    /// Reference object read from a nested id and name in the reply. Id is not nullable, so a
    /// missing id deserializes as Guid.Empty.
    /// </summary>
    public class LeadEntradaRennotiaCampo
    {
        [JsonPropertyName("id")]
        public Guid Id { get; set; }
        [JsonPropertyName("name")]
        public string? Nome { get; set; }
    }
    /// <summary>
    /// Search filter for leads. Vendedor is a string here, although the lead stores an int?, and
    /// EmpresaRevenda has no column mapping.
    /// </summary>
    public class FiltroPesquisaLeadsRennotia
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        public string? EmpresaRevenda { get; set; }
        [Column("VENDEDOR")]
        public string? Vendedor { get; set; }
        /// <summary>
        /// Nullable here, unlike the lead's char, so the filter can leave the situation unset.
        /// </summary>
        [Column("SITUACAO_LEAD")]
        public char? SituacaoLead { get; set; }
        [Column("NOME")]
        public string? Nome { get; set; }
        [Column("EMAIL")]
        public string? Email { get; set; }
        [Column("TELEFONE")]
        public string? Telefone { get; set; }
        [Column("CONCESSAO")]
        public string? Concessao { get; set; }
        /// <summary>
        /// DataInicial and DataFinal both name DATA_CRIACAO. Code that maps filters by column name
        /// therefore sees two entries for one column and must tell them apart by property.
        /// </summary>
        [Column("DATA_CRIACAO")]
        public DateTime? DataInicial { get; set; }
        [Column("DATA_CRIACAO")]
        public DateTime? DataFinal { get; set; }
    }
    /// <summary>
    /// Status change for one lead, keyed by Empresa, Revenda and IdLeadRennotia.
    /// </summary>
    public class AtualizaStatusLeadRennotiaRequest
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("ID_LEAD_RENNOTIA")]
        public string IdLeadRennotia { get; set; }
        /// <summary>
        /// A non-nullable char, so it is '\0' when the request omits it.
        /// </summary>
        [Column("SITUACAO_LEAD")]
        public char SituacaoLead { get; set; }
        [Column("VENDEDOR")]
        public int? Vendedor { get; set; }
        [Column("MOTIVO_ENCERRAMENTO")]
        public string? MotivoEncerramento { get; set; }
        [Column("DATA_ATRIB_VENDEDOR")]
        public DateTime? DataAtribVendedor { get; set; }
        [Column("CATEGORIA")]
        public string? Categoria { get; set; }
        /// <summary>
        /// Cliente and EnviaVendedor carry no column mapping, so they travel with the request
        /// without naming a table column.
        /// </summary>
        public int? Cliente { get; set; }
        public int? EnviaVendedor { get; set; }
        [Column("ID_STATUS_OPORTUNIDADE")]
        public string? IdStatusOportunidade { get; set; }
    }
}
