/*
 * Gathers workshop and sales indicators for one Empresa and Revenda over a date range with a
 * single SQL query, and maps its rows to ScaSegmentoReaModel. ObterListaSegmentoRna first picks a
 * database-specific expression for a mechanic's daily shift hours and splices it into the SQL
 * text. It then runs the query through DbContext with the filter values as named parameters and
 * the optional transaction. Each indicator is a correlated subquery on the selected GER_REVENDA
 * row, so no match for Empresa and Revenda gives an empty list.
 */
#nullable disable
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Module with a single query method; it keeps no fields of its own and reads the ConexaoDat
    /// and DbContext members to choose the SQL dialect and to run the query.
    /// </summary>
    public class ScaArquivoUrgexcModulo : BaseModulo
    {
        /// <summary>
        /// DtaInicial and DtaFinal bound every date filter through BETWEEN, so both ends are
        /// inclusive. The four TransacaoVenda lists feed IN placeholders, and a transaction passed
        /// in makes the query run inside it.
        /// </summary>
        public List<ScaSegmentoReaModel> ObterListaSegmentoRna(ScaArquivoUrgexcRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // The fragment gives a mechanic's hours per day as the sum of two shifts. On Oracle,
            // subtracting two dates gives days, so each shift is multiplied by 24. Elsewhere,
            // DATEPART splits the summed interval into hours and minutes, and minutes / 100.00 /
            // 0.6 equals minutes / 60. For example, 8 h 30 min gives 8 + 30 / 100 / 0.6 = 8.5. The
            // last parenthesis in both fragments closes the SUM( that the query opens before
            // {duracaoMao}, so editing either fragment must keep that balance.
            string duracaoMao = ConexaoDat.BancoDados == "ORACLE"
            ? " (((OHM.FINAL_TURNO1 - OHM.INICIO_TURNO1) * 24) + ((OHM.FINAL_TURNO2 - OHM.INICIO_TURNO2) * 24))) "
            : " CAST(DATEPART(HOUR, (OHM.FINAL_TURNO1 - OHM.INICIO_TURNO1) + (OHM.FINAL_TURNO2 - OHM.INICIO_TURNO2)) + DATEPART(MINUTE, (OHM.FINAL_TURNO1 - OHM.INICIO_TURNO1) + (OHM.FINAL_TURNO2 - OHM.INICIO_TURNO2)) / 100.00 / 0.6 AS DECIMAL(10, 2))) ";

            // CTE_CALENDARIO counts the days in the range whose TIPO_DA_DATA is 'N'.
            // QtdDiponivelMecanico multiplies that count by each mechanic's shift hours, so 20
            // days and two mechanics at 8.5 h give 20 × 8.5 × 2 = 340. The four sales counts take
            // only notes with STATUS 'F' inside the range. The OS counts, hours and service values
            // take only orders closed in the range whose contact also has such a note. When
            // delivery and billing municipality are both null, the COALESCE yields null, so
            // neither = nor <> holds and that OS counts in neither QtdOSRegiao nor QtdOSFora.
            string sql = $@" WITH CTE_CALENDARIO (EMPRESA, REVENDA, DIAS) AS (
							  SELECT EMPRESA, REVENDA, COUNT(*) AS DIAS
							  FROM GER_CALENDARIO 
							  WHERE EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND DTA_CALENDARIO BETWEEN :DtaInicial and :DtaFinal
								AND TIPO_DA_DATA = 'N' 
							  GROUP BY EMPRESA, REVENDA
						   )
							SELECT :DtaInicial DataInicial,
								   :DtaFinal DataFinal,
								   SP.NUMERO_DN Concessionaria,
								   (SELECT COUNT(*)
											  FROM FAT_MOVIMENTO_CAPA FMC
											  WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
												AND FMC.EMPRESA = GR.EMPRESA
												AND FMC.REVENDA = GR.REVENDA
												AND FMC.STATUS = 'F'
												AND FMC.TIPO_TRANSACAO in :TransacaoVendaVN) QtdVendaNovo,
								   (SELECT COUNT(*)
											  FROM FAT_MOVIMENTO_CAPA FMC
											  WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
											    AND FMC.EMPRESA = GR.EMPRESA
											    AND FMC.REVENDA = GR.REVENDA
											    AND FMC.STATUS = 'F'
											    AND FMC.TIPO_TRANSACAO in :TransacaoVendaVU) QtdVendaUsado,
								   (SELECT COUNT(*)
													  FROM FAT_MOVIMENTO_CAPA FMC
													  WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
														AND FMC.EMPRESA = GR.EMPRESA
														AND FMC.REVENDA = GR.REVENDA
														AND FMC.STATUS = 'F'
														AND FMC.TIPO_TRANSACAO in :TransacaoVendaOnibus) QtdVendaOnibus,
								   (SELECT COUNT(*)
												 FROM FAT_MOVIMENTO_CAPA FMC
												 WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
												   AND FMC.EMPRESA = GR.EMPRESA
												   AND FMC.REVENDA = GR.REVENDA
												   AND FMC.STATUS = 'F'
												   AND FMC.TIPO_TRANSACAO in :TransacaoVendaMotor) QtdVendaMotor,				  
								   COALESCE(:QuantidadeBox,0) QtdBox,
								   (SELECT COUNT(DISTINCT OOS.NRO_OS)
									FROM OFI_ORDEM_SERVICO OOS
									INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA
																  AND CC.REVENDA = OOS.REVENDA
																  AND CC.CONTATO = OOS.CONTATO)		
									INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
									INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMC.EMPRESA = OOS.EMPRESA
																		  AND FMC.REVENDA =OOS.REVENDA
																		  AND FMC.CONTATO = OOS.CONTATO
									WHERE OOS.EMPRESA = GR.EMPRESA
									  AND OOS.REVENDA = GR.REVENDA
									  AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
									  AND FMC.STATUS = 'F'
									  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
									  AND COALESCE(FC.MUNICIPIO_ENTREGA,FC.MUNICIPIO_COBRANCA) = GR.CIDADE) QtdOSRegiao,
								   (SELECT COUNT(DISTINCT OOS.NRO_OS)
									FROM OFI_ORDEM_SERVICO OOS
									INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA
																  AND CC.REVENDA = OOS.REVENDA
																  AND CC.CONTATO = OOS.CONTATO)		
									INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
									INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMC.EMPRESA = OOS.EMPRESA
																		  AND FMC.REVENDA =OOS.REVENDA
																		  AND FMC.CONTATO = OOS.CONTATO
									WHERE OOS.EMPRESA = GR.EMPRESA
									  AND OOS.REVENDA = GR.REVENDA
									  AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
									  AND FMC.STATUS = 'F'
									  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
									  AND COALESCE(FC.MUNICIPIO_ENTREGA,FC.MUNICIPIO_COBRANCA) <> GR.CIDADE) QtdOSFora,
								   CAST(COALESCE((SELECT SUM((VAL_NOTA_TOTAL - VAL_DESCONTO))
									FROM FAT_MOVIMENTO_SERVICO FMS
									INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = FMS.EMPRESA
																  AND OS.SERVICO = FMS.SERVICO)
									INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMS.EMPRESA = FMC.EMPRESA
																		  AND FMS.REVENDA = FMC.REVENDA
																		  AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
																		  AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
																		  AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
																		  AND FMS.CONTADOR = FMC.CONTADOR
									WHERE FMS.EMPRESA = GR.EMPRESA
									  AND FMS.REVENDA = GR.REVENDA					  
									  AND FMC.STATUS = 'F'
									  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
									  AND OS.TIPO_REQUISICAO = 1),0) AS DECIMAL(14,2)) ValorMOPropria,
								   CAST(COALESCE((SELECT SUM((VAL_NOTA_TOTAL - VAL_DESCONTO))
									FROM FAT_MOVIMENTO_SERVICO FMS
									INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = FMS.EMPRESA
																  AND OS.SERVICO = FMS.SERVICO)
									INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMS.EMPRESA = FMC.EMPRESA
																		  AND FMS.REVENDA = FMC.REVENDA
																		  AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
																		  AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
																		  AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
																		  AND FMS.CONTADOR = FMC.CONTADOR
									WHERE FMS.EMPRESA = GR.EMPRESA
									  AND FMS.REVENDA = GR.REVENDA					  
									  AND FMC.STATUS = 'F'
									  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
									  AND OS.TIPO_REQUISICAO = 2),0) AS DECIMAL(14,2)) ValorMOTerceiro,
								   CAST(COALESCE((SELECT SUM(OSO.QUANTIDADE)
									FROM OFI_ORDEM_SERVICO OOS
									INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA
																	  AND OSO.REVENDA = OOS.REVENDA
																	  AND OSO.NRO_OS = OOS.NRO_OS)	
									WHERE OOS.EMPRESA = GR.EMPRESA
									  AND OOS.REVENDA = GR.REVENDA
									  AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
									  AND EXISTS (SELECT 1
												  FROM FAT_MOVIMENTO_CAPA FMC
												  WHERE OOS.EMPRESA = FMC.EMPRESA
													AND OOS.REVENDA = FMC.REVENDA
													AND OOS.CONTATO = FMC.CONTATO
													AND FMC.STATUS = 'F'
													AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal) ),0) AS DECIMAL(14,2)) QtdTrabalhadaPadrao,		
										CAST(COALESCE((SELECT SUM(CC.DIAS * {duracaoMao}
								 	 FROM OFI_HORARIO_MECANICO OHM
							 		 INNER JOIN OFI_MECANICO OM ON OM.EMPRESA = OHM.EMPRESA
															   AND OM.REVENDA = OHM.REVENDA
															   AND OM.HORARIO_OFICINA = OHM.HORARIO_OFICINA
									 INNER JOIN CTE_CALENDARIO CC ON CC.EMPRESA = OHM.EMPRESA
																 AND CC.REVENDA = OHM.REVENDA
									 WHERE OHM.EMPRESA = GR.EMPRESA
									   AND OHM.REVENDA = GR.REVENDA
									   AND OM.STATUS <> 2),0) AS DECIMAL(14,2)) QtdDiponivelMecanico, 
										CAST(COALESCE((SELECT SUM(CDT.HORA_REAL)
									 FROM OFI_ORDEM_SERVICO OOS
									 INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA
																	   AND OSO.REVENDA = OOS.REVENDA
																	   AND OSO.NRO_OS = OOS.NRO_OS)		
									 INNER JOIN OFI_CDT CDT ON (CDT.EMPRESA = OSO.EMPRESA
																AND CDT.REVENDA = OSO.REVENDA
																AND CDT.NRO_OS = OSO.NRO_OS
																AND CDT.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO)
									  WHERE OOS.EMPRESA = GR.EMPRESA
										AND OOS.REVENDA = GR.REVENDA
										AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
										AND EXISTS (SELECT 1
													FROM FAT_MOVIMENTO_CAPA FMC
													WHERE OOS.EMPRESA = FMC.EMPRESA
													  AND OOS.REVENDA = FMC.REVENDA
													  AND OOS.CONTATO = FMC.CONTATO
													  AND FMC.STATUS = 'F'
													  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal)),0) AS DECIMAL(14,2)) QtdTrabalhadaMecanico,
								   CAST(COALESCE((SELECT SUM(OSO.VAL_SERVICO - OSO.VAL_DESCONTO)
									FROM OFI_ORDEM_SERVICO OOS
									INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA
																	  AND OSO.REVENDA = OOS.REVENDA
																	  AND OSO.NRO_OS = OOS.NRO_OS)		
									WHERE OOS.EMPRESA = GR.EMPRESA
									  AND OOS.REVENDA = GR.REVENDA
									  AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
									  AND EXISTS (SELECT 1
												  FROM FAT_MOVIMENTO_CAPA FMC
												  WHERE OOS.EMPRESA = FMC.EMPRESA
													AND OOS.REVENDA = FMC.REVENDA
													AND OOS.CONTATO = FMC.CONTATO
													AND FMC.STATUS = 'F'
													AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal)),0) AS DECIMAL(14,2)) ValorMO,
								   (SELECT COUNT(MECANICO)
									FROM OFI_MECANICO OM
									WHERE OM.EMPRESA = GR.EMPRESA
									  AND OM.REVENDA = GR.REVENDA
									  AND OM.STATUS <> 2) QtdMecanico
							FROM GER_REVENDA GR
							LEFT JOIN SCA_PARAMETRO SP ON GR.EMPRESA = SP.EMPRESA
													   AND GR.REVENDA = SP.REVENDA
							WHERE GR.EMPRESA = :Empresa
							  AND GR.REVENDA = :Revenda ";

            // The anonymous object's property names must match the :Empresa, :Revenda,
            // :DtaInicial, :DtaFinal, :TransacaoVenda* and :QuantidadeBox placeholders. DtaInicial
            // and DtaFinal are also selected back as DataInicial and DataFinal, and a null
            // QuantidadeBox comes back as QtdBox 0 through COALESCE. Concessionaria is null when
            // SCA_PARAMETRO has no row for the store.
            return DbContext.ObterLista<ScaSegmentoReaModel>(sql, new
            {
                filtro.Empresa,
                filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TransacaoVendaVN = filtro.TransacaoVendaVN,
                TransacaoVendaVU = filtro.TransacaoVendaVU,
                TransacaoVendaOnibus = filtro.TransacaoVendaOnibus,
                TransacaoVendaMotor = filtro.TransacaoVendaMotor,
                filtro.QuantidadeBox
            },
            transaction);
        }
    }
}
