/*
 * Converts a generic schedule record (GerAgendamentoModel) into a schedule typed for this report.
 * It copies the shared scheduling fields into the GerAgendamentoBaseModel properties and decodes
 * the record's JSON configuration into ScaFiltroAgendaRelBiServicePackModel. It adds the message
 * text, the typed filter, a processing date and Menu. The filter carries Empresa, Revenda, the
 * DtaInicio/DtaFim range and the EnviarFtp flag that a run reads.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAgendaRelBiServicePackModel : GerAgendamentoBaseModel
    {
        public ScaAgendaRelBiServicePackModel()
        {

        }

        /// <summary>
        /// Copies agenda field by field, so agenda must be non-null or the first read throws.
        /// CorpoMensagemTexto lands in TextoParaCorpoDaMensagem under a different name.
        /// </summary>
        public ScaAgendaRelBiServicePackModel(GerAgendamentoModel agenda)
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
            // Any exception from decoding the configuration is caught, and ParametrosFiltro is
            // left null, so code reading the filter must handle null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRelBiServicePackModel>();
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
            // DataProcessamento is not taken from agenda and always starts null here.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaRelBiServicePackModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaRelBiServicePackModel
    {
        /// <summary>
        /// [Required] on int, DateTime and bool cannot fail on a missing JSON key. Those types take
        /// 0, DateTime.MinValue or false, which still validate.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public DateTime DtaInicio { get; set; }
        [Required]
        public DateTime DtaFim { get; set; }
        [Required]
        public bool EnviarFtp { get; set; }

        public ScaFiltroAgendaRelBiServicePackModel() { }
    }
}
