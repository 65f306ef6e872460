/*
 * Plain data-transfer classes for CRM contacts, most keyed by Empresa, Revenda and a 64-bit
 * Contato. ClientePossuiContatoModel holds that key, and the two consent-agreement request models
 * inherit it, adding only a Situacao or the AcordoVenda text. DadosContatoFichaSeguimento is the
 * only class here with data-annotation rules, so it is the only one a validator can reject. The
 * other classes accept whatever values are set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class UsuarioContatoModel
    {
        public int Usuario { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// Shared contact key; ConsentimentoAcordoRequestModel and
    /// GravarConsentimentoAcordoRequestModel inherit these three fields instead of declaring their
    /// own.
    /// </summary>
    public class ClientePossuiContatoModel
    {
        /*EMPRESA*/
        public int Empresa { get; set; }
        /*REVENDA*/
        public int Revenda { get; set; }
        /*CONTATO*/
        public Int64 Contato { get; set; }
    }

    /// <summary>
    /// Situacao is a single char here, whereas AtualizarContatoAprovacaoGerencialPropostaModel
    /// takes it as a string. DtaFechamento is nullable, so a request can carry a situation with no
    /// closing date.
    /// </summary>
    public class AtualizaSituacaoFechamentoResultadoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 Contato { get; set; }
        public char Situacao { get; set; }
        public string Resultado { get; set; }
        public DateTime? DtaFechamento { get; set; }
    }

    public class AtualizaContatoRevisaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 Contato { get; set; }
        public int FormaContato { get; set; }
        public string Opcao { get; set; }
        /// <summary>
        /// Not nullable, so an unset value arrives as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaHoraAgenda { get; set; }
        public int Usuario { get; set; }
    }

    public class AtualizarContatoAprovacaoGerencialPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Situacao { get; set; }
        public DateTime? DtaFechamento { get; set; }
        public string Resultado { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from a StatusLeads of 0.
        /// </summary>
        public int? StatusLeads { get; set; }
    }

    public class RetornaContatoAbertoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public char Origem { get; set; }
        /// <summary>
        /// The only optional field of this model; every other int here defaults to 0 when unset.
        /// </summary>
        public int? TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
    }

    public class ConsentimentoAcordoRequestModel : ClientePossuiContatoModel
    {
        public string Situacao { get; set; }
    }

    public class ConsentimentoAcordoResponseModel
    {
        public string AcordoVenda { get; set; }
        /// <summary>
        /// A plain bool, so it is false when not set.
        /// </summary>
        public bool BtnConsentimentoValviviaVisivel { get; set; }
    }

    public class GravarConsentimentoAcordoRequestModel : ClientePossuiContatoModel
    {
        public string AcordoVenda { get; set; }
    }

    /// <summary>
    /// Each Range forbids negatives and caps a number at the digit count in its message; for
    /// example, Revenda 100 fails the 0–99 range. Contato, TipoContato and SubTipoContato give
    /// their bounds as doubles because 9999999999 exceeds int range: 9999999999 passes and
    /// 10000000000 fails. Required rejects a null or empty DesContato, but it never fails on the
    /// int, long and char fields, since they cannot be null. DesContato is capped at 2000
    /// characters and Placa at 7.
    /// </summary>
    public class DadosContatoFichaSeguimento
    {
        /*EMPRESA*/
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /*REVENDA*/
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /*CONTATO*/
        [Required]
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 Contato { get; set; }
        /*DES_CONTATO*/
        [Required]
        [MaxLength(2000)]
        public string DesContato { get; set; }
        /*ORIGEM*/
        [Required]
        public char Origem { get; set; }
        /*PLACA*/
        [MaxLength(7)]
        public string Placa { get; set; }
        /*ANO_AGENDAMENTO*/
        public int? AnoAgendamento { get; set; }
        /*MES_AGENDAMENTO*/
        public int? MesAgendamento { get; set; }
        /*FORMA_CONTATO*/
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int FormaContato { get; set; }
        /*TIPO_CONTATO*/
        [Required]
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 TipoContato { get; set; }
        /*SUBTIPO_CONTATO*/
        [Required]
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 SubTipoContato { get; set; }
        /*ORIGEM_TRAFEGO*/
        public int? OrigemTrafego { get; set; }
        /*TIPO_REVISAO_SERVICO*/
        public int? TipoRevisaoServico { get; set; }
    }
}
