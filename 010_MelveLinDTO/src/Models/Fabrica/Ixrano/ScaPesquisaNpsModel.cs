/*
 * Builds a ScaPesquisaNpsModel schedule entry from a GerAgendamentoModel, copying its fields one
 * by one and reading the Revendas list from the schedule's JSON configuration into
 * ScaPesquisaNpsRevendasModel.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaPesquisaNpsModel : GerAgendamentoBaseModel
    {
        public ScaPesquisaNpsModel()
        {

        }

        public ScaPesquisaNpsModel(GerAgendamentoModel agenda)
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
            // null, so the entry is still built.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaPesquisaNpsRevendasModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The message text comes from CorpoMensagemTexto and is stored under a different
            // property name.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }



        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaPesquisaNpsRevendasModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }

    }

    public class ScaPesquisaNpsRevendasModel
    {
        /// <summary>
        /// Holds the Revendas as a single string in whatever format the configuration JSON
        /// supplies; nothing here parses it.
        /// </summary>
        public string Revendas { get; set; }
    }
}
