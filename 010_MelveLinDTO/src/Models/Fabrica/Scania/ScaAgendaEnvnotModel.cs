/*
 * Copies a general GerAgendamentoModel into ScaAgendaEnvnotModel and reads the record's
 * configuration JSON as ScaFiltroAgendaEnvnotCoresModel, so one object carries both the schedule
 * settings and the typed filter.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvnotModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvnotModel()
        {
        }

        /// <summary>
        /// Reads agenda field by field, so it must not be null; DataProcessamento is reset to null
        /// whatever the source holds.
        /// </summary>
        public ScaAgendaEnvnotModel(GerAgendamentoModel agenda)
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
            // Guarded so that a throwing configuration read yields a null ParametrosFiltro instead
            // of failing construction.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvnotCoresModel>();
            }
            catch (Exception ex)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // Filled from CorpoMensagemTexto, whose name differs.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvnotCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvnotCoresModel
    {
        /// <summary>
        /// Required on int and bool lets 0 and false through, so only ArquivoNome fails, when it is
        /// null, empty or whitespace.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        /// <summary>
        /// Not marked Required, so it may be null.
        /// </summary>
        public string Caminho { get; set; }
        [Required]
        public bool Ftp { get; set; }
    }
}
