/*
 * Builds a price-update schedule entry from a generic scheduling record. It copies the shared
 * fields and parses the stored configuration JSON into an AtualizaPrecoPecItemEstoqueRequest
 * filter.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas {
    public class PecAgendaPrecosModel : GerAgendamentoBaseModel {

        public PecAgendaPrecosModel() { }

        /// <summary>
        /// Copies field by field; CorpoMensagemTexto lands in TextoParaCorpoDaMensagem.
        /// </summary>
        public PecAgendaPrecosModel(GerAgendamentoModel agenda) {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // Any exception while reading the configuration is swallowed and leaves
            // ParametrosFiltro null, so callers must check it before use.
            try {
                ParametrosFiltro = agenda.GetConfiguracaoJson<AtualizaPrecoPecItemEstoqueRequest>();
            }
            catch (System.Exception) {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Starts null here; nothing from the source record is copied into it.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public AtualizaPrecoPecItemEstoqueRequest ParametrosFiltro { get; set; }
        public System.DateTime? DataProcessamento { get; set; }
    }
}
