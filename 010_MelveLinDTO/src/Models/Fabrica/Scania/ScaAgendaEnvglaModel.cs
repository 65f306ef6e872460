/*
 * Maps GerAgendamentoModel to ScaAgendaEnvglaModel, copying the general schedule fields and
 * reading the configuration JSON into a ScaFiltroAgendaEnvglaCoresModel held in ParametrosFiltro.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaEnvglaModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnvglaModel()
        {
        }

        /// <summary>
        /// Precondition: agenda must be non-null, or the first read throws NullReferenceException.
        /// The assignments do not depend on one another's order, and the guarded configuration read
        /// does not stop the later copies.
        /// </summary>
        public ScaAgendaEnvglaModel(GerAgendamentoModel agenda)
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
            // If GetConfiguracaoJson throws, the exception is caught and the filter is left null
            // rather than partly filled.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvglaCoresModel>();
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
            // Null for every copy.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnvglaCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnvglaCoresModel
    {
        /// <summary>
        /// Required on the int and bool members here is met by 0 and false, so ArquivoNome is the
        /// only marked member that can fail.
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
