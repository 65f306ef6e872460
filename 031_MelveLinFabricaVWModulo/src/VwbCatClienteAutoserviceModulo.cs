/*
 * Builds the settings for a single-choice lookup of customer categories from
 * VWB_CAT_CLIENTE_AUTOSERVICE. The lookup shows code and description as its two columns. It
 * carries over the selections already held by the filter object passed in.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbCatClienteAutoserviceModulo : BuscaSelRegistro

    {
        public static SelRegistro SelRegistroAutoService(VwbCatClienteAutoserviceModulo pFiltro)
        {
            SelRegistro registro = new SelRegistro();
            registro.fChaveTipoString = false;
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.fCampoChave = "Cód.;Descrição";
            registro.Colunas = new string[] { "Cód.", "Descrição" };
            // The two selected columns line up, in order, with the two entries in Colunas.
            registro.fCommandText =
                    @" select 
                                                COD_CATEGORIA,  
                                                 DES_CATEGORIA  
                                           from VWB_CAT_CLIENTE_AUTOSERVICE";

            registro.fIndice = 0;
            registro.fMultiplaEscolha = false;
            // The filter's current selections are copied in, so the lookup opens with them already
            // chosen.
            registro.fSelecionados = pFiltro.Selecionados;

            return registro;
        }
    }
}
