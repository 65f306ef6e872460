/*
 * Maps a generic GerAgendamentoModel onto a typed Urgexc schedule. The shared scheduling fields
 * are copied, and the JSON configuration becomes ScaFiltroAgendaUrgexcCoresModel. That filter
 * holds the Empresa/Revenda pair, the Arquivo id and name, and four optional transaction lists
 * split by VN, VU, Onibus and Motor. It also holds QuantidadeBox.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaUrgexcModel : GerAgendamentoBaseModel
    {
        public ScaAgendaUrgexcModel()
        {

        }

        /// <summary>
        /// Field-by-field copy from agenda, which has to be non-null. Only ParametrosFiltro
        /// involves parsing; the rest are direct assignments.
        /// </summary>
        public ScaAgendaUrgexcModel(GerAgendamentoModel agenda)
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
            // If GetConfiguracaoJson throws, the error is swallowed and the schedule is still
            // built, with ParametrosFiltro set to null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaUrgexcCoresModel>();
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
            // Always null after this constructor; agenda has no source value for it.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaUrgexcCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaUrgexcCoresModel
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
        /// The four TransacaoVenda arrays are nullable and not required, so any of them may be
        /// absent from the configuration.
        /// </summary>
        public string[]? TransacaoVendaVN { get; set; }
        public string[]? TransacaoVendaVU { get; set; }
        public string[]? TransacaoVendaOnibus { get; set; }
        public string[]? TransacaoVendaMotor { get; set; }
        /// <summary>
        /// QuantidadeBox is an int, so a configuration without it yields 0, and [Required] still
        /// accepts that.
        /// </summary>
        [Required]
        public int QuantidadeBox { get; set; }

        public ScaFiltroAgendaUrgexcCoresModel() { }
    }
}
