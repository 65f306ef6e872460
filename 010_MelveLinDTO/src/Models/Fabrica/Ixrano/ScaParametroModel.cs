/*
 * Builds a schedule entry whose filter is read from the schedule's JSON configuration. The
 * GerAgendamentoModel constructor copies the schedule fields one by one. It then deserializes the
 * configuration into ScaFiltroAgendaGopModel, which carries the Empresa and Revenda numbers.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaAgendaParametroModel : GerAgendamentoBaseModel
    {
        public ScaAgendaParametroModel()
        {

        }

        public ScaAgendaParametroModel(GerAgendamentoModel agenda)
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
            // Any exception while reading the configuration JSON leaves ParametrosFiltro null and
            // does not stop construction, so consumers must check it for null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaGopModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Starts with no processing date, whatever the source schedule holds.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }



        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaGopModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }

    }

    public class ScaFiltroAgendaGopModel
    {
        /// <summary>
        /// Required on an int is met by any value, including 0, because an int is never null.
        /// </summary>
        [Required]
        public int Empresa { get; set;}
        
        [Required]
        public int Revenda { get; set; }
    }
}
