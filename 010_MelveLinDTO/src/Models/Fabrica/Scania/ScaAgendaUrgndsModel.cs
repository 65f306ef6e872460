/*
 * Produces a typed Urgnds schedule from a generic GerAgendamentoModel. The common scheduling
 * fields are copied, and the saved JSON configuration is decoded into
 * ScaFiltroAgendaUrgndsCoresModel. That filter identifies the Empresa/Revenda pair, the Arquivo id
 * and ArquivoNome, and a required list of TipoTransacao codes.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgndsModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgndsModel()
        {

        }

        /// <summary>
        /// agenda must be non-null, since every property is read from it. CorpoMensagemTexto is
        /// stored as TextoParaCorpoDaMensagem.
        /// </summary>
        public ScaAgendaUrgndsModel(GerAgendamentoModel agenda)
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
            // A failed decode is caught, so construction succeeds with ParametrosFiltro null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgndsCoresModel>();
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
            // Starts null; the conversion never fills it.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgndsCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgndsCoresModel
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
        /// TipoTransacao is an array here. Being [Required], it rejects null but accepts an empty
        /// array.
        /// </summary>
        [Required]
        public string[] TipoTransacao { get; set; }

        public ScaFiltroAgendaUrgndsCoresModel() { }
    }
}
