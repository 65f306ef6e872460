/*
 * Copies a GerAgendamentoModel into a ScaAgendaEnvdseModel and parses its configuration JSON as
 * ScaFiltroAgendaEnvdseModel. Unlike most filter classes here, that class has no Cores suffix in
 * its name, though it holds the same six members.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnvdseModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvdseModel()
        {
        }

        /// <summary>
        /// The source is read field by field, so a null agenda throws NullReferenceException before
        /// anything is set.
        /// </summary>
        public ScaAgendaEnvdseModel(GerAgendamentoModel agenda)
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
                // If this call throws, the catch stores null and construction continues, so a
                // schedule with an unreadable configuration still yields an object.
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvdseModel>();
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
        public ScaFiltroAgendaEnvdseModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvdseModel
    {
        /// <summary>
        /// Required does not reject 0 for this int, nor false for Ftp below, so among the marked
        /// members only ArquivoNome can fail validation.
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
