/*
 * Builds a ScaAgendaEnvgavModel from a GerAgendamentoModel: shared fields are copied, and the
 * configuration JSON is read as ScaFiltroAgendaEnvgavModel. That class lacks the Cores suffix most
 * filters here carry and spells its flag FTP.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvgavModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvgavModel()
        {
        }

        /// <summary>
        /// Both the source record and its configuration hold an Empresa and a Revenda, and each set
        /// is kept separately; for example, Revenda 3 on the record and 4 in the filter both stay.
        /// </summary>
        public ScaAgendaEnvgavModel(GerAgendamentoModel agenda)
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
            // A throwing read is caught and turns into a null ParametrosFiltro.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvgavModel>();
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
        public ScaFiltroAgendaEnvgavModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvgavModel
    {
        /// <summary>
        /// An int of 0 passes Required, so this mark does not reject a missing value.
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
        public bool FTP { get; set; }
    }
}
