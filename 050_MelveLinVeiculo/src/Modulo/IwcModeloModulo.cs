/*
 * Reads models from IWC_MODELO in three shapes: the whole table as IwcModeloModel, the code and
 * description pairs of one brand through a bound :marca parameter, and a SelRegistro lookup for
 * one brand. The lookup writes the brand number straight into its SQL text, fills in a SelRegistro
 * and runs its execute method before returning it.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class IwcModeloModulo : BaseModulo
    {
		public List<IwcModeloModel> ObterListaIwcModelo()
		{
			string sql =
				@"SELECT 
						MODELO Modelo,
						DES_MODELO DesModelo,
						MARCA Marca,
						ATUALIZADO Atualizado
					FROM IWC_MODELO";

			return this.DbContext.ObterLista<IwcModeloModel>(sql, new { });
		}

		/// <summary>
		/// Unlike ObterListaIwcModelo, this returns only code and description, keeps just the given
		/// brand and sorts by DES_MODELO.
		/// </summary>
		public List<IwcModeloSimplificadoModel> ObterRegistroIwcModelo(string marca)
		{
			string sql =
				@"SELECT 
						MODELO Modelo,
						DES_MODELO DesModelo
					FROM IWC_MODELO 
					WHERE 
						MARCA = :marca  order by DES_MODELO ";

			return this.DbContext.ObterLista<IwcModeloSimplificadoModel>(sql, new {marca});
		}

        public SelRegistro SelRegistroModeloWebMotors(SelRegistroModeloWebMotorsModelRequest pFiltro, bool multiplaEscolha = false)
        {
            // int.TryParse decides what enters the SQL text. For example, Marca "12" gives WHERE
            // MARCA = 12, while "abc", an empty string or null gives WHERE MARCA = -1.
            var fCommandText =
				$@" SELECT MODELO
								,DES_MODELO
							FROM IWC_MODELO
							WHERE MARCA = {(int.TryParse(pFiltro.Marca, out var marca) ? marca : -1)}
							ORDER BY DES_MODELO";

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

            // execute is called only after the initializer has set every field, including
            // fCommandText and fSelecionados.
            oSelRegistro.execute();

            return oSelRegistro;
        }
	}
}
