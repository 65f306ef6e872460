/*
 * Typed view of a stored schedule. It copies the shared schedule fields from a GerAgendamentoModel
 * and turns its UTF-8 JSON configuration into a T. A parse failure leaves ParametrosFiltro null
 * instead of throwing.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AutshopGerAgendamentosModel<T> : GerAgendamentoBaseModel where T : class
    {
        public AutshopGerAgendamentosModel() { }

        public AutshopGerAgendamentosModel(GerAgendamentoModel agenda)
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
            // The JSON stored in agenda.Configuracao is deserialized here, and bad JSON or a shape
            // that does not fit T is swallowed, so callers must cope with a null ParametrosFiltro.
            try { ParametrosFiltro = agenda.GetConfiguracaoJson<T>(); }
            catch (Exception) { ParametrosFiltro = default; }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // Decoded from the stored UTF-8 bytes; it is an empty string when the schedule has no
            // message bytes.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public T ParametrosFiltro { get; set; }
        public string TextoParaCorpoDaMensagem { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public bool ForcarAlteracaoDoMetodo { get; set; } = false;
    }

}
