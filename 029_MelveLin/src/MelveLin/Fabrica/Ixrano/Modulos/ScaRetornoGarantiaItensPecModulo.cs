/*
 * Reads and writes rows of the SCA_RETORNO_GARANTIA_ITENS_PEC table through the DbContext
 * inherited from BaseModulo. Each method builds SQL with colon-prefixed named parameters and
 * passes an object whose properties supply their values; select aliases match the model's property
 * names so rows map onto it. Writes turn the affected-row count into a Portuguese status message.
 * Every method takes an optional transaction so callers can group several calls into one unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRetornoGarantiaItensPecModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context; how a null context is handled is
        /// decided by BaseModulo.
        /// </summary>
        public ScaRetornoGarantiaItensPecModulo() : this(null) { }

        public ScaRetornoGarantiaItensPecModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Returns every row of the table with no filter or ordering.
        /// </summary>
        public List<ScaRetornoGarantiaItensPecModel> ObterListaScaRetornoGarantiaItensPec(IDbTransaction transaction = null)
        {
            string query = @"SELECT
                        ID_RETORNO_GARANTIA_ITENS_PEC IdRetornoGarantiaItensPec,
                        ID_RETORNO_GARANTIA IdRetornoGarantia,
						ITEM_IXRANO ItemIxrano,
                        QTD_RECLAMADA_PECA QtdReclamadaPeca,
						QTD_APROVADA_PECA QtdAprovadaPeca,
                        QTD_RECUSADA_PECA QtdRecusadaPeca,
						VLR_RECLAMADA_PECA VlrReclamadaPeca,
                        VLR_APROVADA_PECA VlrAprovadaPeca,
						FATOR_PECA FatorPeca,
                        COD_RETORNO_PECA CodRetornoPeca,
						DES_ITEM_IXRANO DesItemIxrano

                    FROM SCA_RETORNO_GARANTIA_ITENS_PEC";
            // The empty anonymous object is passed because this query has no parameters.
            return DbContext.ObterLista<ScaRetornoGarantiaItensPecModel>(query, new
            {

            }, transaction);
        }

        /// <summary>
        /// Only the IdRetornoGarantiaItensPec property of identificadorRegistro is read, as the
        /// primary key filter.
        /// </summary>
        public ScaRetornoGarantiaItensPecModel ObterRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_PEC IdRetornoGarantiaItensPec,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						ITEM_IXRANO ItemIxrano,
						QTD_RECLAMADA_PECA QtdReclamadaPeca,
						QTD_APROVADA_PECA QtdAprovadaPeca,
						QTD_RECUSADA_PECA QtdRecusadaPeca,
						VLR_RECLAMADA_PECA VlrReclamadaPeca,
						VLR_APROVADA_PECA VlrAprovadaPeca,
						FATOR_PECA FatorPeca,
						COD_RETORNO_PECA CodRetornoPeca,
						DES_ITEM_IXRANO DesItemIxrano
					FROM SCA_RETORNO_GARANTIA_ITENS_PEC 
					WHERE 
						ID_RETORNO_GARANTIA_ITENS_PEC = :IdRetornoGarantiaItensPec";

            return DbContext.Obter<ScaRetornoGarantiaItensPecModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The key column is part of the insert, so the caller must set IdRetornoGarantiaItensPec
        /// on registro; no value is generated here.
        /// </summary>
        public string CriaRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO SCA_RETORNO_GARANTIA_ITENS_PEC (
					ID_RETORNO_GARANTIA_ITENS_PEC,
					ID_RETORNO_GARANTIA,
					ITEM_IXRANO,
					QTD_RECLAMADA_PECA,
					QTD_APROVADA_PECA,
					QTD_RECUSADA_PECA,
					VLR_RECLAMADA_PECA,
					VLR_APROVADA_PECA,
					FATOR_PECA,
					COD_RETORNO_PECA,
					DES_ITEM_IXRANO)
					VALUES (
					:IdRetornoGarantiaItensPec,
					:IdRetornoGarantia,
					:ItemIxrano,
					:QtdReclamadaPeca,
					:QtdAprovadaPeca,
					:QtdRecusadaPeca,
					:VlrReclamadaPeca,
					:VlrAprovadaPeca,
					:FatorPeca,
					:CodRetornoPeca,
					:DesItemIxrano)";

            int executaQuery = DbContext.Execute(query, registro, transaction);

            // A zero count returns a message instead of throwing, and database errors from Execute
            // are not wrapped here, unlike in the update and delete methods.
            if (executaQuery > 0)
                return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";

        }

        /// <summary>
        /// The SET list includes the key column, so a record's id can be changed. The row is chosen
        /// by :OriginalIdRetornoGarantiaItensPec, while the new values come from registro. For
        /// example, an original id of 5 with registro id 7 turns row 5 into row 7.
        /// </summary>
        public string AlteraRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecModel registro, ScaRetornoGarantiaItensPecBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE SCA_RETORNO_GARANTIA_ITENS_PEC SET 
						ID_RETORNO_GARANTIA_ITENS_PEC = :IdRetornoGarantiaItensPec,
						ID_RETORNO_GARANTIA = :IdRetornoGarantia,
						ITEM_IXRANO = :ItemIxrano,
						QTD_RECLAMADA_PECA = :QtdReclamadaPeca,
						QTD_APROVADA_PECA = :QtdAprovadaPeca,
						QTD_RECUSADA_PECA = :QtdRecusadaPeca,
						VLR_RECLAMADA_PECA = :VlrReclamadaPeca,
						VLR_APROVADA_PECA = :VlrAprovadaPeca,
						FATOR_PECA = :FatorPeca,
						COD_RETORNO_PECA = :CodRetornoPeca,
						DES_ITEM_IXRANO = :DesItemIxrano
					WHERE
						ID_RETORNO_GARANTIA_ITENS_PEC = :OriginalIdRetornoGarantiaItensPec";

            try
            {
                // The update model combines both arguments so that one parameter object carries
                // the new values and the original key.
                int executaQuery = DbContext.Execute(query, new ScaRetornoGarantiaItensPecUpdateModel(registro, identificadorRegistro), transaction);

                if (executaQuery > 0)
                    return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }

            catch (Exception ex)
            {
                // Any failure, including a key or foreign key conflict, is rethrown as a
                // BeltaroException with code 412 and the original exception text appended to the
                // message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_PEC'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex, "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Deletes by primary key; the count in the success message is normally 0 or 1 for a single
        /// key.
        /// </summary>
        public string ExcluiRegistroScaRetornoGarantiaItensPec(Int64 IdRetornoGarantiaItensPec, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM SCA_RETORNO_GARANTIA_ITENS_PEC WHERE ID_RETORNO_GARANTIA_ITENS_PEC = :IdRetornoGarantiaItensPec";

            try
            {
                // A model with only the key set is enough, since the statement uses just
                // :IdRetornoGarantiaItensPec.
                int executaQuery = DbContext.Execute(query, new ScaRetornoGarantiaItensPecModel
                {
                    IdRetornoGarantiaItensPec = IdRetornoGarantiaItensPec,
                }, transaction);

                if (executaQuery > 0)
                    return $"{executaQuery} registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // This uses a different BeltaroException constructor from the update's, with one
                // argument fewer, while keeping code 412.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_PEC'." + ex, null, 412, "", null);
            }
        }


        /// <summary>
        /// Finds an item's key by its parent return id plus ItemIxrano. Only
        /// IdRetornoGarantiaItensPec is selected, so the other fields of the returned model stay at
        /// their defaults.
        /// </summary>
        public ScaRetornoGarantiaItensPecBaseModel ObterIdGarantiaItensPecScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensBuscaItemPecRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_PEC IdRetornoGarantiaItensPec
					FROM SCA_RETORNO_GARANTIA_ITENS_PEC 
					WHERE 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia AND ITEM_IXRANO = :ItemIxrano";

            return DbContext.Obter<ScaRetornoGarantiaItensPecModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Looks up the approved part value of one item using the same parent id and ItemIxrano
        /// filter as the key lookup above.
        /// </summary>
        public double RetornaValorAprovadoScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensBuscaItemPecRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT VLR_APROVADA_PECA VlrAprovadaPeca
                          FROM SCA_RETORNO_GARANTIA_ITENS_PEC
                         WHERE ID_RETORNO_GARANTIA = :IdRetornoGarantia
                           AND ITEM_IXRANO = :ItemIxrano";

            // GetValueOrDefault turns a null result into 0.0, so a missing row or a NULL value
            // gives the same result as an approved value of zero.
            return DbContext.ObterScalar<double?>(query, identificadorRegistro, transaction).GetValueOrDefault();
        }
    }
}
