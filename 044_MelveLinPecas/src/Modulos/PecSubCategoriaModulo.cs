/*
 * Lists, inserts, updates and deletes PEC_SUB_CATEGORIA rows, which are scoped by EMPRESA and
 * keyed by company plus subcategory number, and builds a selection list of them. The write methods
 * bind model or anonymous-object members by name to the :placeholders, so those names must match.
 * The static selection method does not touch DbContext; it fills a SelRegistro and runs it.
 */
using MelveLin.DTO.Models;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public class PecSubCategoriaModulo : BaseModulo
    {
        #region Métodos PecSubCategoria

        /// <summary>
        /// Returns every subcategory of the company, active and inactive alike; there is no ORDER
        /// BY, so the row order is not fixed.
        /// </summary>
        public List<PecSubCategoriaModel> GetPecSubCategoria(int empresa)
        {

            var sQuery =
                    @" Select 
                                EMPRESA Empresa, 
                                SUB_CATEGORIA SubCategoria,                               
                                DES_SUB_CATEGORIA DesSubCategoria, 
                                INATIVO Inativo
                         from PEC_SUB_CATEGORIA
                                WHERE EMPRESA = :empresa ";

            var lstPecSubCategoria = DbContext.ObterLista<PecSubCategoriaModel>(sQuery, new { empresa = empresa });

            return lstPecSubCategoria;
        }

        public void PostPecSubCategoria(PecSubCategoriaModel dados)
        {
            var sqlInsert = @"Insert into PEC_SUB_CATEGORIA(EMPRESA, 
                                                      SUB_CATEGORIA,
                                                      DES_SUB_CATEGORIA, 
                                                      INATIVO)
                                                 values( 
                                                        :Empresa,
                                                        :SubCategoria,
                                                        :DesSubCategoria,
                                                        :Inativo)";

            DbContext.Execute(sqlInsert, dados);
        }

        /// <summary>
        /// The key itself may change: SUB_CATEGORIA is set from dados while the row is found by
        /// subCategoriaOriginal. Example: renumbering 5 to 8 passes dados.SubCategoria = 8 and
        /// subCategoriaOriginal = 5.
        /// </summary>
        public void PutPecSubCategoria(PecSubCategoriaModel dados, int subCategoriaOriginal)
        {
            var sUpdate = @"Update PEC_SUB_CATEGORIA set 
                                    SUB_CATEGORIA = :SubCategoria,
                                    DES_SUB_CATEGORIA = :DesSubCategoria, 
                                    INATIVO = :Inativo
                                WHERE EMPRESA = :Empresa AND 
                                      SUB_CATEGORIA = :subCategoriaOriginal ";

            // The anonymous object's member names must match the placeholders;
            // subCategoriaOriginal is not a property of the model, which is why the model is not
            // passed directly.
            DbContext.Execute(sUpdate, new
            {
                dados.SubCategoria,
                dados.DesSubCategoria,
                dados.Inativo,
                dados.Empresa,
                subCategoriaOriginal
            });
        }

        public void DeletePecSubCategoria(int empresa, int subCategoria)
        {
            string sql = "Delete PEC_SUB_CATEGORIA where EMPRESA = :empresa and SUB_CATEGORIA = :subCategoria";

            DbContext.Execute(sql, new { empresa = empresa, subCategoria = subCategoria });
        }
        #endregion


        #region SelRegistro
        /// <summary>
        /// Multiple choice is on by default and inactive rows are included unless inativos is
        /// false, in which case only rows with INATIVO = 'N' are listed; rows are ordered by
        /// description.
        /// </summary>
        public static SelRegistro SelRegistroSubCategoria(PecSubCategoriaSelRegistro parametros, bool multiplaEscolha = true, bool inativos = true)
        {
            // The company is written into the command text, and the inactive filter is either an
            // empty string or an extra and-clause, so the where clause stays valid in both cases.
            var registro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "SubCat.",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $@"  SELECT
	                                    SUB_CATEGORIA,
	                                    DES_SUB_CATEGORIA
                                    FROM
	                                    PEC_SUB_CATEGORIA
                                    WHERE
	                                    EMPRESA = {parametros.Empresa}
                                        {(inativos ? "" : "and INATIVO='N'")}
                                    ORDER BY
	                                    DES_SUB_CATEGORIA",
                Colunas = new string[]
            {
                "SubCat.",
                "Descrição"
            },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = parametros.Selecionados
            };

            registro.execute();

            return registro;
        }
        #endregion

    }
}
