/*
 * Builds a single-choice picker configuration for vehicle models of a company. The optional
 * family, family group and brand filters are merged into one where clause. A direct family filter
 * takes precedence, and group and brand otherwise restrict models through a subquery on
 * VEI_FAMILIA.
 */
namespace MelveLin.Modulos.Veiculo.Cadastro
{
    using MelveLin.Utils;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    public class SelRegistroModelosModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int empresa { get; set; }

        public int? grupoFamilia { get; set; }

        public int? familia { get; set; }

        public string marca { get; set; }

        public SelRegistroModelosModulo(int empresa, int? grupoFamilia, int? familia, string marca)
        {
            this.empresa = empresa;
            this.grupoFamilia = grupoFamilia;
            this.familia = familia;
            this.marca = marca;
        }

        public static Utils.CNPComponentes.SelRegistro SelRegistroListaModelos(SelRegistroModelosModulo pFiltro)
        {
            string commandText = @" select VM.MODELO,                      VM.DES_MODELO              from VEI_MODELO VM  where VM.EMPRESA = " + pFiltro.empresa.ToString();

            // The branches are exclusive, and a family outranks the rest. With familia 7,
            // grupoFamilia 2 and marca "X", only " and VM.FAMILIA =7" is added, and group and
            // brand are ignored.
            if (pFiltro.familia.HasValue)
            {
                commandText = commandText + " and VM.FAMILIA =" + pFiltro.familia.ToString();
            }
            else if (pFiltro.grupoFamilia.HasValue && pFiltro.marca != null)
            {
                // With both group and brand, models are kept only when their family in the same
                // company belongs to that group and that brand.
                commandText = commandText + " and VM.FAMILIA in ( Select VF.FAMILIA                                      from VEI_FAMILIA VF                                 where VF.EMPRESA  = VM.EMPRESA                         and VF.FAMILIA_GRUPO in (" + pFiltro.grupoFamilia.ToString() + ")                        and VF.MARCA in ('" + pFiltro.marca.Replace("'", "''") + "'))";
            }
            else if (pFiltro.grupoFamilia.HasValue)
            {
                // Group without brand: families are restricted only by FAMILIA_GRUPO, still
                // correlated on company.
                commandText = commandText + " and VM.FAMILIA in ( Select VF.FAMILIA                                      from VEI_FAMILIA VF                                 where VF.EMPRESA  = VM.EMPRESA                         and VF.FAMILIA_GRUPO in (" + pFiltro.grupoFamilia.ToString() + "))";
            }
            else if (pFiltro.marca != null)
            {
                // Brand without group: apostrophes are doubled so the brand stays one SQL literal.
                commandText = commandText + " and VM.FAMILIA in ( Select VF.FAMILIA                                      from VEI_FAMILIA VF                                 where VF.EMPRESA  = VM.EMPRESA                         and VF.MARCA in ('" + pFiltro.marca.Replace("'", "''") + "'))";
            }

            // " order by 1" is appended once here rather than in each branch, so every path sorts
            // by VM.MODELO.
            Utils.CNPComponentes.SelRegistro selection = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText + " order by 1",
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
            };

            return selection;
        }
    }
}
