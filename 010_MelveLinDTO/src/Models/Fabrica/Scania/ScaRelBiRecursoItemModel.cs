/*
 * Builds a schedule model from a general GerAgendamentoModel record, turning its stored JSON
 * configuration into a typed filter holding Empresa, Revenda, a start and end date and an
 * EnviarFtp flag. The copying constructor reads the shared schedule fields one by one and parses
 * the configuration, while the parameterless constructor leaves every property at its default for
 * callers that set them directly.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRelBiRecursoModel : GerAgendamentoBaseModel
    {
        public ScaRelBiRecursoModel() { }
        public ScaRelBiRecursoModel(GerAgendamentoModel agenda)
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
            // Any exception while reading the configuration leaves ParametrosFiltro null instead
            // of failing construction, so code using the filter must check it for null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroBiRecursoModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The message text is taken from the source record's CorpoMensagemTexto property.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // A freshly copied schedule always starts without a processing date.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroBiRecursoModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }

    public class ScaFiltroBiRecursoModel
    {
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
    }
}
