/*
 * Creates ScaAgendaEnvnatModel from a GerAgendamentoModel by copying the schedule fields and
 * reading the configuration JSON into ScaFiltroAgendaEnvnatCoresModel. The empty constructor
 * leaves ParametrosFiltro null and every other member at its default.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvnatModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvnatModel()
        {
        }

        /// <summary>
        /// A null agenda throws NullReferenceException. For example, a record with Empresa 1 and
        /// configuration Empresa 5 keeps 1 on this object and 5 in ParametrosFiltro.
        /// </summary>
        public ScaAgendaEnvnatModel(GerAgendamentoModel agenda)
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
            // A throw from the configuration read is absorbed, giving a null filter while the
            // following fields still copy.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvnatCoresModel>();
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
        public ScaFiltroAgendaEnvnatCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvnatCoresModel
    {
        /// <summary>
        /// These Required int and bool members accept 0 and false, so ArquivoNome is the only
        /// marked member that can fail.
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
        /// Optional path, which may be null.
        /// </summary>
        public string Caminho { get; set; }
        [Required]
        public bool Ftp { get; set; }
    }

}
