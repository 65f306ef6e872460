/*
 * Builds a schedule entry for the counter-service query from a general scheduling record. The
 * constructor copies each field across, renaming CorpoMensagemTexto to TextoParaCorpoDaMensagem.
 * It reads the record's JSON configuration into a FiltroConsultaAtendimentoBalcaoModel filter and
 * clears DataProcessamento.
 */
using MelveLin.DTO.Models.Geral;

using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AgendaConsultaAtendimentoModel : GerAgendamentoBaseModel
    {
        public AgendaConsultaAtendimentoModel()
        {

        }

        public AgendaConsultaAtendimentoModel(GerAgendamentoModel agenda)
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
            
            // Any exception while reading the stored configuration is swallowed and leaves
            // ParametrosFiltro null, so construction still succeeds and consumers must handle a
            // null filter.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<FiltroConsultaAtendimentoBalcaoModel>();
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
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public FiltroConsultaAtendimentoBalcaoModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public int Menu { get; set; }
    }
}
