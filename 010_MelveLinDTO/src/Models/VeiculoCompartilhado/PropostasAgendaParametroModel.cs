/*
 * Builds scheduling parameters for proposal searches from a GerAgendamentoModel. It copies the
 * agenda's fields one by one into the inherited ones and reads its configuration as a
 * ProcurarPropostasRequest filter.
 */
using System;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PropostasAgendaParametroModel : GerAgendamentoBaseModel
    {
        /// <summary>
        /// Leaves this class's own properties at their defaults, with ParametrosFiltro null and
        /// Menu 0.
        /// </summary>
        public PropostasAgendaParametroModel() : base() { }

        /// <summary>
        /// A null agenda throws NullReferenceException at the first field read.
        /// </summary>
        public PropostasAgendaParametroModel(GerAgendamentoModel agenda)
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
            try
            {
                // If the configuration cannot be read as a ProcurarPropostasRequest, any exception
                // is caught and ParametrosFiltro stays null. Callers must therefore handle a
                // missing filter, because construction does not fail.
                ParametrosFiltro = agenda.GetConfiguracaoJson<ProcurarPropostasRequest>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The agenda's CorpoMensagemTexto is stored under the different name
            // TextoParaCorpoDaMensagem.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // DataProcessamento always starts as null here and is not taken from the agenda.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ProcurarPropostasRequest ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }
}
