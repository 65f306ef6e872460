/*
 * Builds a ScaAgendaEnvdscModel from a general GerAgendamentoModel by copying its fields and
 * reading its configuration JSON as a ScaFiltroAgendaEnvdscCoresModel. The empty constructor
 * leaves all members at their defaults, including a null ParametrosFiltro.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnvdscModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvdscModel()
        {
        }

        public ScaAgendaEnvdscModel(GerAgendamentoModel agenda)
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
                // Any exception here is caught and leaves ParametrosFiltro null, while Periodo,
                // Revenda and the later fields are still copied.
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvdscCoresModel>();
            }
            catch (Exception ex)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // This is the only field whose source name differs: it comes from CorpoMensagemTexto.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Always null on a fresh copy, since the source has no such value.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvdscCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvdscCoresModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        /// <summary>
        /// It has no Required mark, so a null path passes validation.
        /// </summary>
        public string Caminho { get; set; }
        /// <summary>
        /// Spelled FTP here rather than Ftp, as in most of the other filter classes here; a
        /// Required bool still passes validation when false.
        /// </summary>
        [Required]
        public bool FTP { get; set; }
    }
}
