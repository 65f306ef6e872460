/*
 * Creates a ScaAgendaEnvgatModel from a GerAgendamentoModel, copying the schedule fields and
 * reading the configuration JSON into ScaFiltroAgendaEnvgatCoresModel. The filter is null when
 * that read throws.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvgatModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvgatModel()
        {
        }

        /// <summary>
        /// A null agenda throws NullReferenceException; otherwise every field below is set, with
        /// DataProcessamento always null.
        /// </summary>
        public ScaAgendaEnvgatModel(GerAgendamentoModel agenda)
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
            // Catching here keeps a throwing configuration read from failing construction, and the
            // later assignments still run.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvgatCoresModel>();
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
        public ScaFiltroAgendaEnvgatCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvgatCoresModel
    {
        /// <summary>
        /// Required on int or bool is satisfied by 0 or false, so only ArquivoNome can fail
        /// validation, when it is null, empty or whitespace.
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
        /// Without Required, a null path is accepted.
        /// </summary>
        public string Caminho { get; set; }
        [Required]
        public bool Ftp { get; set; }
    }

}
