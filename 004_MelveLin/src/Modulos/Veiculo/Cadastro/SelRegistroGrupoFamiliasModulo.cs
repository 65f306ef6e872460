/*
 * Builds a single-choice picker configuration that lists a company's family groups, ordered by
 * FAMILIA_GRUPO, with the filter's Selecionados as the preselection.
 */
namespace MelveLin.Modulos.Veiculo.Cadastro
{
    using MelveLin.Utils;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    public class SelRegistroGrupoFamiliasModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int empresa { get; set; }

        public SelRegistroGrupoFamiliasModulo(int empresa)
        {
            this.empresa = empresa;
        }

        /// <summary>
        /// The company is the only filter, so every group of that company is listed, and only one
        /// can be chosen.
        /// </summary>
        public static Utils.CNPComponentes.SelRegistro SelRegistroListaGrupoFamilias(SelRegistroGrupoFamiliasModulo pFiltro)
        {
            Utils.CNPComponentes.SelRegistro selection = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Grupo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @" select FAMILIA_GRUPO,                      DES_FAMILIA_GRUPO              from VEI_FAMILIA_GRUPO  where EMPRESA = " + pFiltro.empresa.ToString() + " order by 1",
                Colunas = new string[] { "Grupo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
            };

            return selection;
        }
    }
}
