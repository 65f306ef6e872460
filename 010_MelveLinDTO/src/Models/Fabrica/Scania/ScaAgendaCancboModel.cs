/*
 * Turns a generic GerAgendamentoModel schedule entry into a schedule for this job. It copies the
 * shared schedule fields and reads the entry's configuration as a ScaFiltroAgendaCancboModel
 * filter.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaCancboModel : GerAgendamentoBaseModel
    {
        public ScaAgendaCancboModel() { }

        /// <summary>
        /// Copies agenda member by member, so a null agenda throws at the first read.
        /// CorpoMensagemTexto is stored under the different name TextoParaCorpoDaMensagem.
        /// </summary>
        public ScaAgendaCancboModel(GerAgendamentoModel agenda)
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
            // Any exception while reading the configuration is caught and leaves ParametrosFiltro
            // null, so code using this schedule must check it before reading filter values.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaCancboModel>();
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
        public ScaFiltroAgendaCancboModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }
}
