/*
 * Reads versions from IWC_VERSAO for one model. They come back either as a list of IwcVersaoModel
 * through a bound :modelo parameter, unordered, or as a SelRegistro lookup of code and description
 * sorted by DES_VERSAO. The lookup puts the model value into its SQL text and runs
 * SelRegistro.execute before returning the object.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcVersaoModulo : BaseModulo
    {
		public List<IwcVersaoModel> ObterListaIwcVersao(string modelo)
		{
			string sql =
				@"SELECT 
						MODELO Modelo,
						VERSAO Versao,
						DES_VERSAO DesVersao,
						ATUALIZADO Atualizado
					FROM IWC_VERSAO 
					WHERE 
						MODELO = :modelo ";

			return this.DbContext.ObterLista<IwcVersaoModel>(sql, new { modelo });
		}

		public SelRegistro SelRegistroWebMotorsVersao(SelRegistroWebMotorsVersaoRequest pFiltro, bool multiplaEscolha = false)
        {
            // A null pFiltro.Modelo is written as -1, giving WHERE MODELO = -1. A set value such
            // as 35 gives WHERE MODELO = 35.
            var fCommandText =
				$@" SELECT VERSAO
								,DES_VERSAO
							FROM IWC_VERSAO
							WHERE MODELO = {pFiltro.Modelo?? -1}
							ORDER BY DES_VERSAO";

            var oSelRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Código", "Descrição" },
                fCommandText = fCommandText,
                fSelecionados = pFiltro.Selecionados
            };

            oSelRegistro.execute();

            return oSelRegistro;
        }
	}
}
