/*
 * Typed view of a stored schedule, like the Autshop variant. It also copies Diretorio and turns
 * the JSON configuration into a T.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class MelveLinGerAgendamentosModel<T> : GerAgendamentoBaseModel where T : class
    {
        public MelveLinGerAgendamentosModel() { }

        public MelveLinGerAgendamentosModel(GerAgendamentoModel agenda)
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
            // The marker text "[OBSOLETO]" becomes null, so callers see no directory rather than
            // the marker.
            Diretorio = agenda.Diretorio == "[OBSOLETO]" ? null : agenda.Diretorio;
            // Bad JSON or a shape that does not fit T is caught here, which leaves
            // ParametrosFiltro null because T is a class.
            try { ParametrosFiltro = agenda.GetConfiguracaoJson<T>(); }
            catch (Exception) { ParametrosFiltro = default; }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // An empty string when the stored body has no bytes.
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
