/*
 * Turns a GerAgendamentoModel into a ScaAgendaEnvmodModel. Schedule fields copy straight across,
 * the body text is taken from CorpoMensagemTexto, and the configuration JSON is read into
 * ScaFiltroAgendaEnvmodCoresModel.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvmodModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvmodModel()
        {
        }

        /// <summary>
        /// No field is transformed except the configuration, which goes through
        /// GetConfiguracaoJson; everything else keeps its source value.
        /// </summary>
        public ScaAgendaEnvmodModel(GerAgendamentoModel agenda)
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
            // On any exception the filter is null and construction still completes, so a caller
            // gets an object even without a usable configuration.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvmodCoresModel>();
            }
            catch (Exception ex)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Always null after conversion.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvmodCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvmodCoresModel
    {
        /// <summary>
        /// Required accepts 0 here and false for FTP, so only a null, empty or whitespace
        /// ArquivoNome fails.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        public string Caminho { get; set; }
        /// <summary>
        /// Uppercase FTP, as in a few other filters here, though most use Ftp.
        /// </summary>
        [Required]
        public bool FTP { get; set; }
    }
}
