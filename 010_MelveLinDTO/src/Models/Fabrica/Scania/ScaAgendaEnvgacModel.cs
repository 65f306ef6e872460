/*
 * Produces a ScaAgendaEnvgacModel from a GerAgendamentoModel by copying each shared schedule field
 * and reading its configuration JSON into ScaFiltroAgendaEnvgacCoresModel. The parameterless
 * constructor leaves everything at its default.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvgacModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvgacModel()
        {
        }

        /// <summary>
        /// Nothing is validated while copying; values such as Frequencia or HoraGeracao are taken
        /// exactly as the source holds them.
        /// </summary>
        public ScaAgendaEnvgacModel(GerAgendamentoModel agenda)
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
            // Only this read is guarded: if it throws, ParametrosFiltro ends up null and
            // construction goes on.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvgacCoresModel>();
            }
            catch (Exception ex)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The source field is CorpoMensagemTexto, not a member with the same name.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvgacCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvgacCoresModel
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
        /// Optional, so it may be null after reading.
        /// </summary>
        public string Caminho { get; set; }
        /// <summary>
        /// Named FTP here but Ftp in most other filters; Required accepts false.
        /// </summary>
        [Required]
        public bool FTP { get; set; }
    }
}
