/*
 * Maps a general GerAgendamentoModel onto ScaAgendaEnveaeModel. The schedule fields carry over
 * unchanged, the message body moves from CorpoMensagemTexto to TextoParaCorpoDaMensagem, and the
 * configuration JSON becomes a ScaFiltroAgendaEnveaeCoresModel.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnveaeModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnveaeModel()
        {
        }

        /// <summary>
        /// Fields are assigned in source order, and only the configuration read is guarded, so a
        /// failure anywhere else propagates to the caller.
        /// </summary>
        public ScaAgendaEnveaeModel(GerAgendamentoModel agenda)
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
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnveaeCoresModel>();
            }
            catch (Exception ex)
            {
                // Reached when GetConfiguracaoJson throws; the exception is dropped and
                // ParametrosFiltro stays null for callers to test.
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Starts null in every copy, regardless of the source.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnveaeCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnveaeCoresModel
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
        /// Optional, since the Required marks around it do not cover it.
        /// </summary>
        public string Caminho { get; set; }
        /// <summary>
        /// Required holds for false as well as for true.
        /// </summary>
        [Required]
        public bool Ftp { get; set; }
    }
}
