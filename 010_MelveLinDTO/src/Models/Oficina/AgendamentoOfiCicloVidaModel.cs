/*
 * Carries one scheduled lifecycle job for the oficina module on top of the shared agenda base. It
 * can be built from a GerAgendamentoModel: the constructor copies its common fields one by one and
 * reads its stored configuration through GetConfiguracaoJson as an
 * OfiCicloVidaFiltroAgendamentoModel, so the job's filters arrive already typed.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class AgendamentoOfiCicloVidaModel : GerAgendamentoBaseModel
    {
        public AgendamentoOfiCicloVidaModel() { }
        public AgendamentoOfiCicloVidaModel(GerAgendamentoModel agenda)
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

            // Any exception while reading the configuration is caught and leaves ParametrosFiltro
            // null, so construction never fails on a bad configuration; callers must check
            // ParametrosFiltro for null.
            try { ParametrosFiltro = agenda.GetConfiguracaoJson<OfiCicloVidaFiltroAgendamentoModel>(); }
            catch { ParametrosFiltro = null; }

            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The source property has a different name: CorpoMensagemTexto is copied into
            // TextoParaCorpoDaMensagem.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public OfiCicloVidaFiltroAgendamentoModel ParametrosFiltro { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public DateTime? DataProcessamento { get; set; }
    }
}
