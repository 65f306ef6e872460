/*
 * Reads the invoices of one company and branch whose entry/exit date falls in a range and whose
 * payment condition has one of the given financing types, and groups them into paired records. Two
 * queries share the same join chain from invoice header through operation, payment condition,
 * vehicle movement, proposal, negotiation, vehicle and client. One returns document and amount
 * data, the other client registration data. MontaNota runs both with the same filter and
 * transaction, then attaches to each row of the first every row of the second with the same
 * invoice number, series, transaction type and counter.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Every query goes through the inherited DbContext, which supplies the database-type check and
    /// the list mapping.
    /// </summary>
    public class ScaArquivoUrgnfvModulo : BaseModulo
    {
		/// <summary>
		/// Returns document, payment and amount columns, sorted by invoice number, series and
		/// counter. DISTINCT covers the whole select list, not just the invoice number, so one
		/// invoice yields several rows when joined values such as negotiation or vehicle differ.
		/// </summary>
		public List<ScaSegmentoRoaModel> ObterListaSegmentoRoa(ScaArquivoUrgnfvRequest filtro, IDbTransaction transaction = null)
        {

            // Only this fixed function name is interpolated into the SQL, because Oracle calls it
            // SUBSTR and the other supported databases call it SUBSTRING; every filter value stays
            // a bound parameter.
            string param = "";
            if (DbContext.IsOracle())
            {
                param = "SUBSTR";
            }
            else
            {
                param = "SUBSTRING";
            }

            // TipoMovimento: status C gives XF; status F gives NF, DV or CF depending on which
            // list holds the transaction type, checked in that order, so a type in both the sale
            // and return lists gives NF. Any other status, or a type in no list, gives NULL.
            // CHASSI reverses, takes 7 characters, and reverses back, which keeps the last 7
            // characters: ABCDEFGHIJ becomes DEFGHIJ. Null amounts become 0 before the cast to
            // DECIMAL(13,2). Alienacao is AL only for TIPO_PAGTO N; anything else, including NULL,
            // is NA.
            var sql = $@" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 SP.NUMERO_DN CodConc,
								 FMC.SERIE_NOTA_FISCAL SerieNota,								 
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,								 
								 '1' TipoRegistro,
								 CASE 
									WHEN FMC.STATUS = 'C' THEN 'XF'
									WHEN FMC.STATUS = 'F' THEN 
										CASE
											WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoVenda then 'NF'
											WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoDevVenda then 'DV'
											WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoCartaCorrecao then 'CF'
										END
								 END TipoMovimento,
								 FMC.DTA_DOCUMENTO DataDocumento,
								 FCP.SCA_TIPO_FINANCIAMENTO TipoFinanciamento,
								 FCP.DES_CONDICAO CondicaoPagamento,
								 CASE FCP.TIPO_PAGTO
									WHEN 'N' THEN 'AL'
									ELSE 'NA'
								 END Alienacao,
								 VN.GRUPO_CONSORCIO_NEGOC Grupo,
								 VN.COTA_CONSORCIO_NEGOC Cota,
								 '' DtaAssembleia,
								 ' ' Contempl,
								 '' TipoContratoFiname,
								 '' NrContratoFiname,
								 CAST(COALESCE(FMC.TOT_NOTA_FISCAL,0) AS DECIMAL(13,2)) ValorTotal,
								 CAST(COALESCE(VN.VAL_FINANCIADO,0) AS DECIMAL(13,2)) ValorFinanciado,
								 CAST(COALESCE(VN.VAL_OPERACAO_PROPRIA,0) AS DECIMAL(13,2)) ValorRecCliente,
								 CAST(COALESCE(FMV.VAL_IPI,0) AS DECIMAL(13,2)) ValorIpi,
								 CAST(COALESCE(FMV.VAL_ICMS,0) AS DECIMAL(13,2)) ValorIcms,
								 CAST(COALESCE(FMV.VAL_COFINS,0) AS DECIMAL(13,2)) ValorCofins,
								 CAST(COALESCE(FMV.VAL_PIS,0) AS DECIMAL(13,2)) ValorPis,
								 CAST(COALESCE(FMV.VAL_TOTAL,0) AS DECIMAL(13,2)) ValorMercadorias,
								 USU.CPF CpfVendedor,
								 REVERSE({param}(REVERSE(VV.CHASSI),1,7)) CHASSI
						  FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_OPERACAO FO ON (FO.EMPRESA = FMC.EMPRESA
														 AND FO.REVENDA = FMC.REVENDA
														 AND FO.OPERACAO = FMC.FATOPERACAO)
						  INNER JOIN FAT_OPERACAO_CONDICAO FOC ON (FOC.EMPRESA = FO.EMPRESA
															   AND FOC.REVENDA = FO.REVENDA
															   AND FOC.OPERACAO = FO.OPERACAO)
						  INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = FOC.EMPRESA
																    AND FCP.CONDICAO = FOC.CONDICAO)
						  INNER JOIN SCA_PARAMETRO SP ON (FMC.EMPRESA = SP.EMPRESA 
													  AND FMC.REVENDA = SP.REVENDA)
						  INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMV.EMPRESA = FMC.EMPRESA
															   AND FMV.REVENDA = FMC.REVENDA
															   AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															   AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															   AND FMV.CONTADOR = FMC.CONTADOR
															   AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
						  INNER JOIN VEI_PROPOSTA VP ON (VP.EMPRESA = FMV.EMPRESA
							  					     AND VP.REVENDA = FMV.REVENDA
							  					     AND VP.VEICULO = FMV.VEICULO)
						  INNER JOIN VEI_NEGOCIACAO VN ON (VN.EMPRESA = VP.EMPRESA
							 						   AND VN.REVENDA = VP.REVENDA
												   AND VN.PROPOSTA = VP.PROPOSTA)
						  INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA
												AND VV.VEICULO = FMV.VEICULO)
						  INNER JOIN GER_USUARIO USU ON (USU.USUARIO = FMC.USUARIO)	
						  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
						  LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
						  LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
						  INNER JOIN FAT_COD_MUNICIPIO FCM ON (FC.MUNICIPIO_ENTREGA = FCM.MUNICIPIO)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda							
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal 
						    AND FCP.SCA_TIPO_FINANCIAMENTO IN :TipoFinanciamento
						  ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // Each anonymous property name must match a colon placeholder in the SQL above.
            // Passing the transaction lets the read run inside the caller's transaction.
            return DbContext.ObterLista<ScaSegmentoRoaModel>(sql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
				TipoTransacaoCartaCorrecao = filtro.TipoTransacaoCartaCorrecao,
				TipoTransacaoVenda = filtro.TipoTransacaoVenda,
				TipoTransacaoDevVenda = filtro.TipoTransacaoDevVenda,
				TipoFinanciamento = filtro.TipoFinanciamento
            }, transaction);
        }

        /// <summary>
        /// Returns the client's identity, address, contact and registration columns for the same
        /// invoices. The join chain matches the other query except that it has no join to the user
        /// table, so it can return invoices the other query drops.
        /// </summary>
        public List<ScaSegmentoRobModel> ObterListaSegmentoRob(ScaArquivoUrgnfvRequest filtro, IDbTransaction transaction = null)
        {
            string param = "";
            if (DbContext.IsOracle())
            {
                param = "SUBSTR";
            }
            else
            {
                param = "SUBSTRING";
            }

            // PerfilCliente is AF only when the negotiation's FINANCEIRA is above 0; a NULL fails
            // the test and falls to CL. The phone is cast to VARCHAR(10) and cut to its first 8
            // characters. The street type and name are concatenated with no separator.
            // Registration numbers come from the legal-entity row when FISJUR is J and from the
            // individual row otherwise. SUFRAMA data is NULL for anyone not J. Both person tables
            // are LEFT JOINed, so a client without either row is kept.
            var sql = $@" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 FMC.SERIE_NOTA_FISCAL SerieNota,								 
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,								 
								 '1' TipoRegistro,
								 CASE 
									WHEN VN.FINANCEIRA > 0 THEN 
										'AF'
									ELSE
										'CL'
								 END PerfilCliente,
								 FC.CGCCPF CnpjCpf,
								 FC.NOME,
								 FC.FISJUR,
								 CONCAT(FC.TIPOVIA_ENTREGA, FC.LOGRADOURO_ENTREGA) Logradouro,
								 FC.COMPLEMENTO_ENTREGA Complemento,
								 FCM.COD_MUNICIPIO Municipio,
								 FC.UF_ENTREGA Uf,
								 FC.CEP_ENTREGA Cep,
								 {param}(CAST(FC.TELEFONE AS VARCHAR(10)),1,8) Telefone,
								 '' Fax,
								 FC.E_MAIL_TRABALHO Email,
								 CASE 
									WHEN FC.FISJUR = 'J' THEN
										FPJ.INSCRICAO_ESTADUAL 
									ELSE
										FPF.INSCRICAO_ESTADUAL
								 END InscricaoEstadual,
								 CASE 
									WHEN FC.FISJUR = 'J' THEN
										FPJ.INSCRICAO_MUNICIPAL 
									ELSE
										FPF.INSCRICAO_MUNICIPAL
								 END InscricaoMunicipal,
								 CASE 
									WHEN FC.FISJUR = 'J' THEN
										FPJ.INSCRICAO_SUFRAMA 
									ELSE
										NULL
								 END InscricaoSuframa,
								 CASE 
									WHEN FC.FISJUR = 'J' THEN
										FPJ.DTA_VAL_SUFRAMA
									ELSE
										NULL
								 END DtaSuframa								 
						  FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_OPERACAO FO ON (FO.EMPRESA = FMC.EMPRESA
														 AND FO.REVENDA = FMC.REVENDA
														 AND FO.OPERACAO = FMC.FATOPERACAO)
						  INNER JOIN FAT_OPERACAO_CONDICAO FOC ON (FOC.EMPRESA = FO.EMPRESA
															   AND FOC.REVENDA = FO.REVENDA
															   AND FOC.OPERACAO = FO.OPERACAO)
						  INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = FOC.EMPRESA
																    AND FCP.CONDICAO = FOC.CONDICAO)
						  INNER JOIN SCA_PARAMETRO SP ON (FMC.EMPRESA = SP.EMPRESA 
													  AND FMC.REVENDA = SP.REVENDA)
						  INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMV.EMPRESA = FMC.EMPRESA
															   AND FMV.REVENDA = FMC.REVENDA
															   AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															   AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															   AND FMV.CONTADOR = FMC.CONTADOR
															   AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
						  INNER JOIN VEI_PROPOSTA VP ON (VP.EMPRESA = FMV.EMPRESA
							  					     AND VP.REVENDA = FMV.REVENDA
							  					     AND VP.VEICULO = FMV.VEICULO)
						  INNER JOIN VEI_NEGOCIACAO VN ON (VN.EMPRESA = VP.EMPRESA
							 						   AND VN.REVENDA = VP.REVENDA
												   AND VN.PROPOSTA = VP.PROPOSTA)
						  INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA
												AND VV.VEICULO = FMV.VEICULO)
						  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
						  LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
						  LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
						  INNER JOIN FAT_COD_MUNICIPIO FCM ON (FC.MUNICIPIO_ENTREGA = FCM.MUNICIPIO)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal 
						    AND FCP.SCA_TIPO_FINANCIAMENTO IN :TipoFinanciamento
						  ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // Only five parameters are bound, since this SQL has no transaction-type placeholders.
            return DbContext.ObterLista<ScaSegmentoRobModel>(sql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoFinanciamento = filtro.TipoFinanciamento
            }, transaction);
        }
        /// <summary>
        /// Builds one grouped record per row of the document query, in that query's order.
        /// </summary>
        public List<ScaSegmentoRoModel> MontaNota(ScaArquivoUrgnfvRequest filtro, IDbTransaction transaction = null)
        {
            // Both reads use the same filter and transaction, so the two sets describe the same
            // invoices.
            var segmentRoaList = ObterListaSegmentoRoa(filtro, transaction);
            var segmentRobList = ObterListaSegmentoRob(filtro, transaction);

            var response = new List<ScaSegmentoRoModel>();

            foreach (var itemRoa in segmentRoaList)
            {
                var model = new ScaSegmentoRoModel();
                model.SegmentoRoa = itemRoa;
                // FindAll scans the whole client list for every document row. It returns an empty
                // list, not null, when nothing matches. It can return several rows when DISTINCT
                // kept more than one client row per invoice. Client rows with no matching document
                // row never reach the result.
                model.SegmentoRob = segmentRobList.FindAll(x => 
				x.NumeroNota == itemRoa.NumeroNota &&
				x.SerieNota == itemRoa.SerieNota &&
				x.TipoTransacao == itemRoa.TipoTransacao &&
				x.Contador == itemRoa.Contador);
                // Duplicate document rows for one invoice each get their own record with the same
                // client matches.
                response.Add(model);
            }

            return response;
        }
    }
}
