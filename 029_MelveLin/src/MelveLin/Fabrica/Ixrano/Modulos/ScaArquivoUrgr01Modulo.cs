/*
 * Reads rows pairing a cost centre with an account for one dealer number of a company and branch.
 * The cost centre and the account can each be narrowed to one value.
 */
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoUrgr01Modulo : BaseModulo
    {
        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRfa de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRfaModel> ObterListaSegmentoRfa(ScaArquivoUrgr01Request filtro, IDbTransaction transaction = null)
        {
            // Cost centres and accounts are joined only by company and branch, so every cost
            // centre pairs with every account: 2 cost centres and 3 accounts give 6 rows.
            string sql = @"select 
							sp.NUMERO_DN NumeroDn,	
							ccc.CENTRO_CUSTO CentroCusto,
							ccc.DES_CENTRO_CUSTO DesCentroCusto,
							cco.CONTA Conta,
							cco.DES_CONTA DesConta,
							cco.NATUREZA Natureza,
							cco.NIVEL Nivel
						from
							SCA_PARAMETRO sp
						inner join CTB_CENTRO_CUSTO ccc on
							(ccc.EMPRESA = sp.EMPRESA
							and ccc.REVENDA = sp.REVENDA)
						inner join CTB_CONTA cco on 
							(cco.EMPRESA = ccc.EMPRESA
							and cco.REVENDA = ccc.REVENDA)
						where
							sp.EMPRESA = :Empresa
							and sp.REVENDA = :Revenda
							and sp.NUMERO_DN = :NumeroDn";
            // A null or empty CentroCusto or Conta adds no condition, so that column stays
            // unfiltered; each condition that is added is appended after the NumeroDn condition
            // and joins the WHERE clause with AND.
            if (!String.IsNullOrEmpty(filtro.CentroCusto))
            {
                sql += @"   and ccc.CENTRO_CUSTO = :CentroCusto";
            }
            if (!String.IsNullOrEmpty(filtro.Conta))
            {
                sql += @"   and cco.CONTA = :Conta";
            }

            // filtro itself is the parameter object for the named placeholders.
            List<ScaSegmentoRfaModel> retorno = DbContext.ObterLista<ScaSegmentoRfaModel>(sql, filtro, transaction);
            return retorno;
        }
    }
}
