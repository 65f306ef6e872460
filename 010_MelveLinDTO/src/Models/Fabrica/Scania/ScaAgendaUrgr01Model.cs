/*
 * Turns a generic GerAgendamentoModel into a typed Urgr01 schedule. It copies the shared
 * scheduling fields and deserializes the JSON configuration into ScaFiltroAgendaUrgr01CoresModel.
 * That filter takes its other fields from the request type ScaArquivoUrgr01Request and adds the
 * Arquivo id and name.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgr01Model : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgr01Model()
        {

        }

        /// <summary>
        /// agenda must be non-null; each property is assigned from it directly.
        /// </summary>
        public ScaAgendaUrgr01Model(GerAgendamentoModel agenda)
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
            // If the configuration cannot be read as ScaFiltroAgendaUrgr01CoresModel, the
            // exception is caught and ParametrosFiltro ends up null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgr01CoresModel>();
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
            // Always null after construction.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgr01CoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    /// <summary>
    /// Inherits from ScaArquivoUrgr01Request, so the configuration JSON may carry that type's
    /// fields as well as Arquivo and ArquivoNome.
    /// </summary>
    public class ScaFiltroAgendaUrgr01CoresModel : ScaArquivoUrgr01Request
    {
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }

        public ScaFiltroAgendaUrgr01CoresModel() { }
    }
}
