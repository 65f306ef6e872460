/*
 * Plain data carriers with no behaviour, for the cash desk and for NF-e consultation. An NF-e
 * query goes in by company, revenda, user and access key. The result comes back with the note's
 * identity, supplier, status and three button-enable flags, and a request and an event-screen
 * shape reuse that identity. The rest are cash-desk contact rows, desk lists and filter shapes.
 * The consortium type is the only one that maps its properties to named columns.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// The alias above makes Column resolve to the DataAnnotations.Schema attribute. All three
    /// properties are nullable, so a record can leave any consortium value unset.
    /// </summary>
    public class ConsorcioModel
    {
        [Column("GRUPO_CONSORCIO_NEGOC")]
        public int? GrupoConsorcioNegoc { get; set; }

        [Column("COTA_CONSORCIO_NEGOC")]
        public int? CotaConsorcioNegoc { get; set; }

        [Column("ADMINISTRADORA_CONSORCIO_NEGOC")]
        public int? AdministradoraConsorcioNegoc { get; set; }
    }

    /// <summary>
    /// Required on these int properties is met by any value, including 0, since an int is never
    /// null. NfeChaveAcesso has no attribute and may stay null.
    /// </summary>
    public class ConsultaNfeRequest
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Usuário
        /// </summary>
        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// Chave de acesso da NF-e
        /// </summary>
        public string NfeChaveAcesso { get; set; }
    }

    /// <summary>
    /// DataProcessamento is the only non-nullable date here, so an unset result reads as
    /// DateTime.MinValue. The Btn...Enabled flags default to false.
    /// </summary>
    public class ConsultaNfeResult
    {
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public int? Fornecedor { get; set; }
        public string NomeFornecedor { get; set; }
        public DateTime DataProcessamento { get; set; }
        public string Protocolo { get; set; }
        public string Motivo { get; set; }
        public string Status { get; set; }
        public bool BtnCienciaNFeEnabled { get; set; }
        public bool BtnDesconheceNFeEnabled { get; set; }
        public bool BtnOperNaoRealizadaEnabled { get; set; }
    }

    /// <summary>
    /// Uses the same names and types as the identity fields of ConsultaNfeResult, plus the access
    /// key, so a result's values can be carried over one property at a time.
    /// </summary>
    public class CienciaNfeRequest
    {
        public string NfeChaveAcesso { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public int? Fornecedor { get; set; }
        public string NomeFornecedor { get; set; }
    }
    /// <summary>
    /// Sequencia is a non-nullable int and reads 0 when unset. The note and client fields are
    /// nullable or references and may be null.
    /// </summary>
    public class TelaEventoModel
    {
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string TipoEvento { get; set; }
        public string DescricaoEvento { get; set; }
        public string NomeTelaEvento { get; set; }
        public int Sequencia { get; set; }
        public bool JustificativaNaoRealizadoVisible { get; set; }
    }

    /// <summary>
    /// One contact row of a cash desk. caixa, contato and numeroOS are non-nullable ints, so a row
    /// without them holds 0 rather than null.
    /// </summary>
    public class ContatosFrenteCaixaModels
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int caixa { get; set; }
        public DateTime dataContato { get; set; }
        public int contato { get; set; }
        public string origem { get; set; }
        public string tipoOS { get; set; }
        public string cliNome { get; set; }
        public int numeroOS { get; set; }
        public string venNome { get; set; }
        public string situacao { get; set; }
    }

    /// <summary>
    /// Pairs a cash desk code with its description.
    /// </summary>
    public class listaCaixas
    {
        public int caixa { get; set; }
        public string desCaixa { get; set; }
    }

    /// <summary>
    /// empresa and revenda always hold a number (0 by default), while caixa and contato are
    /// nullable and can be left unset.
    /// </summary>
    public class FrenteCaixa
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int? caixa { get; set; }
        public int? contato { get; set; }
        public string situacao { get; set; }
    }

    /// <summary>
    /// Same fields as ContatosFrenteCaixaModels except empresa and revenda, plus idSessaoUsuario.
    /// That field is a nullable long, so a row can carry no session id.
    /// </summary>
    public class ResultadoCaixa
    {
        public int caixa { get; set; }
        public DateTime dataContato { get; set; }
        public int contato { get; set; }
        public string origem { get; set; }
        public string tipoOS { get; set; }
        public string cliNome { get; set; }
        public string situacao { get; set; }
        public int numeroOS { get; set; }
        public string venNome { get; set; }
        public long? idSessaoUsuario { get; set; }
    }

    public class Situacao
    {
        public string tipoOS { get; set; }
        public string situacao { get; set; }
    }

    /// <summary>
    /// Non-nullable long, so an unset number reads as 0.
    /// </summary>
    public class NumeroNF
    {
        public long NumeroNotaFiscal { get; set; }
    }

    /// <summary>
    /// Holds a single flag, false by default.
    /// </summary>
    public class InputsFrenteCaixaContato
    {
        public bool BtnLimpaIdSessaoUsuario { get; set; }
    }
}
