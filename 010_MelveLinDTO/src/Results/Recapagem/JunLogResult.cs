/*
 * Models integration log entries and the filter used to search them. JunLogResult is one entry: it
 * stores each coded field (Canonico, MensagemDirecao, MensagemStatus, MensagemTipo) next to its
 * description, plus exception details and the raw JSON request and response. The small
 * code-and-description classes mirror those pairs and are the element types of the filter's option
 * lists. JunLogParametrosDefaultResult holds the filter values, which are checked through data
 * annotations. JunLogDadosInicializacaoResult carries a single flag.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunLogResult
    {
        public int SequenciaJunLog { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Sucesso is a string code, not a bool; the filter class limits its value to S, N or T.
        /// </summary>
        public string Sucesso { get; set; }
        public DateTime DtaLog { get; set; }
        public string LogDescricao { get; set; }
        public int Canonico { get; set; }
        public string CanonicoDescricao { get; set; }
        public int MensagemDirecao { get; set; }
        public string MensagemDirecaoDescricao { get; set; }
        public int MensagemStatus { get; set; }
        public string MensagemStatusDescricao { get; set; }
        public int MensagemTipo { get; set; }
        public string MensagemTipoDescricao { get; set; }
        public string Stacktrace { get; set; }
        public string InnerException { get; set; }
        public string MessageException { get; set; }
        public string JsonRequest { get; set; }
        public string JsonResponse { get; set; }
    }

    public class JunLogSucesso
    {
        /// <summary>
        /// This constructor and the ones below only store their two arguments. None of these
        /// classes has a parameterless constructor, so callers must supply both the code and its
        /// description.
        /// </summary>
        public JunLogSucesso(string sucesso, string sucessoDescricao)
        {
            Sucesso = sucesso;
            SucessoDescricao = sucessoDescricao;
        }

        public string Sucesso { get; set; }
        public string SucessoDescricao { get; set; }
    }

    public class JunLogCanonico
    {
        public JunLogCanonico(int canonico, string canonicoDescricao)
        {
            Canonico = canonico;
            CanonicoDescricao = canonicoDescricao;
        }

        public int Canonico { get; set; }
        public string CanonicoDescricao { get; set; }
    }

    public class JunLogMensagemDirecao
    {
        public JunLogMensagemDirecao(int mensagemDirecao, string mensagemDirecaoDescricao)
        {
            MensagemDirecao = mensagemDirecao;
            MensagemDirecaoDescricao = mensagemDirecaoDescricao;
        }

        public int MensagemDirecao { get; set; }
        public string MensagemDirecaoDescricao { get; set; }
    }

    public class JunLogMensagemStatus
    {
        public JunLogMensagemStatus(int mensagemStatus, string mensagemStatusDescricao)
        {
            MensagemStatus = mensagemStatus;
            MensagemStatusDescricao = mensagemStatusDescricao;
        }

        public int MensagemStatus { get; set; }
        public string MensagemStatusDescricao { get; set; }
    }

    public class JunLogMensagemTipo
    {
        public JunLogMensagemTipo(int mensagemTipo, string mensagemTipoDescricao)
        {
            MensagemTipo = mensagemTipo;
            MensagemTipoDescricao = mensagemTipoDescricao;
        }

        public int MensagemTipo { get; set; }
        public string MensagemTipoDescricao { get; set; }
    }

    public class JunLogParametrosDefaultResult
    {
        /// <summary>
        /// Required on a non-nullable int always passes because the value can never be null, so an
        /// unset Empresa stays 0 and is still valid.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Revenda { get; set; }

        /// <summary>
        /// As with the ints, Required cannot reject an unset DateTime, which defaults to
        /// DateTime.MinValue.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataInicio { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataFim { get; set; }

        /// <summary>
        /// RegularExpressionAttribute needs the whole value to match, so only a single S, N or T
        /// passes: "S" is valid, while "SN" and "s" are not. Required rejects null and empty
        /// strings, which the regex check alone would accept.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.RegularExpression(@"[SNT]", ErrorMessage = "Apenas os caracteres S, N ou T são permitidos")]
        public string Sucesso { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Canonico { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int MensagemDirecao { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int MensagemStatus { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int MensagemTipo { get; set; }

        /// <summary>
        /// These lists carry no annotations and no initializer, so they are not validated and stay
        /// null until filled.
        /// </summary>
        public List<JunLogSucesso> ListaSucesso { get; set; }
        public List<JunLogCanonico> ListaCanonico { get; set; }
        public List<JunLogMensagemDirecao> ListaMensagemDirecao { get; set; }
        public List<JunLogMensagemStatus> ListaMensagemStatus { get; set; }
        public List<JunLogMensagemTipo> ListaMensagemTipo { get; set; }
    }

    public class JunLogDadosInicializacaoResult
    {
        /// <summary>
        /// This is the only value the class carries, and it defaults to false.
        /// </summary>
        public bool PossuiPermissaoFuncao284 { get; set; }
    }
}
