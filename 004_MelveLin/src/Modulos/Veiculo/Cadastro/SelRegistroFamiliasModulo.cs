/*
 * Builds single-choice picker configurations for vehicle families and family groups of a company.
 * SelRegistroListaFamilia composes its query from the filter's company plus optional group and
 * brand filters and keeps the filter's preselection. SelRegistroGrupoFamilia takes only a company
 * and starts with nothing selected.
 */
namespace MelveLin.Modulos.Veiculo.Cadastro
{
    using MelveLin.Utils;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    public class SelRegistroFamiliasModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int? empresa { get; set; }

        public string marca { get; set; }

        public int? familiaGrupo { get; set; }

        public SelRegistroFamiliasModulo(int? empresa, string marca, int? familiaGrupo)
        {
            this.empresa = empresa;
            this.marca = marca;
            this.familiaGrupo = familiaGrupo;
        }

        public SelRegistroFamiliasModulo()
        {
        }

        public static Utils.CNPComponentes.SelRegistro SelRegistroListaFamilia(SelRegistroFamiliasModulo pFiltro)
        {
            // Each optional filter below appends one and-clause. For example, familiaGrupo 3 and
            // marca "X" add " and FAMILIA_GRUPO =3 and MARCA = 'X'".
            string commandText = @" select FAMILIA,                      DES_FAMILIA              from VEI_FAMILIA  where EMPRESA = " + pFiltro.empresa.ToString();

            if (pFiltro.familiaGrupo.HasValue)
            {
                commandText += " and FAMILIA_GRUPO =" + pFiltro.familiaGrupo.ToString();
            }

            // Only null skips the brand filter; an empty string still adds MARCA = ''. Doubling
            // apostrophes keeps a brand such as O'Neil inside the SQL literal.
            if (pFiltro.marca != null)
            {
                commandText += " and MARCA = '" + pFiltro.marca.Replace("'", "''") + "'";
            }

            // Order by 1 sorts on the first selected column, FAMILIA.
            commandText += " order by 1";

            Utils.CNPComponentes.SelRegistro selection = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Familia",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Familia", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
            };

            return selection;
        }

        /// <summary>
        /// The key field names both columns separated by ";", unlike the single-column key in the
        /// list above. fSelecionados is empty, so no row starts selected.
        /// </summary>
        public static Utils.CNPComponentes.SelRegistro SelRegistroGrupoFamilia(int empresa)
        {
            string commandText = $"SELECT FAMILIA_GRUPO, DES_FAMILIA_GRUPO FROM VEI_FAMILIA_GRUPO WHERE EMPRESA = {empresa} ORDER BY FAMILIA_GRUPO";

            Utils.CNPComponentes.SelRegistro selection = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = string.Empty
            };

            return selection;
        }
    }
}
