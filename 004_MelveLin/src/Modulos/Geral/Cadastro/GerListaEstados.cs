/*
 * Configures a single-choice state picker over GER_ESTADO, ordered by UF and showing code and
 * name; only the filter's Selecionados is carried over from the argument.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class GerListaEstados : BuscaSelRegistro
    {
        public static SelRegistro SelRegistroListaEstados(GerListaEstados pFiltro, bool inputDescricao = false)
        {
            // When inputDescricao is true the key spans code and description, otherwise code
            // alone. Unlike SelRegistroCodigoTributacao, execute is not called before returning.
            string[] caption = { inputDescricao ? "Código;Descrição" : "Código" };
            // INICIALIZA CLASSE PARA BUSCA DE VALORES
            SelRegistro registroSelecao = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = caption[0],
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = @" select UF,                      NOME              from GER_ESTADO order by UF",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            return registroSelecao;
        }
    }
}
