/*
 * Wraps a generic GerAgendamentoModel as a typed Urgscn schedule. It copies the shared scheduling
 * fields and parses the JSON configuration into ScaFiltroAgendaUrgscnCoresModel. That filter has
 * the Empresa/Revenda pair and the Arquivo id and name as required fields. It also has four
 * optional lists: TipoTransacao, VendaBalcao, VendaOficina and Televenda.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgscnModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgscnModel()
        {

        }

        /// <summary>
        /// agenda must be non-null; every field is read from it in turn.
        /// </summary>
        public ScaAgendaUrgscnModel(GerAgendamentoModel agenda)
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
            // Any exception from GetConfiguracaoJson is caught, so the object is built with
            // ParametrosFiltro null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgscnCoresModel>();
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
            // Left null by this constructor.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgscnCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgscnCoresModel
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
        /// Unlike the Urgnds and Urgnot filters, TipoTransacao here is optional, as are the three
        /// sales-channel arrays. Any of them may be null.
        /// </summary>
        public string[]? TipoTransacao { get; set; }
        public string[]? VendaBalcao { get; set; }
        public string[]? VendaOficina { get; set; }
        public string[]? Televenda { get; set; }

        public ScaFiltroAgendaUrgscnCoresModel() { }
    }
}
