/*
 * Reads and writes rows of the RENNOTIA_CIG table and builds a report that joins those rows to
 * sales invoices, vehicles, delivery records and client data. Single-row reads, updates and
 * deletes all locate a row by EMPRESA, VEICULO and NUMERO_CIG. The exception is the send update,
 * which matches on REVENDA instead of VEICULO. Insert first validates the required fields, then
 * takes the next number from the RENNOTIA parameter counter, then writes the row. Every statement
 * uses colon-prefixed named parameters bound by property name from a model or anonymous object.
 * The optional transaction is passed straight through to the shared DbContext.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaCigModulo : BaseModulo
    {
        public RennotiaCigModulo()
		{
		}

        /// <summary>
        /// Hands the context to BaseModulo. Every instance method here runs its SQL through
        /// DbContext, so that context must be usable before any of them are called.
        /// </summary>
        public RennotiaCigModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// whereClause is appended directly after FROM RENNOTIA_CIG, so it has to begin with its own
        /// whitespace and WHERE keyword.
        /// </summary>
        private static string SqlCIG(string whereClause)
		{
			// Each column is aliased to the model property name so the mapper can fill
			// RennotiaCigModel from the result set without extra configuration.
			string sql =
				@"SELECT
					EMPRESA Empresa,
					REVENDA Revenda,
					VEICULO Veiculo,
					NUMERO_CIG NumeroCig,
					NOME_DECISOR NomeDecisor,
					DDD_TELEFONE DddTelefone,
					TELEFONE Telefone,
					NUM_PRODUTO_RENNOTIA NumProdutoRennotia,
					SITUACAO Situacao,
					GRUPO_MANUTENCAO GrupoManutencao,
					COD_AREA_ATUACAO CodAreaAtuacao,
					COD_UTILIZACAO CodUtilizacao,
					COD_RECURSO_1 CodRecurso1,
					COD_RECURSO_2 CodRecurso2,
					COD_RECURSO_3 CodRecurso3,
					DTA_TRANSMISSAO DtaTransmissao,
					NUM_TRANSMISSAO NumTransmissao,
					TRANSMITIR Transmitir,
                    ID_IMPLEMENTO IdImplemento,
                    ID_SEG_MERCADO IdSegMercado,
                    ID_SEVERIDADE IdSeveridade,
                    ID_TIPO_USO IdTipoUso,
                    ID_APLICACAO_CIG IdAplicacaoCig,
                    ID_CIG_RENNOTIA IdCigRennotia
				FROM
					RENNOTIA_CIG";
			// A null or empty clause returns the unfiltered select over the whole table.
			if (!string.IsNullOrEmpty(whereClause))
			{
				sql += whereClause;
			}
			return sql;
		}

		/// <summary>
		/// Only Empresa, Veiculo and NumeroCig are read from parametros; REVENDA is not part of the
		/// lookup key.
		/// </summary>
		public RennotiaCigModel ObterCIG(RennotiaCigBaseModel parametros, IDbTransaction transaction = null)
		{
			string sql = SqlCIG(
				@"	WHERE 
						EMPRESA = :Empresa
						AND VEICULO = :Veiculo
						AND NUMERO_CIG = :NumeroCig");
			
			return DbContext.Obter<RennotiaCigModel>(sql, parametros, transaction);
		}

		/// <summary>
		/// The key columns are not in the SET list, so this update cannot move a record to another
		/// key, and ID_CIG_RENNOTIA is also left unchanged. The required-field check runs before any SQL
		/// is executed.
		/// </summary>
		public void AlterarCIG(RennotiaCigModel registro, IDbTransaction transaction = null)
		{
			// NumeroCig is one of the required fields, so the record passed in must already carry
			// its number, such as one returned by ObterCIG or InserirCIG.
			VerificaCamposObrigatorios(registro);

			string sql =
				@"UPDATE
					RENNOTIA_CIG
				SET
					REVENDA = :Revenda,						
					NOME_DECISOR = :NomeDecisor,
					DDD_TELEFONE = :DddTelefone,
					TELEFONE = :Telefone,
					NUM_PRODUTO_RENNOTIA = :NumProdutoRennotia,
					SITUACAO = :Situacao,
					GRUPO_MANUTENCAO = :GrupoManutencao,
					COD_AREA_ATUACAO = :CodAreaAtuacao,
					COD_UTILIZACAO = :CodUtilizacao,
					COD_RECURSO_1 = :CodRecurso1,
					COD_RECURSO_2 = :CodRecurso2,
					COD_RECURSO_3 = :CodRecurso3,
					DTA_TRANSMISSAO = :DtaTransmissao,
					NUM_TRANSMISSAO = :NumTransmissao,
					TRANSMITIR = :Transmitir,
                    ID_IMPLEMENTO = :IdImplemento,
                    ID_SEG_MERCADO = :IdSegMercado,
                    ID_SEVERIDADE = :IdSeveridade,
                    ID_TIPO_USO = :IdTipoUso,
                    ID_APLICACAO_CIG = :IdAplicacaoCig
				WHERE
					EMPRESA = :Empresa
					AND VEICULO = :Veiculo
					AND NUMERO_CIG = :NumeroCig";
			// The same registro object supplies both the SET values and the WHERE key, bound by
			// property name.
			DbContext.Execute(sql, registro, transaction);
			
		}

		public void AtualizaCigTransmitido(int empresa, string veiculo, int numeroCig, DateTime dtaTransmissao, int? numTransmissao, IDbTransaction transaction = null) 
		{
			// The value 1 serves twice here: as the increment added to the transmission count and
			// as the SITUACAO value written.
			var nTransmissao = 1;
			string sql =
				@"UPDATE
					RENNOTIA_CIG
				SET
					SITUACAO = :Situacao,
					DTA_TRANSMISSAO = :DtaTransmissao,
					NUM_TRANSMISSAO = :NumTransmissao
				WHERE
					EMPRESA = :Empresa
					AND VEICULO = :Veiculo
					AND NUMERO_CIG = :NumeroCig";

			// NumTransmissao is a lifted int? addition, so 4 becomes 5, while a null count stays
			// null and NUM_TRANSMISSAO is written as null.
			DbContext.Execute(sql, new
			{
				Empresa = empresa,
				Veiculo = veiculo,
				NumeroCig = numeroCig,
				NumTransmissao = numTransmissao + nTransmissao,
				DtaTransmissao = dtaTransmissao,
				Situacao = nTransmissao,
			}, transaction);

		}

		public RennotiaCigBaseResultModel InserirCIG(RennotiaCigModel registro, IDbTransaction transaction = null)
		{
			// The -1 placeholder only lets the NumeroCig check in VerificaCamposObrigatorios pass.
			// The real number is assigned after validation, so a record that fails validation
			// never advances the counter.
			registro.NumeroCig = -1;
			VerificaCamposObrigatorios(registro);

			// Transmitir defaults to 'S' only when the caller left it null; an explicit 'N' is
			// kept.
			if (registro.Transmitir == null)
			{
				registro.Transmitir = 'S';
			}

			string sql =
				@"INSERT
					INTO
					RENNOTIA_CIG (
					EMPRESA,
					VEICULO,
					NUMERO_CIG,
					NOME_DECISOR,
					DDD_TELEFONE,
					TELEFONE,
					NUM_PRODUTO_RENNOTIA,
					SITUACAO,
					GRUPO_MANUTENCAO,
					COD_AREA_ATUACAO,
					COD_UTILIZACAO,
					COD_RECURSO_1,
					COD_RECURSO_2,
					COD_RECURSO_3,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					TRANSMITIR,
                    ID_IMPLEMENTO,
                    ID_SEG_MERCADO,
                    ID_SEVERIDADE,
                    ID_TIPO_USO,
                    ID_APLICACAO_CIG,
                    REVENDA)
				VALUES(
				    :Empresa,
				    :Veiculo,
				    :NumeroCig,
				    :NomeDecisor,
				    :DddTelefone,
				    :Telefone,
				    :NumProdutoRennotia,
				    :Situacao,
				    :GrupoManutencao,
				    :CodAreaAtuacao,
				    :CodUtilizacao,
				    :CodRecurso1,
				    :CodRecurso2,
				    :CodRecurso3,
				    :DtaTransmissao,
				    :NumTransmissao,
				    :Transmitir,
                    :IdImplemento,
                    :IdSegMercado,
                    :IdSeveridade,
                    :IdTipoUso,
                    :IdAplicacaoCig,
				    :Revenda)";
			// Revenda.Value throws InvalidOperationException when Revenda is null. The number is
			// fetched through a separate parameter module outside the caller's transaction. If no
			// NUMERO_CIG parameter exists, -1 is what gets inserted.
			registro.NumeroCig = ObtemProximoNumeroCIG(registro.Empresa, registro.Revenda.Value);
			DbContext.Execute(sql, registro, transaction);
			// Only the key columns are echoed back, so callers that need the full row must read it
			// again with ObterCIG.
			return new RennotiaCigBaseResultModel()
			{
				RegistroBase = new RennotiaCigBaseModel() { Empresa = registro.Empresa, Veiculo = registro.Veiculo, NumeroCig = registro.NumeroCig },
				Mensagem = string.Format("{0} inserido(a) com sucesso!", "CIG")
			};

		}

		/// <summary>
		/// Deletes by the same three-column key used by ObterCIG, without any field validation; a
		/// key that matches nothing simply affects no rows.
		/// </summary>
		public void ExcluirCIG(RennotiaCigBaseModel registro, IDbTransaction transaction = null)
		{
			string sql =
				@"DELETE
					FROM
					RENNOTIA_CIG
				WHERE
					EMPRESA = :Empresa
					AND VEICULO = :Veiculo
					AND NUMERO_CIG = :NumeroCig";
			DbContext.Execute(sql, registro, transaction);
		}
		
		/// <summary>
		/// Returns the NUMERO_CIG parameter value as read, then asks the parameter module to
		/// advance its counter. Passing atualizaContador false reads the value without advancing.
		/// When the parameter is absent, -1 is returned and the counter is not touched.
		/// </summary>
		public static int ObtemProximoNumeroCIG(int empresa, int revenda, bool atualizaContador = true)
		{
            RENNOTIAParametroModulo rennotiaParametroModulo = new RENNOTIAParametroModulo();
			// Each call creates its own RENNOTIAParametroModulo and does not take the caller's
			// transaction.
			int? numeroCig = rennotiaParametroModulo.BuscaAtributoParametroRENNOTIA<int?>(empresa, revenda, "NUMERO_CIG");
			if (numeroCig.HasValue)
			{
				if (atualizaContador)
				{
					rennotiaParametroModulo.AtualizarContadorNumeroCIG(empresa, revenda);
                }
            }
			else
			{
				numeroCig = -1;
			}
			return numeroCig.Value;
		}
		
		/// <summary>
		/// Collects every missing field before throwing, so one exception reports them all. For
		/// example, a record lacking NomeDecisor and CodRecurso1 produces a message with those two
		/// labels, each on its own line.
		/// </summary>
		public static void VerificaCamposObrigatorios(RennotiaCigModel registro)
		{
			string mensagem = string.Empty;
			if (!registro.NumeroCig.HasValue)
			{
				mensagem += "Número do CIG " + Environment.NewLine;
			}

			if (registro.CodUtilizacao == null)
			{
				mensagem += "Utilização Principal " + Environment.NewLine;
			}

			if (!registro.CodAreaAtuacao.HasValue)
			{
				mensagem += "Área de Atuação " + Environment.NewLine;
			}

			if (string.IsNullOrEmpty(registro.NomeDecisor))
			{
				mensagem += "Nome do Decisor " + Environment.NewLine;
			}

			// A DDD or phone number of 0 is treated the same as a missing one.
			if (registro.DddTelefone == null || registro.DddTelefone == 0)
			{
				mensagem += "DDD do Telefone " + Environment.NewLine;
			}

			if (registro.Telefone == null || registro.Telefone == 0)
			{
				mensagem += "Número do Telefone " + Environment.NewLine;
			}

			if (string.IsNullOrEmpty(registro.GrupoManutencao))
			{
				mensagem += "Grupo Manutenção " + Environment.NewLine;
			}

			if (string.IsNullOrEmpty(registro.CodRecurso1))
			{
				mensagem += "Recurso Financeiro 1 " + Environment.NewLine;
			}

			if (!string.IsNullOrEmpty(mensagem))
			{
				// The exception is thrown only when at least one label was appended. A record that
				// passes returns normally with no side effects.
				throw new BeltaroParametrosRequestInvalidos("Informações Obrigatórias: " + Environment.NewLine + mensagem);
			}

		}
		
		/// <summary>
		/// Validates the filter, turns each filled field into an AND condition, and refuses to run
		/// when no filter produced a condition. The query always restricts to pFiltro.Empresa, and
		/// the bound object is pFiltro itself, so every placeholder must match one of its
		/// properties.
		/// </summary>
		public List<ObterDadosRelCigRennotiaResponseModel> ObterDadosRelCigRennotia(ObterDadosRelCigRennotiaRequestModel pFiltro, IDbTransaction transaction = null)
		{
			string sql = "";
			string sqlWhere = "";
            // One WHEN list is reused for the three financial-resource CASE expressions; a code
            // not in the list yields an empty description.
            var _decodeRecurso = @$" WHEN '7'  THEN 'Consório'
                            WHEN '9' THEN 'Creai'
                            WHEN '3' THEN 'Credito Concessionário'
                            WHEN '1' THEN 'Credito Direto Consumidor (CDC)'
                            WHEN '6' THEN 'Finame'
                            WHEN '5' THEN 'Leasing'
                            WHEN '99' THEN 'Outros'
                            WHEN '2' THEN 'Recursos Próprios do Cliente'";
			// InSituacao is always rebuilt from the four status flags, so any list the caller set
			// beforehand is discarded.
			pFiltro.InSituacao = new List<int>();
			// The sale-date period must be given as both bounds or neither. Either half alone is
			// rejected with code 412.
			if (!pFiltro.DtaVendaInicial.HasValue && pFiltro.DtaVendaFinal.HasValue)
			{
				throw new BeltaroException("Período de Datas inválido.", null, 412);
			}

			if (pFiltro.DtaVendaInicial.HasValue && !pFiltro.DtaVendaFinal.HasValue)
			{
				throw new BeltaroException("Período de Datas inválido.", null, 412);
			}

			if (pFiltro.DtaVendaInicial.HasValue && pFiltro.DtaVendaFinal.HasValue && pFiltro.DtaVendaInicial.Value > pFiltro.DtaVendaFinal.Value)
			{
				throw new BeltaroException("Data final inferior a data inicial informada.", null, 412);
			}

			// Number and invoice ranges are only checked for order when both bounds are present; a
			// single bound is accepted and applied on its own.
			if (pFiltro.NroCigInicial.HasValue && pFiltro.NroCigFinal.HasValue && pFiltro.NroCigInicial.Value > pFiltro.NroCigFinal.Value)
			{
				throw new BeltaroException("Intervalo de Número de CIG incorreto.", null, 412);
			}

			if (pFiltro.NFVendaInicial.HasValue && pFiltro.NFVendaFinal.HasValue && pFiltro.NFVendaInicial.Value > pFiltro.NFVendaFinal.Value)
			{
				throw new BeltaroException("Intervalo de Número de Nota Fiscal de Venda incorreto.", null, 412);
			}

			// Each checked flag adds its status code. For example, NaoTransmitido and
			// RetornoComErro together give IN (0, 3); no flags means no status condition at all.
			if (pFiltro.NaoTransmitido)
			{
				pFiltro.InSituacao.Add(0);
			}

			if (pFiltro.Transmitido)
			{
				pFiltro.InSituacao.Add(1);
			}

			if (pFiltro.RetornoOk)
			{
				pFiltro.InSituacao.Add(2);
			}

			if (pFiltro.RetornoComErro)
			{
				pFiltro.InSituacao.Add(3);
			}
			if (!string.IsNullOrWhiteSpace(pFiltro.Revendas))
			{
				// A value such as "10,12" becomes [10, 12]. int.Parse throws FormatException for
				// an empty or non-numeric entry, as in "10,,12".
				pFiltro.InRevendas = pFiltro.Revendas.Split(',').Select(x => int.Parse(x)).ToList();
				sqlWhere += " AND MC.REVENDA IN :InRevendas";
			}
			if (pFiltro.InSituacao != null && pFiltro.InSituacao.Count > 0)
			{
				sqlWhere += " AND MC.SITUACAO IN :InSituacao";
			}

			// These are lifted comparisons on nullable values, so a null, zero or negative bound
			// adds no condition.
			if (pFiltro.NroCigInicial > 0)
			{
				sqlWhere += " AND MC.NUMERO_CIG >= :NroCigInicial";
			}
			
			if (pFiltro.NroCigFinal > 0)
			{
				sqlWhere += " AND MC.NUMERO_CIG <= :NroCigFinal";
			}
			
			if (pFiltro.NFVendaInicial > 0)
			{
				sqlWhere += " AND FMC.NUMERO_NOTA_FISCAL >= :NFVendaInicial";
			}
			
			if (pFiltro.NFVendaFinal > 0)
			{
				sqlWhere += " AND FMC.NUMERO_NOTA_FISCAL <= :NFVendaFinal";
			}
			
			if (pFiltro.DtaTx.HasValue)
			{
				sqlWhere += " AND MC.DTA_TRANSMISSAO = :DtaTx";
			}
			
			if (!string.IsNullOrWhiteSpace(pFiltro.Chassi))
			{
				sqlWhere += " AND VV.CHASSI = :Chassi";
			}
			
			if (pFiltro.DtaVendaInicial.HasValue)
			{
				// The sale-date filter applies to FMC.DTA_DOCUMENTO, while the DtaVenda column
				// returned is formatted from FMC.DTA_ENTRADA_SAIDA.
				sqlWhere += " AND FMC.DTA_DOCUMENTO >= :DtaVendaInicial";
			}
			
			if (pFiltro.DtaVendaFinal.HasValue)
			{
				sqlWhere += " AND FMC.DTA_DOCUMENTO <= :DtaVendaFinal";
			}
			
			if (pFiltro.DtaEntregaIni.HasValue)
			{
				sqlWhere += " AND OFI.DTA_ENTREGA >= :DtaEntregaIni";
			}

			if (pFiltro.DtaEntregaFim.HasValue)
			{
				sqlWhere += " AND OFI.DTA_ENTREGA <= :DtaEntregaFim";
			}

			if (pFiltro.Cliente > 0)
			{
				sqlWhere += " AND FMC.CLIENTE = :Cliente";
			}

			// Reaching this point with an empty sqlWhere means no optional filter was filled. The
			// query is refused rather than returning every CIG for the empresa.
			if (string.IsNullOrEmpty(sqlWhere))
			{
				throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412);
			}

			// Date formatting and string concatenation are chosen per database: FORMAT and + for
			// SQL Server, TO_CHAR and || otherwise. The rest of the text is shared. The OFI left
			// join is on chassi alone, so each matching OFI_FICHA_SEGUIMENTO row yields its own
			// result row.
			sql = $@"SELECT
                    MC.NUMERO_CIG NumeroCig,
                    MC.COD_UTILIZACAO CodUtilizacao,
                    FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                    VV.VEICULO Veiculo, 
                    VV.MODELO Modelo, 
                    MU.DES_UTILIZACAO DesUtilizacao,         
                    VV.CHASSI Chassi, 
                    FMC.CLIENTE Cliente, 
                    CLI.NOME NomeCliente, 
                    {(DbContext.IsSqlServer() ? "FORMAT(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy') DtaVenda," : "TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy') DtaVenda,")}
                    CLI.FISJUR Fisjur, 
                    MAA.AREA Area,
                    MAA.DES_AREA DesArea, 
                    {(DbContext.IsSqlServer() ? "FORMAT(OFI.DTA_ENTREGA, 'dd/MM/yyyy') DtaEntrega," : "TO_CHAR(OFI.DTA_ENTREGA, 'dd/MM/yyyy') DtaEntrega,")}
                    MC.GRUPO_MANUTENCAO GrupoManutencao,
                    CASE MC.GRUPO_MANUTENCAO                                                       
                      WHEN '1' THEN 'Severo'                                                 
                      WHEN '2' THEN 'Misto'                                                    
                      WHEN '3' THEN 'Rodoviário'
                      ELSE ' ' END DesGrupoManutencao, 
                    MC.COD_RECURSO_1 CodRecurso1,
                     CASE MC.COD_RECURSO_1                                                          
                      {_decodeRecurso}                                                                    
                      ELSE '' END DesRecurso1,
                    MC.COD_RECURSO_2 CodRecurso2,
                     CASE MC.COD_RECURSO_2                                                           
                      {_decodeRecurso}                                                                    
                      ELSE '' END DesRecurso2,
                    MC.COD_RECURSO_3 CodRecurso3,
                     CASE MC.COD_RECURSO_3 
                      {_decodeRecurso}                                                                    
                      ELSE '' END DesRecurso3, 
                     CASE CLI.FISJUR 
                      WHEN 'F' THEN cast(FPF.CPF as varchar(14)) 
                      ELSE FPJ.CGC END CpfCnpj, 
                     MC.SITUACAO Situacao,
                     CASE cast(MC.SITUACAO as varchar(14)) 
                      WHEN '0' THEN 'Não Transmitido'                                          
                      WHEN '1' THEN 'Transmitido'                                             
                      WHEN '2' THEN 'Retorno OK'
                      WHEN '3' THEN 'Retorno com Erro'
                      ELSE ' ' END DesSituacao,                                                  
                     CASE                                                                            
                      WHEN ENDERECO_MALA = 2 
                      THEN {(DbContext.IsSqlServer() ? "TIPOVIA_COBRANCA + ' ' + LOGRADOURO_COBRANCA" : "TIPOVIA_COBRANCA || ' ' || LOGRADOURO_COBRANCA")}
                      ELSE {(DbContext.IsSqlServer() ? "TIPOVIA_ENTREGA  + ' ' + LOGRADOURO_ENTREGA" : "TIPOVIA_ENTREGA  || ' ' || LOGRADOURO_ENTREGA")}
                      END Endereco,                                                              
                     CASE                                                                           
                      WHEN ENDERECO_MALA = 2 THEN CEP_COBRANCA                                     
                      ELSE CEP_ENTREGA END Cep,
                     MC.NUM_PRODUTO_RENNOTIA NumProdutoRennotia,
                     MC.NOME_DECISOR NomeDecisor,
                     MC.DDD_TELEFONE DddTelefone,
                     MC.TELEFONE Telefone
              FROM FAT_MOVIMENTO_VEICULO FMV                                                    
                 INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMV.EMPRESA = FMC.EMPRESA
                     AND FMV.REVENDA            = FMC.REVENDA
                    AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                    AND FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                    AND FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                    AND FMV.CONTADOR           = FMC.CONTADOR
                  INNER JOIN VEI_VEICULO VV
                     ON VV.EMPRESA             = FMV.EMPRESA
                     AND VV.VEICULO             = FMV.VEICULO
                    AND FMV.EMPRESA            = VV.EMPRESA
                    AND FMV.REVENDA            = VV.REVENDA_ORIGEM
                    AND FMV.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
                    AND FMV.SERIE_NOTA_FISCAL  = VV.SERIE_NOTA_FISCAL_NFSAIDA
                    AND FMV.TIPO_TRANSACAO     = VV.TIPO_TRANSACAO_NFSAIDA
                    AND FMV.CONTADOR           = VV.CONTADOR_NFSAIDA
                  LEFT JOIN (select OFI_2.DTA_ENTREGA,
                                   OFI_2.CHASSI
                               FROM OFI_FICHA_SEGUIMENTO OFI_2) OFI ON OFI.CHASSI = VV.CHASSI
                  INNER JOIN RENNOTIA_CIG MC ON
					VV.EMPRESA = MC.EMPRESA";

			// The revenda filter is also placed in the RENNOTIA_CIG join condition. InRevendas was
			// already filled above under the same condition, so the bound list exists whenever
			// this text is present.
			if (!string.IsNullOrWhiteSpace(pFiltro.Revendas))
			{
				// This condition sits inside the RENNOTIA_CIG join's ON clause, before VV.VEICULO
				// = MC.VEICULO, so the text appended next must continue with AND.
				sql += " AND MC.REVENDA IN :InRevendas";
			}

			sql += @" AND VV.VEICULO = MC.VEICULO
                LEFT JOIN RENNOTIA_UTILIZACAO MU ON MU.UTILIZACAO = MC.COD_UTILIZACAO
                LEFT JOIN RENNOTIA_AREA_ATUACAO MAA ON MAA.AREA = MC.COD_AREA_ATUACAO
                INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = FMC.EMPRESA 
                    AND CC.REVENDA = FMC.REVENDA AND CC.CONTATO = FMC.CONTATO
                LEFT JOIN FAT_CLIENTE CLI ON CC.CLIENTE = CLI.CLIENTE
                LEFT JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = CLI.CLIENTE
                LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = CLI.CLIENTE
                WHERE FMC.EMPRESA = :Empresa
                    " + sqlWhere + @"
                ORDER BY MC.NUMERO_CIG";

			// Rows come back ordered by CIG number with the dates already formatted as dd/MM/yyyy
			// text.
			return DbContext.ObterLista<ObterDadosRelCigRennotiaResponseModel>(sql, pFiltro, transaction);
		}

        /// <summary>
        /// This matches on REVENDA rather than VEICULO, so it updates every RENNOTIA_CIG row for that
        /// empresa, revenda and number. Setting TRANSMITIR to 'N' and SITUACAO to 1 records the
        /// send. The transmission date is taken from the local clock.
        /// </summary>
        public void AtualizarEnvioRennotia(int empresa, int revenda, long numeroCig, string IdCigRennotia, int NumeroDaTransmissao, IDbTransaction transaction = null)
        {
			var _sql = @" UPDATE RENNOTIA_CIG
                            SET ID_CIG_RENNOTIA = :IdCigRennotia
                                ,TRANSMITIR = 'N'
                                ,DTA_TRANSMISSAO = :Data
                                ,NUM_TRANSMISSAO = :NumeroDaTransmissao
                                ,SITUACAO = 1   -- Transmitido
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND NUMERO_CIG = :NumeroCig ";

			// The anonymous object's property names must match the placeholders exactly, because
			// binding is done by name.
			DbContext.Execute(_sql, new { 
				Empresa = empresa,
				Revenda = revenda,
				NumeroCig = numeroCig,
				IdCigRennotia = IdCigRennotia,
				Data = DateTime.Now,
				NumeroDaTransmissao = NumeroDaTransmissao
				,
			}, transaction);

		}
    }
}
