/*
 * Wraps a generic GerAgendamentoModel as a typed Urgnfv schedule. It copies the shared scheduling
 * fields and deserializes the JSON configuration into ScaFiltroAgendaUrgnfvCoresModel. That filter
 * lists transaction types for sales, sale returns and correction letters, plus TipoFinanciamento
 * codes and an Ftp string. Every field is marked [Required].
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgnfvModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgnfvModel()
        {

        }

        /// <summary>
        /// Copies each scheduling property from agenda, which must not be null. Menu and Programa
        /// come along with the base fields.
        /// </summary>
        public ScaAgendaUrgnfvModel(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // Any parse error in the stored configuration is caught. ParametrosFiltro then stays
            // null rather than the constructor failing.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgnfvCoresModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Always initialized to null here.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgnfvCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgnfvCoresModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        /// <summary>
        /// The four array fields are required only in the sense of non-null. An empty
        /// TipoTransacaoVenda, for example, still validates.
        /// </summary>
        [Required]
        public string[] TipoTransacaoVenda { get; set; }
        [Required]
        public string[] TipoTransacaoDevVenda { get; set; }
        [Required]
        public string[] TipoTransacaoCartaCorrecao { get; set; }
        [Required]
        public string[] TipoFinanciamento { get; set; }
        /// <summary>
        /// Ftp is a required string, so null, "" or whitespace fails validation.
        /// </summary>
        [Required]
        public string Ftp { get; set; }

        public ScaFiltroAgendaUrgnfvCoresModel() { }
    }
}
