/*
 * Maintains VEI_BANCOS_CREDERE, which maps a credere identifier to a client code and names, with
 * one mapping per credere. The public write methods check existence and the uniqueness of
 * ID_CREDERE before executing, throwing BeltaroException with an HTTP status code when a check
 * fails. Every read except the lookup by financeira builds on the shared column list from
 * GetSelectString. New IDs are computed in the INSERT itself.
 */
using System.Collections.Generic;
using System.Net;
using Dapper;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiBancoCredereModulo: BaseModulo
    {
        public List<VeiBancoCredereModel> GetBancoCredere(){

            return DbContext.ObterLista<VeiBancoCredereModel>(GetSelectString());
        }

        /// <summary>
        /// Looks up the mapping whose ID_CREDERE equals banco and returns its COD_CLIENTE; for
        /// example banco 7 mapped to client 120 gives 120, and no match gives 0.
        /// </summary>
        public int GetFinaceira(int banco){

            var listaCliente = DbContext.Obter<VeiBancoCredereModel>(GetSelectString() +
            $" where ID_CREDERE = {banco}" );
            if(listaCliente is not null)
                return listaCliente.CodCliente;

            return 0;
        }

        public void PostBancoCredere(VeiPostBancoCredereModel model){

            // An ID_CREDERE that is already mapped aborts the insert with status 412.
            if(VerificaCredere(model.IdCredere))
                throw new BeltaroException("Não é possivel um banco possuir duas financeiras!", statusCode: (int)HttpStatusCode.PreconditionFailed);

            // ID is the current maximum plus one, or 1 when the table is empty; a table whose
            // highest ID is 10 gets 11.
            string sql = @"INSERT INTO VEI_BANCOS_CREDERE
                        (ID,COD_CLIENTE,ID_CREDERE,NOME_CLIENTE,NOME_CREDERE)
                        values
                        (coalesce((Select max(ID)+1 from VEI_BANCOS_CREDERE), 1),:CodCliente,:IdCredere,:NomeCliente,:NomeCredere)";

            DbContext.Execute(sql, model);
        }

        public void PutBancoCredere(VeiBancoCredereModel model){
            
            // A missing ID is reported with status 500, before the uniqueness check.
            if(!VerificaBanco(model.Id))
                throw new BeltaroException("Id não encontrado", statusCode: (int)HttpStatusCode.InternalServerError);

            // Passing the row's own ID keeps its current ID_CREDERE from counting as a duplicate.
            if(VerificaCredere(model.IdCredere, model.Id))
                throw new BeltaroException("Não é possivel um banco possuir duas financeiras!", statusCode: (int)HttpStatusCode.PreconditionFailed);

            string sql = @"UPDATE VEI_BANCOS_CREDERE
                             set
                             COD_CLIENTE = :CodCliente,    
                             ID_CREDERE = :IdCredere,
                             NOME_CLIENTE = :NomeCliente,
                             NOME_CREDERE = :NomeCredere
                             where ID = :Id";

            DbContext.Execute(sql, model);
        }

        public void DeleteBancoCredere(int id){
            
            if(!VerificaBanco(id))
                throw new BeltaroException("Id não encontrado", statusCode: (int)HttpStatusCode.InternalServerError);
                
            string sql = @"delete from VEI_BANCOS_CREDERE 
                              where ID = :id";

            DbContext.Execute(sql, new {id});
        }

        /// <summary>
        /// The row is mapped into VeiProfissaoCredereModel only to test for null; no field of it is
        /// read.
        /// </summary>
        private bool VerificaBanco(int id){

            string sql = GetSelectString() + @" where ID = :id ";
            var profissao = DbContext.Obter<VeiProfissaoCredereModel>(sql, new {id});
            return profissao is not null;
        }

        /// <summary>
        /// With id null, any row holding idCredere counts; otherwise that ID is excluded. The
        /// anonymous object always carries id even when the clause is absent. A non-null scalar
        /// means a row was found.
        /// </summary>
        private bool VerificaCredere(int idCredere, int? id = default){
            
            string sql = @"SELECT ID from VEI_BANCOS_CREDERE WHERE ID_CREDERE = :idCredere ";
            if(id is not null)
                sql += " AND ID != :id ";
            
            return DbContext.ExecuteScalar<int?>(sql, new
            {
                idCredere,
                id
            }) is not null;
        }

        /// <summary>
        /// Column aliases match the model properties; callers append their own WHERE clause.
        /// </summary>
        private string GetSelectString(){
            
            return @"SELECT 
                        ID Id,
                        COD_CLIENTE CodCliente,    
                        ID_CREDERE IdCredere,
                        NOME_CLIENTE NomeCliente,
                        NOME_CREDERE NomeCredere
                        FROM VEI_BANCOS_CREDERE";
        }

        /// <summary>
        /// Reverse lookup: finds the mapping by client code, i.e. the financeira, instead of by
        /// credere.
        /// </summary>
        public VeiBancoCredereModel GetBancoCredereFinanceira(int financeira)
        {
            return DbContext.Obter<VeiBancoCredereModel>(@"SELECT
                                    ID Id,
                                    COD_CLIENTE CodCliente,
                                    ID_CREDERE IdCredere,
                                    NOME_CLIENTE NomeCliente,
                                    NOME_CREDERE NomeCredere
                                    FROM VEI_BANCOS_CREDERE
                                    WHERE COD_CLIENTE = :financeira", new { financeira });
        }
    }
}
