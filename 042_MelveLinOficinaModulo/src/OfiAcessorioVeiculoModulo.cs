/*
 * Reads and maintains the vehicle accessory catalog per company and dealer, and links accessories
 * to service orders. Catalog reads, insert, update, delete and the existence check go through
 * Conexao.GetInstance() and take no transaction argument. The service-order queries and
 * InsereAcessorioOs use the module's DbContext with bound parameters and an optional caller
 * transaction. GetSelectString holds the shared column list, which GetOfiAcessorioVeiculo and
 * VerificaBanco extend with their own where clauses.
 */
namespace MelveLin.Oficina.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using Dapper;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;

    public class OfiAcessorioVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, leaving BaseModulo to decide which context
        /// DbContext gives.
        /// </summary>
        public OfiAcessorioVeiculoModulo() : this(null)
        {
        }

        public OfiAcessorioVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        
        public List<OfiAcessorioVeiculoModel> GetOfiAcessorioVeiculo(int empresa, int revenda)
        {
            string selectString = GetSelectString();
            // The where clause is appended after the base select, so GetSelectString must end at
            // its from clause; the list comes back ordered by accessory code.
            selectString += $" where EMPRESA = {empresa} and REVENDA = {revenda} order by ACESSORIO_VEICULO";
            return Conexao.GetInstance().ObterLista<OfiAcessorioVeiculoModel>(selectString);
        }

        private static string GetSelectString()
        {
            // The aliases match the model's property names so the mapper can fill
            // OfiAcessorioVeiculoModel by name.
            string sqlString = @"select 
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        ACESSORIO_VEICULO as acessorioVeiculo,
                        DES_ACESSORIO as desAcessorio
                    from OFI_ACESSORIO_VEICULO";
            return sqlString;
        }

        public void PostOfiAcessorioVeiculo(OfiAcessorioVeiculoModel model)
        {
            string insertString = @"insert into OFI_ACESSORIO_VEICULO 
                                        ( EMPRESA , REVENDA , ACESSORIO_VEICULO , DES_ACESSORIO )
                                values
                                        (:empresa, :revenda, :acessorioVeiculo, :desAcessorio)";
            Conexao.GetInstance().Execute<OfiAcessorioVeiculoModel>(insertString, model);
        }

        /// <summary>
        /// Values in the set clause come from the model, while the where clause uses the arguments.
        /// A model whose acessorioVeiculo differs from the acessorioVeiculo argument therefore
        /// moves the row to the new code. With empresa 1, revenda 2, argument 5 and model value 7,
        /// row 5 becomes row 7.
        /// </summary>
        public void PutOfiAcessorioVeiculo(OfiAcessorioVeiculoModel model, int empresa, int revenda, int acessorioVeiculo)
        {
            string updateString = $@"update OFI_ACESSORIO_VEICULO set
                                        ACESSORIO_VEICULO = :acessorioVeiculo,
                                        DES_ACESSORIO = :desAcessorio
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    ACESSORIO_VEICULO = {acessorioVeiculo}";
            Conexao.GetInstance().Execute(updateString, model);
        }

        public void DeleteOfiAcessorioVeiculo(int empresa, int revenda, int acessorioVeiculo)
        {
            string deleteString = $@"delete from OFI_ACESSORIO_VEICULO 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    ACESSORIO_VEICULO = {acessorioVeiculo}";
            Conexao.GetInstance().ManipulasiData(deleteString);
        }

        /// <summary>
        /// Checks whether the catalog key exists: returns true when Obter gives back a model for
        /// that company, dealer and accessory code.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int acessorioVeiculo)
        {
            string selectString = GetSelectString();

            selectString += $@" WHERE EMPRESA = {empresa} and
                                                           REVENDA = {revenda} and 
                                                           ACESSORIO_VEICULO = {acessorioVeiculo}";

            return Conexao.GetInstance().Obter<OfiAcessorioVeiculoModel>(selectString) != null;
        }

        public List<AcessoriosVeiculosModel> ObterAcessoriosVeiculos(int empresa, int revenda, int nroOS)
        {
            // The join in the where clause drops any accessory linked to the order that has no
            // catalog row in the same company and dealer, so the result can be shorter than the
            // order's link rows.
            var sql = @"Select AOS.ACESSORIO_VEICULO AcessorioVeiculo, 
                                      ACE.DES_ACESSORIO DesAcessorio, 
                                      AOS.SITUACAO Situacao 
                               from OFI_ACESSORIO_VEICULO_OS AOS, OFI_ACESSORIO_VEICULO ACE 
                               where AOS.EMPRESA = :empresa and 
                                     AOS.REVENDA = :revenda and 
                                     AOS.NRO_OS = :nroOS and 
                                     ACE.EMPRESA = AOS.EMPRESA and 
                                     ACE.REVENDA = AOS.REVENDA and 
                                     ACE.ACESSORIO_VEICULO = AOS.ACESSORIO_VEICULO";

            return this.DbContext.ObterLista<AcessoriosVeiculosModel>(sql, new { empresa, revenda, nroOS });
        }

        public List<AcessoriosVeiculosModel> ObterAcessoriosVeiculosSemOs(int empresa, int revenda)
        {
            // Situacao is a literal here so that both this method and ObterAcessoriosVeiculos fill
            // AcessoriosVeiculosModel with the same columns when no service order is given.
            var sql = @"Select ACESSORIO_VEICULO AcessorioVeiculo, 
                                      DES_ACESSORIO DesAcessorio, 
                                      '' Situacao 
                               from OFI_ACESSORIO_VEICULO 
                               where EMPRESA = :empresa and 
                                     REVENDA = :revenda";

            return this.DbContext.ObterLista<AcessoriosVeiculosModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Inserts one accessory link per call. Passing the caller's transaction lets the insert
        /// commit or roll back together with other work, such as
        /// OfiAcessorioVeiculoOSModulo.ExcluirPorOs.
        /// </summary>
        public void InsereAcessorioOs(int empresa, int revenda, int nroOs, int acessorioVeiculo, string situacao, IDbTransaction transaction = null)
        {
            var sql = @"insert into OFI_ACESSORIO_VEICULO_OS (EMPRESA, REVENDA, ACESSORIO_VEICULO, SITUACAO, NRO_OS)
                                                              values (:empresa, :revenda, :acessorioVeiculo, :situacao, :nrooS)";
            this.DbContext.Execute(sql, new { empresa, revenda, acessorioVeiculo, situacao, nroOs }, transaction);
        }
    }
}
