/*
 * Converts a GerAgendamentoModel into ScaAgendaEnvescModel, copying its schedule fields and
 * reading its configuration JSON as ScaFiltroAgendaEnvescModel. Unlike the other filters here,
 * that filter has only four members and no Caminho or Ftp.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnvescModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvescModel()
        {
        }

        /// <summary>
        /// A null agenda fails with NullReferenceException at the first assignment.
        /// </summary>
        public ScaAgendaEnvescModel(GerAgendamentoModel agenda)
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
            // Should the configuration read throw, ParametrosFiltro is set to null and the
            // remaining fields are copied regardless.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvescModel>();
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
            // Null on every converted copy.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvescModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    /// <summary>
    /// Of its four Required members, only ArquivoNome can fail validation (when null, empty or
    /// whitespace), since 0 satisfies Required on an int.
    /// </summary>
    public class ScaFiltroAgendaEnvescModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
    }
}
