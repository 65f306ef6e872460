/*
 * Manages which regions each salesperson covers in FAT_REGIAO_VENDEDOR and answers lookups built
 * on that link. The list, insert, delete and check methods go through the shared Conexao instance,
 * and all but the insert place their values into the SQL text. The picker and existence queries
 * use the DbContext inherited from BaseModulo. SelRegistroRegiao feeds a SelRegistro picker whose
 * region list narrows to the regions of the salespeople named in the filter.
 * ObterVendedorUsarioRegiao combines the region link with the fleet-type link in
 * FAT_REG_VEN_TIPO_FROTA to find a user for a given region and fleet type.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRegiaoVendedorModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null; which DbContext is then used is decided by
        /// BaseModulo.
        /// </summary>
        public FatRegiaoVendedorModulo() : this(null) { }

        public FatRegiaoVendedorModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Lists one salesperson's regions with their descriptions from FAT_REGIAO, sorted by
        /// description rather than by region number.
        /// </summary>
        public List<FatRegiaoVendedorMnt> GetVendedorRegiao(int Empresa, int Revenda, int Vendedor)
        {
            var sql = $@"Select 
                                    FRV.EMPRESA as Empresa,
                                    FRV.REVENDA as Revenda,
                                    FRV.VENDEDOR as Vendedor,
                                    FRV.REGIAO as Regiao,
                                    FR.DES_REGIAO as DesRegiao
                                from FAT_REGIAO_VENDEDOR FRV, FAT_REGIAO FR 
                                where 
                                    FRV.EMPRESA = {Empresa} and 
                                    FRV.REVENDA = {Revenda} and 
                                    FRV.VENDEDOR = {Vendedor} and 
                                    FR.REGIAO = FRV.REGIAO 
                        order by FR.DES_REGIAO";

            var regiao = Conexao.GetInstance().ObterLista<FatRegiaoVendedorMnt>(sql);
            return regiao;
        }

        /// <summary>
        /// The text has no trailing space, so the filter that VerificaBanco appends must begin with
        /// one.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        VENDEDOR as Vendedor,
                        REGIAO as Regiao
                    from FAT_REGIAO_VENDEDOR";
        }

        /// <summary>
        /// Binds the named parameters to the model properties with the same names.
        /// </summary>
        public void PostVendedorRegiao(FatRegiaoVendedorModel model)
        {
            string SQL = @"insert into FAT_REGIAO_VENDEDOR 
                                    (EMPRESA, REVENDA, VENDEDOR, REGIAO)
                                values
                                    (:Empresa, :Revenda, :Vendedor, :Regiao)";

            Conexao.GetInstance().Execute(SQL, model);
        }

        /// <summary>
        /// Removes one salesperson-region link; the four values together form its full key.
        /// </summary>
        public void DeleteVendedorRegiao(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            string SQL = $@"delete from FAT_REGIAO_VENDEDOR 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    VENDEDOR = {Vendedor} and
                                    REGIAO = {Regiao}";

            Conexao.GetInstance().ManipulasiData(SQL);
        }

        /// <summary>
        /// Returns true when Obter returns a model for this four-value key.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            var sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and VENDEDOR = {Vendedor} and REGIAO = {Regiao}";

            var Banco = Conexao.GetInstance().Obter<FatRegiaoVendedorModel>(sql);

            return (Banco != null);
        }

        /// <summary>
        /// Builds and runs a region picker. Without a salesperson filter, it lists every region in
        /// FAT_REGIAO ordered by region number.
        /// </summary>
        public SelRegistro SelRegistroRegiao(SelRegistroFatRegiaoVendedorModel pFiltro, bool multiplaEscolha)
        {
            var whereRegiao = "";
            List<int> regioes = null;
            // Subquery that returns the regions linked to the given salesperson numbers;
            // :listaVendedor receives a list of integers.
            var sqlRegioes = @" SELECT FRV.REGIAO
                         FROM FAT_REGIAO_VENDEDOR FRV
                         INNER JOIN FAT_VENDEDOR FVE ON (FRV.EMPRESA  = FVE.EMPRESA
							                         AND FRV.REVENDA  = FVE.REVENDA
							                         AND FRV.VENDEDOR = FVE.VENDEDOR)
                         WHERE FVE.VENDEDOR IN :listaVendedor ";

            if (!pFiltro.Vendedor.IsNullOrEmpty())
            {
                // Parses the comma-separated numbers, so "3,7" becomes [3, 7]; a non-numeric item
                // makes int.Parse throw. The scalar is the REGIAO of the first row returned, and
                // only a positive value turns the filter on.
                if (DbContext.ExecuteScalar<int>(sqlRegioes, new { listaVendedor = pFiltro.Vendedor.Split(',').Select(item => int.Parse(item)).ToList() }) > 0)
                {
                    // Nests the same subquery text inside the picker's WHERE clause, so the picker
                    // query needs the same :listaVendedor value later.
                    whereRegiao = " WHERE REGIAO IN (" + sqlRegioes + ")";
                    // regioes receives the salesperson numbers, which are what the nested subquery
                    // filters on. It stays null when no filter applies.
                    regioes = pFiltro.Vendedor.Split(',').Select(item => int.Parse(item)).ToList();
                }
            }

            // Parameters supplies :listaVendedor for the nested subquery. When whereRegiao is
            // empty, the query has no placeholder to bind.
            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Região",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Parameters = new { listaVendedor = regioes },
                fCommandText = $@" SELECT REGIAO, DES_REGIAO
                                          FROM FAT_REGIAO
                                          {whereRegiao}
                                          ORDER BY REGIAO ",
                Colunas = new string[] { "Região", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Returns true when the query yields a REGIAO for this salesperson; HasValue is false when
        /// no value comes back.
        /// </summary>
        public bool ExisteRegiaoVendedor(int empresa, int revenda, int vendedor)
        {
            string sql = @"SELECT REGIAO 
                            FROM FAT_REGIAO_VENDEDOR 
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND VENDEDOR = :vendedor ";

            return DbContext.ObterScalar<int?>(sql, new
            {
                empresa,
                revenda,
                vendedor
            }).HasValue;

        }
        /// <summary>
        /// Takes a comma-separated list of user ids, which are matched against FAT_VENDEDOR.USUARIO
        /// rather than the salesperson number. Null or empty input returns false without running a
        /// query.
        /// </summary>
        public bool ExisteVendedorComRegiao(string vendedores)
        {
            if (string.IsNullOrEmpty(vendedores))
            {
                return false;
            }
            // Passes the list through SQLHigenizaInParametroInt before placing it inside IN (...).
            // The count covers every region link of every matching salesperson, so any positive
            // count means at least one of them has a region.
            string sql = $@"   SELECT
	                                    COUNT(FRV.REGIAO)
                                    FROM
	                                    FAT_VENDEDOR FVE,
	                                    FAT_REGIAO_VENDEDOR FRV
                                    WHERE
	                                    FVE.USUARIO IN ({vendedores.SQLHigenizaInParametroInt("vendedores", ",", ",")})
	                                    AND FRV.EMPRESA = FVE.EMPRESA
	                                    AND FRV.REVENDA = FVE.REVENDA
	                                    AND FRV.VENDEDOR = FVE.VENDEDOR";

            return DbContext.ObterScalar<int>(sql) > 0;


        }
        /// <summary>
        /// Finds the user behind a salesperson who covers the region and also has the fleet type
        /// registered for that same region. A single GerUsuarioBuscaVendedorModel is returned, read
        /// from rows ordered by salesperson number.
        /// </summary>
        public GerUsuarioBuscaVendedorModel ObterVendedorUsarioRegiao(int? tipoFrota, int? regiao)
        {
            var sql = @"SELECT
                                    GU.USUARIO,
                                    GU.NOME NOME_VENDEDOR
                                FROM
                                    FAT_VENDEDOR FV
                                INNER JOIN FAT_REGIAO_VENDEDOR FRV ON (
                                        FV.EMPRESA = FRV.EMPRESA
                                        AND FV.REVENDA = FRV.REVENDA
                                        AND FV.VENDEDOR = FRV.VENDEDOR
                                    )
                                INNER JOIN GER_USUARIO GU ON (FV.USUARIO = GU.USUARIO)
                                INNER JOIN FAT_REG_VEN_TIPO_FROTA FRVTF ON (
                                       FV.EMPRESA = FRVTF.EMPRESA
                                       AND FV.REVENDA = FRVTF.REVENDA
                                       AND FV.VENDEDOR = FRVTF.VENDEDOR
                                       AND FRVTF.REGIAO = FRV.REGIAO
                                       AND FRVTF.TIPO_FROTA = :TipoFrota
                                    )
                                WHERE
                                    FRV.REGIAO = :Regiao
                                ORDER BY FRV.VENDEDOR";


            return DbContext.Obter<GerUsuarioBuscaVendedorModel>(sql, new { tipoFrota , regiao });
        }
    }

}
