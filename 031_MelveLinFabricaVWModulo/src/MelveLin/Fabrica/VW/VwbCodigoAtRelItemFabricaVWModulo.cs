/*
 * Validates a VW part basic number and an assistance code, then lists, inserts or deletes links
 * between them in the VWB_CODIGO_AT_REL_ITEM table. Each method rejects bad input with a
 * BeltaroException carrying HTTP 412, runs one SQL statement through the inherited DbContext and
 * passes along the caller's optional transaction. Listing returns model rows, while insert and
 * delete return a Portuguese status message.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.VW
{
    public class VwbCodigoAtRelItemFabricaVWModulo : BaseModulo
    {
        #region [ Construtores ]

        public VwbCodigoAtRelItemFabricaVWModulo() { }

        /// <summary>
        /// The context goes to BaseModulo, which supplies the DbContext used by every method here.
        /// </summary>
        public VwbCodigoAtRelItemFabricaVWModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion

        #region[Métodos Públicos]

        /// <summary>
        /// Metodo para Obter informações do Básico Peças
        /// </summary>
        public List<GetVWbCodigoATRelItemResponseModel> GetCodigoATVW(GetVWbCodigoATRelItemRequestModel filtro, IDbTransaction transaction = null)
        {
            // The length checks run on the untrimmed value, so padding counts toward the 8. A null
            // BasicoPeca throws NullReferenceException here, not BeltaroException. An empty value
            // is reported separately from a wrong length.
            if (filtro.BasicoPeca.Length == 0)
                throw new BeltaroException("Nenhum básico peça foi informado!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (filtro.BasicoPeca.Length != 8)
                throw new BeltaroException("Básico(Deve possuir 8 dígitos!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            // The comma join keeps only links whose assistance code also exists in
            // VWB_MONTADORA_ASSIST_TECNICA, giving one row per matching code with its description.
            string sql = @"SELECT A.ASSIST_TECNICA NumeroBasico
	                        ,B.DES_ASSIST_TECNICA Descricao
                        FROM VWB_CODIGO_AT_REL_ITEM A
	                        ,VWB_MONTADORA_ASSIST_TECNICA B
                        WHERE A.ASSIST_TECNICA = B.ASSIST_TECNICA
	                        AND A.NUMERO_BASICO = :BasicoPeca";

            // The value is trimmed only here, after the length check, so "1234567 " passes as 8
            // characters but queries "1234567".
            return DbContext.ObterLista<GetVWbCodigoATRelItemResponseModel>(sql, new { BasicoPeca = filtro.BasicoPeca.Trim() }, transaction);
        }

        /// <summary>
        /// Metodo para inserção da assistencia técnica por item.
        /// </summary>
        public string IncluirCodigoATVW(int AssistTecnica, string BasicoPeca, IDbTransaction transaction = null)
        {
            
            // Only zero is rejected, so negative codes reach the insert.
            if (AssistTecnica == 0)
                throw new BeltaroException("Nenhuma assistência técnica foi informado!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            // As in the query method, a null BasicoPeca throws NullReferenceException, and length
            // is measured before trimming.
            if (BasicoPeca.Length == 0)
                throw new BeltaroException("Nenhum básico peça foi informado!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            if (BasicoPeca.Length != 8)
                throw new BeltaroException("Básico(Deve possuir 8 dígitos)!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);


            // With no column list, the values bind by table column order: assistance code first,
            // then basic number.
            string sql = @"INSERT INTO VWB_CODIGO_AT_REL_ITEM
                                    VALUES (:AssistTecnica,:BasicoPeca)";
            
            // ExecuteCommand's result is treated as an affected-row count, and zero gives a
            // message instead of an exception.
            if (DbContext.ExecuteCommand(sql, new { AssistTecnica, BasicoPeca = BasicoPeca.Trim() }, transaction) > 0)
                return "Registro inserido com sucesso.";
            else
                return "Nenhum registro foi inserido.";
        }

        /// <summary>
        /// Metodo para exclusão da assistencia técnica por item.
        /// </summary>
        public string ExcluirCodigoATVW(int AssistTecnica, string BasicoPeca, IDbTransaction transaction = null)
        {

            if (AssistTecnica == 0)
                throw new BeltaroException("Nenhuma assistência técnica foi informado!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            if (BasicoPeca.Length == 0)
                throw new BeltaroException("Nenhum código interno foi informado!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            if (BasicoPeca.Length != 8)
                throw new BeltaroException("Básico(Deve possuir 8 dígitos)!", null, (int)System.Net.HttpStatusCode.PreconditionFailed);


            // Both columns must match, so only that one pair is removed, not every link for the
            // basic number.
            string sql = @"DELETE FROM VWB_CODIGO_AT_REL_ITEM
                                    WHERE ASSIST_TECNICA = :AssistTecnica AND NUMERO_BASICO= :BasicoPeca";

            // A pair that does not exist gives "Nenhum registro foi excluído." rather than an
            // error.
            if (DbContext.ExecuteCommand(sql, new { AssistTecnica, BasicoPeca = BasicoPeca.Trim() }, transaction) > 0)
                return "Registro excluído com sucesso.";
            else
                return "Nenhum registro foi excluído.";
        }

        #endregion
    }
}
