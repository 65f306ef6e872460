/*
 * Converts a generic GerAgendamentoModel into a typed Urgnot schedule. It copies the common
 * scheduling fields and decodes the JSON configuration into ScaFiltroAgendaUrgnotCoresModel. That
 * filter carries the Empresa/Revenda pair and the Arquivo id and name. It also carries a required
 * TipoTransacao list and three optional lists: NF, XF and DV.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgnotModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgnotModel()
        {

        }

        /// <summary>
        /// Reads everything from agenda, which must be non-null. The body text moves from
        /// CorpoMensagemTexto to TextoParaCorpoDaMensagem.
        /// </summary>
        public ScaAgendaUrgnotModel(GerAgendamentoModel agenda)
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
            // On any exception while reading the configuration JSON, ParametrosFiltro is set to
            // null and construction continues.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgnotCoresModel>();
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
            // Not copied from agenda; null after construction.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgnotCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgnotCoresModel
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
        /// TipoTransacao must be a non-null array, though an empty one passes [Required].
        /// </summary>
        [Required]
        public string[] TipoTransacao { get; set; }
        /// <summary>
        /// TipoTransacaoNF, TipoTransacaoXF and TipoTransacaoDV are nullable and unvalidated, so
        /// any of them can be missing.
        /// </summary>
        public string[]? TipoTransacaoNF { get; set; }
        public string[]? TipoTransacaoXF { get; set; }
        public string[]? TipoTransacaoDV { get; set; }

        public ScaFiltroAgendaUrgnotCoresModel() { }
    }
}
