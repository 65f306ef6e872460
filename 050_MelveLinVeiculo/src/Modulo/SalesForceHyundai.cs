/*
 * Loads one company and dealer's SalesForce integration settings from the database into a
 * SalesForceHyundaiParametro. The two-argument constructor stores empresa and revenda, builds a
 * query joining VEI_PARAMETRO with HYU_PARAMETRO, passes it by reference with the parameter type
 * to CNPUtils.AlterarAliasSQL, then runs it through DbContext.Obter.
 */
using System;
using System.Security.Cryptography;
using MelveLin.DTO.Models;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using MelveLin.Geral.Models;
using MelveLin.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils.CNPComponentes;
using System.Net.Security;

namespace MelveLin.Veiculo.Modulo
{
    public class SalesForceHyundai : SalesForce
    {
        protected String Empresa;
        protected String Revenda;
        /// <summary>
        /// Holds the loaded settings, and stays an empty default instance when the parameterless
        /// constructor is used.
        /// </summary>
        protected SalesForceHyundaiParametro parametros = new SalesForceHyundaiParametro();

        public SalesForceHyundai() : base()
        {
            
        }

        /// <summary>
        /// Obtem os dados de parametros da empresa para integração do SalesForce
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        public SalesForceHyundai(String empresa, String revenda) : base()
        {
            parametros = new SalesForceHyundaiParametro();
            this.Empresa = empresa;
            this.Revenda = revenda;

            // The inner join returns a row only when both tables hold the same EMPRESA and REVENDA
            // pair; the CL_ aliases name the selected columns.
            var a = @" SELECT  
                              p.EMPRESA,
                              p.REVENDA,
                              p.API_NEGOCIACAO_SECRET_ID AS CL_SECRET_ID , 
                              p.API_NEGOCIACAO_CLIENT_ID AS CL_CLIENT_ID ,
                              p.API_NEGOCIACAO_PATHLOG   AS CL_PATHLOG,
                              p.API_NEGOCIACAO_URL       AS CL_URL,
                              p.API_NEGOCIACAO_ATIVA     AS CL_API_ATIVA,
                              p.API_NEGOCIACAO_LOG       AS CL_LOG_ATIVO,
                              HP.NUMERO_DN               AS CL_NUMERO_DN
                            FROM  VEI_PARAMETRO p
                            JOIN  HYU_PARAMETRO HP ON (HP.EMPRESA = p.EMPRESA AND HP.REVENDA = p.REVENDA) 
                            WHERE p.EMPRESA = :empresa AND p.REVENDA = :revenda";

            CNPUtils.AlterarAliasSQL(typeof(SalesForceHyundaiParametro), ref a);

            // The anonymous object's empresa and revenda properties bind :empresa and :revenda
            // from the fields set above.
            parametros = DbContext.Obter<SalesForceHyundaiParametro>(a, new { empresa = Empresa, revenda = Revenda });
        }
    }
}
