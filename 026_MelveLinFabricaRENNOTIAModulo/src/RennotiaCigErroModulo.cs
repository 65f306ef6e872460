/*
 * Reads the error lines stored for one CIG in RENNOTIA_CIG_ERRO.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Error lines returned by the factory for a CIG (Certificado de Início de Garantia) of a vehicle.
    /// </summary>
    public class RennotiaCigErroModulo : BaseModulo
    {
        public RennotiaCigErroModulo() : this(null) { }

        public RennotiaCigErroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The three arguments together form the key of one CIG: company, vehicle and CIG number.
        /// Rows come back ordered by SEQUENCIAL, so the errors keep their numbered order. A CIG
        /// with no stored errors yields no rows.
        /// </summary>
        public List<RennotiaCigErroModel> ObterListaCigErro(int empresa, string veiculo, int numeroCig)
        {
            string sql = @"SELECT
	                            EMPRESA Empresa,
	                            VEICULO Veiculo,
	                            NUMERO_CIG NumeroCig,
	                            SEQUENCIAL Sequencial,
	                            DES_ERRO DesErro
                            FROM
	                            RENNOTIA_CIG_ERRO
                            WHERE EMPRESA = :Empresa
                              AND VEICULO = :Veiculo
                              AND NUMERO_CIG = :NumeroCig
                            ORDER BY
	                            SEQUENCIAL";
            return DbContext.ObterLista<RennotiaCigErroModel>(sql, new { Empresa = empresa, Veiculo = veiculo, NumeroCig = numeroCig });
        }
    }
}
