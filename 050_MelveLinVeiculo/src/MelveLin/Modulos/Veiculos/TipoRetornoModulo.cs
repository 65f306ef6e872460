/*
 * Builds and runs a selection dialog for a company's return types. A SelRegistro is set up with
 * caption, separators and single or multiple choice. It is then given the key and description
 * columns and the query on VEI_TIPO_RETORNO, along with the keys already selected. It is executed,
 * and the configured object is returned.
 */
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Modulos.Veiculos
{
    public class TipoRetornoModulo : BaseModulo
    {
        public SelRegistro SelRegistroTipoRetorno(TipoRetornoSelRegistroRequestModel pFiltro, int index = 0, bool? multiplaEscolhaDefault = false)
        {
            SelRegistro lResult = new SelRegistro()
            {
                fChaveTipoString = false,
                fCaption = "Selecione o Tipo de Retorno",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fMultiplaEscolha = multiplaEscolhaDefault.GetValueOrDefault(),
            };

            // Only index 0 sets the key, the columns and the query; any other index leaves them
            // unset before execute runs.
            if (index == 0)
            {
                lResult.fCampoChave = "Cód.";
                lResult.fCampoDescricao = "Descrição";
                lResult.Colunas = new[] { "Cód.", "Descrição" };
                lResult.fCommandText = $@"SELECT TIPO_RETORNO, 
                                                         DES_TIPO_RETORNO 
                                                  FROM VEI_TIPO_RETORNO
                                                  WHERE EMPRESA = {pFiltro.Empresa}";
            }

            lResult.fIndice = 0;
            lResult.fSelecionados = pFiltro.Selecionados;
            lResult.execute();

            return lResult;
        }

    }
}
