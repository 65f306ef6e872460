/*
 * Builds a multi-choice family picker for one company: its query lists VEI_FAMILIA rows of brand
 * 'TOYO', optionally narrowed by description, and the preselected keys come from
 * ToyPoliticaEstocagemModulo.
 */
using System.Data;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class SelRegistroPoliticaEstocagemModulo : BuscaSelRegistro
    {
        public System.Data.DataSet dataSet { get; private set; }

        public static SelRegistro SelecionaPoliticaEstocagemFamilia(int empresa, bool lexus = false)
        {
            // Built with the same empresa and lexus and 0 as its second argument, so
            // CarregaFamilias supplies the initial fSelecionados value.
            ToyPoliticaEstocagemModulo lobjFamilia = new ToyPoliticaEstocagemModulo(empresa, 0, lexus);

            // When lexus is true, the query keeps only families whose DES_FAMILIA contains LEXU;
            // otherwise it adds nothing after MARCA = 'TOYO'.
            SelRegistro lobjSelFamilia = new SelRegistro
            {
                fCommandText = $"select FAMILIA, DES_FAMILIA from VEI_FAMILIA where EMPRESA = {empresa} and MARCA = 'TOYO' {(lexus ? " and DES_FAMILIA like '%LEXU%'" : "")} order by DES_FAMILIA",
                Colunas = new string[] { "Cód.Família", "Família" },
                fChaveTipoString = false,
                fCampoChave = "Cód.Família",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = lobjFamilia.CarregaFamilias(),
                fCaption = "Selecione as Famílias.",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", "
                                  
            };
            return lobjSelFamilia;
        }
        

    }
}
