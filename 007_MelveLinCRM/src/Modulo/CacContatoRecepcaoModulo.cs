/*
 * Loads the latest reception record for an empresa, revenda and contato pair, limited to
 * receptions on or after a cutoff some days back. The SELECT aliases each column to a model
 * property name, the cutoff is written into the SQL as a date literal for the detected database,
 * and the query runs through the module's DbContext, inside the caller's transaction when one is
 * given.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
	public class CacContatoRecepcaoModulo : BaseModulo
	{

		public CacContatoRecepcaoModel ObterRegistroCacContatoRecepcaoPorData(int empresa, int revenda, long contato, int? diasRecepcao, IDbTransaction transaction = null)
		{
			// Any backend other than Oracle is formatted as SQL Server.
			var tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
			// A null diasRecepcao counts as zero, so the cutoff is the current moment; 30 gives
			// now minus 30 days.
			var data = DateTime.Now.AddDays(-(diasRecepcao ?? 0));

			const string SELECT_STRING = @" SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DTA_RECEPCAO DtaRecepcao,
						DTA_MELHOR_RETORNO DtaMelhorRetorno,
						FORMA_CONTATO_RECEPCAO FormaContatoRecepcao,
						MA_JORNAL MaJornal,
						MA_RADIO MaRadio,
						MA_REVISTA MaRevista,
						MA_INTERNET MaInternet,
						MA_EVENTO MaEvento,
						MA_TV MaTv,
						MA_INDICACAO MaIndicacao,
						MA_PASSAGEM MaPassagem,
						MA_JA_ERA_CLIENTE MaJaEraCliente,
						MA_OUTROS MaOutros,
						MA_OUTROS_DESC MaOutrosDesc,
						INFORMACOES_EXTRAS InformacoesExtras,
						MA_OFICINA MaOficina
					FROM CAC_CONTATO_RECEPCAO ";

			// The subquery takes the newest DTA_RECEPCAO at or after the cutoff for the same key;
			// with no such reception the comparison matches nothing.
			var sql = SELECT_STRING + @" CCR
                      where CCR.EMPRESA = :empresa
                        and CCR.REVENDA = :revenda
                        and CCR.CONTATO = :contato
                        and CCR.DTA_RECEPCAO = (select max(CCR2.DTA_RECEPCAO)    
                                                  from CAC_CONTATO_RECEPCAO CCR2   
                                                 where CCR.EMPRESA = CCR2.EMPRESA  
                                                   and CCR.REVENDA = CCR2.REVENDA  
                                                   and CCR.CONTATO = CCR2.CONTATO  
                                                   and CCR2.DTA_RECEPCAO >= " + data.DataPSql(tipoBanco) + " )";

			// Only the three key values are bound as parameters, because the cutoff is already
			// part of the SQL text.
			return base.DbContext.Obter<CacContatoRecepcaoModel>(sql, new
			{
				empresa,
				revenda,
				contato,
			}, transaction);

		}

	}
}
