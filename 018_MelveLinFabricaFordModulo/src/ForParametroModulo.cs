/*
 * Reads per-company, per-dealer settings from FOR_PARAMETRO, keyed by EMPRESA and REVENDA. One
 * method loads several columns into a ForParametroModel. The other three each reduce a single flag
 * column to a bool that is true only when the stored value is 'S'. Every method takes an optional
 * transaction and passes it through to DbContext, so these reads can share a caller's transaction.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ford;

namespace MelveLin.Fabrica.Ford.Modulo
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Necessário para o módulo.")]
    public class ForParametroModulo : BaseModulo
    {
        public ForParametroModulo() : this(null) { }

        public ForParametroModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        public ForParametroModel RetornaDadosForParametro(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            // The aliases must match ForParametroModel property names, for example FAT_AJUSTE_BA
            // maps to FatAjusteBA.
            var sqlQuery = @" select PERC_FIDELIDADE as PercFidelidade,
                                FAT_AJUSTE_BA as FatAjusteBA,  
                                FAT_AJUSTE_SP as FatAjusteSP,   
                                OPC_CALC_REPOS as OpcCalcRepos,
                                UTILIZA_SALES_FORCE as UtilizaSalesForce
                           from FOR_PARAMETRO    
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda ";
            // The property names of the anonymous object match the :Empresa and :Revenda bind
            // variables.
            var parametros = new
            {
                Empresa,
                Revenda
            };
            return DbContext.Obter<ForParametroModel>(sqlQuery, parametros, transaction);
        }
        public bool IntegraAutoBusca(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql =
                 @"SELECT
	                                INTEGRA_AUTO_BUSCA
                                FROM
	                                FOR_PARAMETRO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda";

            // A missing row or a null column gives null, which is not equal to 'S', so the result
            // is false. Any other character, such as 'N', also gives false.
            return DbContext.ObterScalar<char?>(sql, parameters: new { Empresa = empresa, Revenda = revenda }, transaction: transaction) == 'S';
        }

        public bool UtilizaNovaAgenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql =
                @"SELECT UTILIZA_NOVA_AGENDA
                                                from FOR_PARAMETRO
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda";

            // The string result is compared with "S". Null or any other text, for example "N" or
            // "s", yields false.
            return DbContext.Obter<string>(sql, new { empresa, revenda }, transaction) == "S";
        }

        public bool UtilizaSalesForceFord(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The inner join with GER_REVENDA restricts the result to revendas whose MARCA is
            // 'FORD'. For any other brand the query finds no row, so a stored 'S' alone is not
            // enough to return true.
            string sql = @" SELECT  FPR.UTILIZA_SALES_FORCE
                                                FROM    FOR_PARAMETRO FPR
                                                INNER   JOIN GER_REVENDA REV
                                                ON      REV.EMPRESA = FPR.EMPRESA
                                                AND     REV.REVENDA = FPR.REVENDA
                                                WHERE   FPR.EMPRESA = :empresa
                                                AND     FPR.REVENDA = :revenda
                                                AND     REV.MARCA = 'FORD'";
            return DbContext.Obter<string>(sql, new { empresa, revenda }, transaction) == "S";
        }
    }
}
