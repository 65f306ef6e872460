/*
 * Lists, inserts, changes, deletes and checks rows of GER_NFE_AUTXML, each identified by company,
 * revenda and client. All access goes through the shared Conexao.GetInstance() connection.
 * GetSelectString provides the column list for both the listing and the existence check.
 * GetFatAutorizacaoDownloadNfeNome turns the listing into a DataTable that also carries each
 * client's name.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatAutorizacaoDownloadNfeModulo
    {
        public List<FatAutorizacaoDownloadNfeModel> GetFatAutorizacaoDownloadNfe()
        {
            // Rows come back sorted by company, then revenda, then client.
            var sqlAutorizacao = GetSelectString() +
                $" order by EMPRESA, REVENDA, CLIENTE";
            return Conexao.GetInstance().ObterLista<FatAutorizacaoDownloadNfeModel>(sqlAutorizacao);
        }
        /// <summary>
        /// The aliases map the columns onto the model's Empresa, Revenda and Cliente properties.
        /// Callers append their own ORDER BY or WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            var select = $@"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        CLIENTE as Cliente
                     from GER_NFE_AUTXML ";
            return select;
        }
        /// <summary>
        /// Runs one GetNomeCliente lookup per authorization row, so 50 rows mean 50 extra name
        /// lookups.
        /// </summary>
        public DataTable GetFatAutorizacaoDownloadNfeNome()
        {
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            var autorizacao = GetFatAutorizacaoDownloadNfe();
            DataTable DT = new DataTable();
            DT.Columns.Add("EMPRESA");
            DT.Columns.Add("REVENDA");
            DT.Columns.Add("CLIENTE");
            DT.Columns.Add("NOME");

            foreach (FatAutorizacaoDownloadNfeModel item in autorizacao)
            {
                // The values are given by position and must follow the order in which the columns
                // were added above.
                DT.Rows.Add(item.Empresa, item.Revenda, item.Cliente, fatClienteModulo.GetNomeCliente(item.Cliente).Nome);
            }
            return DT;
        }
        public void PostFatAutorizacaoDownloadNfe(FatAutorizacaoDownloadNfeModel model)
        {
            var SqlInsert = $@"insert into GER_NFE_AUTXML 
                                   (EMPRESA, REVENDA, CLIENTE)
                                values
                                   (:Empresa, :Revenda, :Cliente)";

            Conexao.GetInstance().Execute(SqlInsert, model);
        }
        /// <summary>
        /// The new client comes from model.Cliente and the old one from the Cliente argument. With
        /// model.Cliente = 20 and Cliente = 10, the row for client 10 becomes client 20, within the
        /// model's company and revenda.
        /// </summary>
        public void PutFatAutorizacaoDownloadNfe(FatAutorizacaoDownloadNfeModel model, int Cliente)
        {
            var sqlUpdate = $@"update GER_NFE_AUTXML set
                                    CLIENTE = :Cliente
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    CLIENTE = {Cliente}";

            Conexao.GetInstance().Execute(sqlUpdate, model);
        }
        public void DeleteFatAutorizacaoDownloadNfe(int Empresa, int Revenda, int Cliente)
        {
            var sqlDelete = $@"delete from GER_NFE_AUTXML 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    CLIENTE = {Cliente}";

            Conexao.GetInstance().ManipulasiData(sqlDelete);
        }
        /// <summary>
        /// Returns true when the query finds a row for the exact company, revenda and client, and
        /// false when Obter gives back null.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Cliente)
        {
            var sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and CLIENTE = {Cliente}";
            var t = Conexao.GetInstance().Obter<FatAutorizacaoDownloadNfeModel>(sql);
            if (t == null)
                return false;
            else
                return true;
        }
    }
}
