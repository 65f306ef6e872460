/*
 * Builds and executes a single-choice selector listing every FIN_COAF_TIPOENV row with no filter,
 * keyed by the numeric "Código" column; only Selecionados is read from filtro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    public class SelRegistroCoafTipoEnvolvido
    {
        public string Selecionados { get; set; }

        public SelRegistro SelecionaCoafTipoEnvolvido(SelRegistroCoafTipoEnvolvido filtro)
        {
            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = false;
            // The labels follow the same order as the SELECT columns.
            sel.Colunas = new[] { "Código", "Descrição"};
            sel.fCampoChave = "Código";
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCommandText = "SELECT COD_TIPOENV, DES_TIPOENV FROM FIN_COAF_TIPOENV";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            sel.fSelecionados = filtro.Selecionados;
            sel.execute();
            return sel;
        }
    }
}
