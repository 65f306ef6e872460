/*
 * Returns, for one company and branch, rows pairing the dealer number from SCA_PARAMETRO with the
 * chassis and product type of vehicle records whose chassis, read from position 11 on, equals the
 * given value.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaClawCampanhasModulo : BaseModulo
	{
		public ScaClawCampanhasModulo() : this(null)
        {
        }

        public ScaClawCampanhasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

		public List<ScaClawCampanhasAtuRequest> ObterRestanteClawRequest(int Empresa, int Revenda, string Chassi) 
		{
			// The join condition never refers to sp, so each matching vehicle row pairs with every
			// parameter row; with no match, the LEFT JOIN still returns the parameter rows, with
			// null chassis and product type.
			const string sql = @"SELECT sp.NUMERO_DN CustNo,
							   ofs.CHASSI  ChassiNo,
							   ofs.SCA_TIPO_PRODUTO ProdType 
					FROM SCA_PARAMETRO sp
					 	 LEFT JOIN OFI_FICHA_SEGUIMENTO ofs  
							  ON (SUBSTRING(ofs.CHASSI,11,17) = :Chassi)

					WHERE sp.EMPRESA = :Empresa
					  AND sp.REVENDA = :Revenda ";

            return this.DbContext.ObterLista<ScaClawCampanhasAtuRequest>(sql, new { Empresa = Empresa, Revenda = Revenda, Chassi = Chassi });
		}
	}
}
