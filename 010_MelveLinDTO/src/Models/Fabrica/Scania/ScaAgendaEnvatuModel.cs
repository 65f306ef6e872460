/*
 * Converts a generic GerAgendamentoModel schedule into this job's schedule. It copies the shared
 * fields and reads the configuration as a ScaFiltroAgendaEnvatuCoresModel, whose type name differs
 * from this class's own suffix.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvatuModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvatuModel() { }

        /// <summary>
        /// A null agenda throws on the first read. DataProcessamento starts null on every instance
        /// built here.
        /// </summary>
        public ScaAgendaEnvatuModel(GerAgendamentoModel agenda)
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
            // If reading the configuration throws for any reason, the exception is discarded and
            // ParametrosFiltro stays null, so its FTP and file members are unavailable until
            // checked.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvatuCoresModel>();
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
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvatuCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }
}
