/*
 * Converts a generic GerAgendamentoModel into a typed Urgr02 schedule. The common scheduling
 * fields are copied, and the JSON configuration is decoded into ScaFiltroAgendaUrgr02CoresModel.
 * That filter is limited to the Empresa/Revenda pair and the Arquivo id and name.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgr02Model : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgr02Model()
        {

        }

        /// <summary>
        /// Copies each property from agenda, which must not be null. The message body is renamed to
        /// TextoParaCorpoDaMensagem.
        /// </summary>
        public ScaAgendaUrgr02Model(GerAgendamentoModel agenda)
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
            // A configuration that throws while decoding is swallowed, giving a null
            // ParametrosFiltro.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgr02CoresModel>();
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
            // Never taken from agenda; starts null.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgr02CoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    /// <summary>
    /// All four fields are required. The int fields still pass at 0, while ArquivoNome fails on
    /// null or blank text.
    /// </summary>
    public class ScaFiltroAgendaUrgr02CoresModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }

        public ScaFiltroAgendaUrgr02CoresModel() { }
    }
}
