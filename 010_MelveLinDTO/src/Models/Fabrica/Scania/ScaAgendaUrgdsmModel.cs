/*
 * Builds a typed schedule for the Urgdsm output from a generic GerAgendamentoModel. It copies the
 * common scheduling fields and deserializes the stored JSON configuration into
 * ScaFiltroAgendaUrgdsmCoresModel. The filter names the Empresa/Revenda pair, the Arquivo id and
 * name, a TipoTransacao string, an optional Indice and the Linhas to process.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgdsmModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgdsmModel()
        {

        }

        /// <summary>
        /// Reads every field straight from agenda, which must not be null. Menu and Programa are
        /// copied along with the base scheduling fields.
        /// </summary>
        public ScaAgendaUrgdsmModel(GerAgendamentoModel agenda)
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
            // A configuration that fails to parse does not stop construction; the catch leaves
            // ParametrosFiltro null instead.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgdsmCoresModel>();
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
            // The processing date is reset to null on every conversion and is never copied.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgdsmCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgdsmCoresModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        /// <summary>
        /// For strings, [Required] rejects null, empty and whitespace-only text by default, so ""
        /// for ArquivoNome fails validation.
        /// </summary>
        [Required]
        public string ArquivoNome { get; set; }
        [Required]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Indice is the one filter field without [Required], so it may be null.
        /// </summary>
        public string Indice { get; set; }
        /// <summary>
        /// [Required] on an array only rejects null, so an empty Linhas array still passes
        /// validation.
        /// </summary>
        [Required]
        public string[] Linhas { get; set; }

        public ScaFiltroAgendaUrgdsmCoresModel() { }
    }
}
