using System;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Scheduled stock report job. The stored filter is parsed into ConsultaVeiculosModel.
    /// </summary>
    public class VeiAgendaConsultaEstoqueIntermediario : GerAgendamentoBaseModel
    {
        /// <summary>
        /// Parameterless constructor, needed for serialization and object initialisers.
        /// </summary>
        public VeiAgendaConsultaEstoqueIntermediario()
        {
        }

        /// <summary>
        /// Copies the schedule fields from agenda, so a null agenda throws here.
        /// </summary>
        public VeiAgendaConsultaEstoqueIntermediario(GerAgendamentoModel agenda)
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
            // Any failure while reading the stored JSON leaves ParametrosFiltro null instead of
            // stopping construction. Consumers must therefore handle a missing filter.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ConsultaVeiculosModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The message body comes from CorpoMensagemTexto under a different name.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // A copied schedule always starts out unprocessed.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ConsultaVeiculosModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
    }
}
