/*
 * Builds a SelRegistro selector over the active rows of VWB_FONTE_PAGADORA, marks the caller's
 * preselected codes, and allows multiple choice only when asked.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    using Infra.Modulos;
    using DTO.Models.Fabrica.VW;

    public class VwbFontePagadoraModulo : BaseModulo
    {
        public SelRegistro SelRegistroVwbFontePagadora(VwbFontePagadoraSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            var s = new SelRegistro();
            s.fChaveTipoString = false;
            s.fCampoChave = "Codigo";
            s.fSeparadorCampo = ".";
            s.fSeparadorRegistro = ",";
            s.fCampoDescricao = "Descrição";
            s.Colunas = new [] {"Codigo", "Descrição"};
            // Rows with INATIVA 'N' or NULL are offered; any other value hides the row.
            s.fCommandText =  @"SELECT CODIGO Codigo,
	                                     DESCRICAO Descricao
                                  FROM VWB_FONTE_PAGADORA
                                   WHERE INATIVA = 'N' OR INATIVA IS NULL";
            s.fIndice = 0;
            s.fMultiplaEscolha = multiplaEscolha;
            // pFiltro must not be null, since Selecionados is read from it directly.
            s.fSelecionados = pFiltro.Selecionados;
            s.execute();
            return s;
        }
    }
}
