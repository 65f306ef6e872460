/*
 * Builds a report schedule from a general GerAgendamentoModel. It copies the shared schedule
 * fields and decodes the stored configuration JSON into a typed RelPlanoContasModel filter held in
 * ParametrosFiltro.
 */
using System;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class AgendaRelPlanoContasModel : GerAgendamentoBaseModel
    {
        public AgendaRelPlanoContasModel() { }       

        /// <summary>
        /// agenda is read with no null check, so a null argument throws before any field is set.
        /// </summary>
        public AgendaRelPlanoContasModel(GerAgendamentoModel agenda)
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
                // If the stored configuration cannot be read as RelPlanoContasModel, the exception
                // is swallowed and ParametrosFiltro stays null, so callers must check it before
                // use.
                ParametrosFiltro = agenda.GetConfiguracaoJson<RelPlanoContasModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // CorpoMensagemTexto is copied under a different name, TextoParaCorpoDaMensagem.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Not copied from agenda; every schedule built here starts with no processing date.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public RelPlanoContasModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }

    }
}
