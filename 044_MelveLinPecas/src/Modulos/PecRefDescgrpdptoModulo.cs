/*
 * Reads, inserts, updates and deletes rows of PEC_REF_DESCGRPDPTO, each identified by the five
 * columns empresa, revenda, departamento, marca and grupo, with colon-prefixed parameters bound
 * from the model's properties through DbContext. Insert and update first query for a conflicting
 * key and throw BeltaroException before writing. Update also refuses when PEC_PAGTO_DESCGRPDPTO
 * holds payment options under the old key. Delete clears those payment options first and then the
 * reference row, so the two tables change in that order.
 */
using Dapper;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecRefDescgrpdptoModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Metodo que retorna os dados do grupo de departamentos
        /// e desconto das pecas
        /// </summary>
        /// <param name="GrupoDepto"> grupo depto </param>
        /// <returns> GrupoDepto </returns>
        public PecRefDescontoGrupoDepartamentoModel GetRefDescontoGrupoDepartamento(PecRefDescontoGrupoDepartamentoModel GrupoDepto)
        {
            // Every selected column is also a filter, so the result only echoes back the key that
            // was passed in; it serves to tell whether that exact row exists.
            string obterDadosGrupoDepto = @"select EMPRESA as Empresa, 
                                   REVENDA as Revenda,
                                   DEPARTAMENTO as Departamento,
                                   MARCA as Marca,
                                   GRUPO as Grupo
                            FROM PEC_REF_DESCGRPDPTO
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda AND DEPARTAMENTO = :Departamento AND MARCA = :Marca AND GRUPO = :Grupo";

            // The model itself is the parameter object, so its Empresa, Revenda, Departamento,
            // Marca and Grupo properties fill the matching placeholders.
            return DbContext.Obter<PecRefDescontoGrupoDepartamentoModel>(obterDadosGrupoDepto, GrupoDepto);
        }

        /// <summary>
        /// Metodo que insere um novo GrupoDepartamento.
        /// </summary>
        /// <param name="dados">Dados do grupo do departamento e dos desconto para inserir.</param>
        public void InsertRefDescontoCondicaoDepartamento(PecRefDescontoGrupoDepartamentoModel dados)
        {
            // Duplicate check on the full five-column key; a row here means the insert would
            // repeat an existing combination.
            string checaExiste = @"Select EMPRESA as Empresa, REVENDA as Revenda, DEPARTAMENTO as Departamento,
                            MARCA as Marca, GRUPO as Grupo from PEC_REF_DESCGRPDPTO 
                            where
                            Empresa = :Empresa and
                            Revenda = :Revenda and
                            Departamento = :Departamento and
                            Marca = :Marca and
                            Grupo = :Grupo";

            // Any non-empty result from the lookup counts as an existing row, and the method
            // throws before the INSERT runs.
            if (!string.IsNullOrEmpty(DbContext.Obter<string>(checaExiste, dados)))
            {
                throw new BeltaroException("Grupo e Departamento já existentes");
            }

            // Only the five key columns are written; no other column of the table is set here.
            string sql = @"INSERT INTO PEC_REF_DESCGRPDPTO
                            (Empresa, Revenda, Departamento, Marca, Grupo)
                            VALUES
                            (:Empresa, :Revenda, :Departamento, :Marca, :Grupo)";

            DbContext.Execute(sql, dados);
        }

        /// <summary>
        /// Metodo que altera um grupo departamento.
        /// </summary>
        /// <param name="dados">Dados do grupo depto, para alterar.</param>
        /// <exception cref="BeltaroException">Disparada caso o novo registro ja exista ou o registro possua opcoes de pagamento.</exception>
        public void AlteraRefDescontoCondicaoPagamento(PecRefDescontoGrupoDepartamentoModel dados)
        {
            // This checks the new key values, not the old ones: changing Grupo 10 to 12 fails when
            // a row with Grupo 12 already exists for the same empresa, revenda, departamento and
            // marca.
            string checaExiste = @"SELECT * FROM PEC_REF_DESCGRPDPTO
                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda
                            AND DEPARTAMENTO = :Departamento AND MARCA = :Marca AND GRUPO = :Grupo";
            if (!string.IsNullOrEmpty(DbContext.Obter<string>(checaExiste, dados)))
            {
                throw new BeltaroException("Registro já existente!");
            }

            // The second guard uses the old key (the ...Antigo properties), because payment
            // options are tied to the row as it is stored now.
            checaExiste = @"SELECT * FROM PEC_PAGTO_DESCGRPDPTO
                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda
                            AND DEPARTAMENTO = :DepartamentoAntigo AND MARCA = :MarcaAntiga AND GRUPO = :GrupoAntigo";

            if (!string.IsNullOrEmpty(DbContext.Obter<string>(checaExiste, dados)))
            {
                throw new BeltaroException("Não é possivel alterar o registro pois possui opções de pagamento incluída!");
            }

            // SET takes the new values and WHERE matches the old ones, so the model must carry
            // both sets; Empresa and Revenda are never changed.
            string alterDados = @"UPDATE PEC_REF_DESCGRPDPTO
                                SET DEPARTAMENTO = :Departamento,
	                                 MARCA = :Marca,
			                         GRUPO = :Grupo
                                WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
	                                AND MARCA = :MarcaAntiga
	                                AND GRUPO = :GrupoAntigo
	                                AND DEPARTAMENTO = :DepartamentoAntigo";

            DbContext.Execute(alterDados, dados);
        }

        /// <summary>
        /// Metodo que deleta um grupo departamento.
        /// </summary>
        /// <param name="dados">grupo desconto departamento para delete.</param>
        public void DeleteRefGrupoDepartamentoDesconto(PecRefDescontoGrupoDepartamentoModel dados)
        {

            // Payment options for the key are removed before the reference row, so none are left
            // for a combination that no longer exists.
            string deletePagto = @"DELETE FROM PEC_PAGTO_DESCGRPDPTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda
                         AND DEPARTAMENTO = :Departamento AND Marca = :Marca AND Grupo = :Grupo";

            DbContext.Execute(deletePagto, dados);

            string deleteGrupoDepto = @"DELETE FROM PEC_REF_DESCGRPDPTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda
                            AND DEPARTAMENTO = :Departamento AND Marca = :Marca AND Grupo = :Grupo";

            DbContext.Execute(deleteGrupoDepto, dados);
        }
    }
}
