/*
 * Turns a GerAgendamentoModel into a ScaAgendaEnvdcpModel. The shared fields are copied one by
 * one, and the record's JSON configuration is read into a ScaFiltroAgendaEnvdcpCoresModel that is
 * kept in ParametrosFiltro.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnvdcpModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvdcpModel()
        {
        }

        /// <summary>
        /// A null agenda throws NullReferenceException on the first read, and nothing checks that
        /// the filter's Empresa matches the copied Empresa.
        /// </summary>
        public ScaAgendaEnvdcpModel(GerAgendamentoModel agenda)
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
            // When reading the configuration throws, ParametrosFiltro becomes null and the copying
            // after the try still runs, so users must null-check it.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvdcpCoresModel>();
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
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvdcpCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvdcpCoresModel
    {
        /// <summary>
        /// Under DataAnnotations, Required on int and bool is met by the defaults 0 and false, so
        /// among the marked members only ArquivoNome can fail, when it is null, empty or
        /// whitespace.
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
        [Required]
        public bool Ftp { get; set; }
    }

}
