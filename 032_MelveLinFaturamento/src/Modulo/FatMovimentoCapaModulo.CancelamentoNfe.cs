/*
 * Holds the database reads and writes of an invoice-processing class, mostly on the header table
 * FAT_MOVIMENTO_CAPA and its joins. Some methods build SQL text by appending optional filters: a
 * labour-by-service-type report, a header-totals update whose SET list depends on which totals are
 * non-zero, and a list of sales and return notes for a StarClass export. The others run fixed
 * parameterised statements: lookups of a cross-reference, an operation condition and a cancelled
 * access key, a cancellation update, and a rename of the DANFE file. The header model returned by
 * BuscaCapaNotaFiscalPorChave is the input that CancelarRegistroNfeAutorizada and
 * BuscaDadosNotaFiscal take. Every call goes through the shared DbContext, and the write methods
 * pass an optional transaction straight through to it.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Faturamento;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.VW;
using Microsoft.Extensions.Configuration;
using MelveLin.DTO.Models.Fabrica;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Fabrica.Renault;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Returns one row per service line of every service order that shares its contact with a
        /// header in status 'F' inside the emission period. Optional filters on mechanic, service
        /// type and service category are appended to the SQL text. Only the company/resale filter
        /// is bound as parameters.
        /// </summary>
        public List<RennotiaRelMdoResultServicoModel> ObtemDadosMdoTipoServicos(RennotiaRelMdoParametrosModel parametros)
        {
            // This holds a dialect name, "SQLSERVER" or "ORACLE", and not a bool. DataHoraPSql
            // uses it to write date literals in the syntax the connected database expects.
            var isSqlServer = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            var dataInicial = parametros.PeriodoEmissaoNotaFiscalInicial;
            var dataFinal = parametros.PeriodoEmissaoNotaFiscalFinal;
            // The filter is built before the emptiness check below. Its Parameter object is handed
            // to the query at the end whether or not its Command text is appended.
            var filtroEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(parametros.EmpresasRevendas, "MC.EMPRESA", "MC.REVENDA", parametros);

            // Inner joins chain the header to service orders by contact, then to their service
            // lines, the service and its category. A line with no matching service or category row
            // is dropped. The scalar subquery adds the service-type description for each line's
            // company, resale and type.
            string sql = @"SELECT 
                           SER.CATEGORIA_SERVICO CATEGORIA, 
                           SER.EMPRESA Empresa, 
                           OSO.VAL_SERVICO Valor,          
                           OSO.VAL_DESCONTO Desconto,          
                           OSO.QUANTIDADE Quantidade,           
                           OSO.TIPO_SERVICO TipoServico,          
                           OSO.TIPO_REQUISICAO TipoRequisicao,       
                           OCS.DES_CATEGORIA DesCategoria,         
                          (SELECT DES_TIPO_SERVICO    
                           FROM OFI_TIPO_SERVICO OT   
                           WHERE EMPRESA = OSO.EMPRESA 
                             AND REVENDA = OSO.REVENDA 
                             AND TIPO_SERVICO = OSO.TIPO_SERVICO) DesTipoServico 
                     FROM FAT_MOVIMENTO_CAPA    MC     
                          INNER JOIN OFI_ORDEM_SERVICO OS  ON  MC.EMPRESA            = OS.EMPRESA  
                                                           AND MC.REVENDA            = OS.REVENDA  
                                                           AND MC.CONTATO            = OS.CONTATO  
                          INNER JOIN OFI_SERVICO_OS OSO    ON  OS.EMPRESA            = OSO.EMPRESA 
                                                           AND OS.REVENDA            = OSO.REVENDA 
                                                           AND OS.NRO_OS             = OSO.NRO_OS  
                          INNER JOIN OFI_SERVICO     SER   ON  OSO.EMPRESA           = SER.EMPRESA 
                                                           AND OSO.SERVICO           = SER.SERVICO 
                          INNER JOIN OFI_CATEGORIA_SERVICO OCS ON  SER.EMPRESA       = OCS.EMPRESA 
                                                           AND SER.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO 


                    WHERE MC.STATUS = 'F' ";

            // The period bounds are written into the SQL as literals, not bound parameters.
            // BETWEEN includes both ends, so a header dated exactly at either bound is kept.
            sql += $" AND  MC.DTA_ENTRADA_SAIDA BETWEEN  {CNPUtils.DataHoraPSql(dataInicial, isSqlServer)}  \n                              and {CNPUtils.DataHoraPSql(dataFinal, isSqlServer)}  ";

            // With no companies or resales selected, no restriction is added and headers of every
            // company and resale in the period are returned.
            if (!parametros.EmpresasRevendas.IsNullOrEmpty())
            {
                sql += $" AND {filtroEmpresaRevenda.Command} ";
            }

            // Mechanic codes go through the integer helper and are written into the SQL text as a
            // comma-separated IN list.
            if (!parametros.Mecanico.IsNullOrEmpty())
                sql += " AND OSO.MECANICO IN (" + CNPUtils.SQLHigenizaInParametroInt(parametros.Mecanico, "Mecanico", separadorSaida: ",") + ")";

            // Service types are written into the IN list as text through the string helper, not as
            // parameters.
            if (!parametros.TipoServico.IsNullOrEmpty())
                sql += " AND OSO.TIPO_SERVICO IN (" + CNPUtils.RetornaFiltroStringParaIn(parametros.TipoServico) + ")";
            // The category filter is matched against the two-column key OCS.EMPRESA and
            // OCS.CATEGORIA_SERVICO. The helper receives those column names joined by ';', plus
            // the '.' and ',' separators.
            if (!parametros.CategoriaServico.IsNullOrEmpty())
                sql += " AND (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.CategoriaServico, "OCS.EMPRESA;OCS.CATEGORIA_SERVICO", ".", ",") + ")";

            // Columns map to model properties by their aliases (Valor, Desconto, TipoServico and
            // so on). Renaming an alias breaks that mapping.
            return DbContext.ObterLista<RennotiaRelMdoResultServicoModel>(sql, filtroEmpresaRevenda.Parameter);
        }

        /// <summary>
        /// Reads the REFCRUZADA value for one origin, limited to rows of type 'ND', operation 'LC'
        /// and charge type 'C' for the given company and resale. Because origem is nullable and
        /// compared with '=', passing null matches no row in SQL.
        /// </summary>
        public long ObterReferenciaCruzada(int empresa, int revenda, int? origem, DbTransaction transaction = null)
        {
            var sql = @"SELECT
	                        fr.REFCRUZADA refCruzada
                        FROM
	                        FIN_REFCRUZADA fr
                        WHERE
	                        fr.EMPRESA = :empresa
	                        AND fr.REVENDA = :revenda
	                        AND fr.TIPO = 'ND'
	                        AND fr.TIPO_OPERACAO = 'LC'
	                        AND fr.TIPO_COBRANCA = 'C'
	                        AND fr.ORIGEM = :origem";
            // Runs in the caller's transaction when one is given, so a row written earlier in that
            // same transaction can be read here.
            return DbContext.ObterScalar<long>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                origem = origem
            }, transaction);
        }
        /// <summary>
        /// The subquery finds the FATOPERACAO of the header identified by company, resale, note
        /// number, series, transaction type and counter. The outer query then returns condition
        /// rows for that operation, again limited to the same company and resale.
        /// </summary>
        public int VerificarSeExisteFatOperacaoCondicao(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            var sql = @"SELECT
	                          foc.*
                          FROM
	                          FAT_OPERACAO_CONDICAO foc
                          WHERE
	                          foc.OPERACAO IN (
	                          SELECT
		                          fmc.FATOPERACAO
	                          FROM
		                          FAT_MOVIMENTO_CAPA fmc
	                          WHERE
		                          fmc.EMPRESA = :empresa
		                          AND fmc.REVENDA = :revenda
		                          AND fmc.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
		                          AND fmc.SERIE_NOTA_FISCAL = :serieNotaFiscal
		                          AND fmc.TIPO_TRANSACAO = :tipoTransacao
		                          AND fmc.CONTADOR = :contador)
	                          AND foc.EMPRESA = :empresa
	                          AND foc.REVENDA = :revenda";


            // Unlike the other readers in this class, this query takes no transaction and always
            // runs outside any transaction the caller holds.
            return DbContext.ObterScalar<int>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                numeroNotaFiscal = numeroNotaFiscal,
                serieNotaFiscal = serieNotaFiscal,
                tipoTransacao = tipoTransacao,
                contador = contador
            });
        }
        /// <summary>
        /// Tells whether a header with the given access key is already cancelled (status 'C') in
        /// this company and resale. A header with the same key in any other status does not count.
        /// </summary>
        public bool VerificaNotaCancelada(int empresa, int revenda, string chaveAcesso)
        {
            string sql = @"SELECT 1 
                FROM FAT_MOVIMENTO_CAPA 
                WHERE EMPRESA = :empresa
                AND REVENDA = :revenda
                AND NFE_CHAVE_ACESSO = :chaveAcesso 
                AND STATUS = 'C'";

            // The query selects the constant 1 only for a matching cancelled row. The nullable int
            // result is read and HasValue turns it into the answer.
            return DbContext.ObterScalar<int?>(sql, new
            {
                empresa,
                revenda,
                chaveAcesso = chaveAcesso
            }).HasValue;

        }
        
        /// <summary>
        /// Marks one authorised header as cancelled. It stores the cancellation protocol,
        /// justification, date and the two DOME fields, and sets NF_INTEGRACAO_EL to 'S'. The row
        /// is found by the six key fields taken from notaCapa. The return value is the affected row
        /// count, so 0 means no header matched.
        /// </summary>
        public int CancelarRegistroNfeAutorizada(FatMovimentoNfeCapaBaseModel notaCapa, string procotolo, char? statusEnvioDome, char? tipoProcessoDome, string motivo, DateTime data, IDbTransaction transaction = null)
        {
            int empresa = notaCapa.Empresa;
            int revenda = notaCapa.Revenda;
            long nota = notaCapa.NumeroNotaFiscal;
            string serie = notaCapa.SerieNotaFiscal;
            int contador = notaCapa.Contador;
            string tipoTransacao = notaCapa.TipoTransacao;
            string sql = string.Empty;
            // The placeholder is spelled :procotolo to match the parameter property. Renaming one
            // side alone leaves the placeholder unbound.
            sql += @"UPDATE
	                           FAT_MOVIMENTO_CAPA
                           SET
	                           STATUS = 'C',
	                           TIPO_PROCESSO_DOME = :tipoProcessoDome,
	                           STATUS_ENVIO_DOME = :statusEnvioDome,
	                           NFE_PROTOCOLO_CANCEL = :procotolo,
	                           NFE_JUSTIFICA_CANCEL = :motivo,
	                           NF_INTEGRACAO_EL = 'S',
                               DTA_CANCELAMENTO_NOTA = :data
                          WHERE
	                           EMPRESA = :empresa
	                           AND REVENDA = :revenda
	                           AND NUMERO_NOTA_FISCAL = :nota
	                           AND SERIE_NOTA_FISCAL = :serie
	                           AND CONTADOR = :contador
	                           AND TIPO_TRANSACAO = :tipoTransacao";
            // DTA_CANCELAMENTO_NOTA written here is the date ObterListaStarClassVendaPecas uses to
            // place a cancelled note inside its reporting period.
            return DbContext.Execute(sql, new
            {
                tipoProcessoDome = tipoProcessoDome,
                statusEnvioDome = statusEnvioDome,
                procotolo = procotolo,
                motivo = motivo,
                data = data,
                empresa = empresa,
                revenda = revenda,
                nota = nota,
                serie = serie,
                contador = contador,
                tipoTransacao = tipoTransacao
            }, transaction);
        }

        /// <summary>
        /// Loads a header's key and contact fields by NFe access key within one company and resale.
        /// The result carries everything CancelarRegistroNfeAutorizada needs to address the row.
        /// </summary>
        public FatMovimentoNfeCapaBaseModel BuscaCapaNotaFiscalPorChave(int empresa, int revenda, string chaveNotaFiscal){
            // DTA_ENTRADA_SAIDA is selected twice under two aliases, so both DtaEntradaSaida and
            // DtaSaidaEntrada on the model receive the same date.
            string sql = @"select EMPRESA as Empresa,
                                      fmc.REVENDA as Revenda,
                                      fmc.TIPO_TRANSACAO as TipoTransacao,
                                      fmc.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
                                      fmc.SERIE_NOTA_FISCAL as SerieNotaFiscal, 
                                      fmc.DTA_ENTRADA_SAIDA as DtaEntradaSaida, 
                                      fmc.CONTATO as Contato,
                                      fmc.CONTADOR as Contador,
                                      fmc.CLIENTE as Cliente,
                                      fmc.OPERACAO as Operacao,
                                      fmc.FATOPERACAO as Fatoperacao,
                                      fmc.DTA_ENTRADA_SAIDA as DtaSaidaEntrada,
                                      fmc.USUARIO as Usuario
                FROM FAT_MOVIMENTO_CAPA fmc
                WHERE EMPRESA = :empresa
                AND REVENDA = :revenda
                AND NFE_CHAVE_ACESSO = :chaveNotaFiscal";
            
            return DbContext.Obter<FatMovimentoNfeCapaBaseModel>(sql, new { empresa, revenda, chaveNotaFiscal });
        }

        /// <summary>
        /// Loads header values, totals and status together with the transaction subtype. It matches
        /// only on note number, series and client; the company, resale, counter and transaction
        /// type of the passed header are not used in the filter.
        /// </summary>
        public NotaFiscalEntradaModel BuscaDadosNotaFiscal(FatMovimentoNfeCapaBaseModel capaNotaFiscal){
            // The inner join with FAT_TIPO_TRANSACAO returns no row when the header's transaction
            // type is missing from that table.
            var sql = @"select FMC.EMPRESA as Empresa, FMC.REVENDA as Revenda, FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal, FMC.CONTADOR as Contador, FMC.FATOPERACAO as FatOperacao, FMC.SOMA_ICMS_RETIDO as SomaIcmsRetido,
                FMC.TIPO_TRANSACAO as TipoTransacao, FMC.TOT_IPI as TotIpi, FMC.REGIME_ESPECIAL_ST as RegimeEspecialSt,
                FMC.VAL_EMBALAGEM as ValorEmbalagem, FMC.VAL_FRETE as ValorFrete, FMC.VAL_SEGURO as ValorSeguro,
                FMC.VAL_ENCARGOS_FINANCEIROS as ValorEncFinanceiros, FMC.STATUS as Status,
                FMC.TOT_NOTA_FISCAL as TotalNotaFiscal, FMC.DTA_DOCUMENTO as DataDocumento,
                FTT.SUBTIPO_TRANSACAO as SubTipoTransacao, 
                FMC.NFE_CHAVE_ACESSO AS ChaveAcesso
                from FAT_MOVIMENTO_CAPA FMC
                inner join FAT_TIPO_TRANSACAO FTT on FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                where FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                  and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                  and FMC.CLIENTE = :Cliente";

            return DbContext.Obter<NotaFiscalEntradaModel>(sql, new
            {
                NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
                Cliente = capaNotaFiscal.Cliente
            });
        }

    

        /// <summary>
        /// Writes header totals, but only the fields whose value is not zero. A zero value leaves
        /// the stored column unchanged, so this method cannot set a total to zero. If every total
        /// is zero, the SET list is empty, the statement fails, and the error reaches the caller as
        /// a BeltaroException.
        /// </summary>
        public void AtualizarTotalizadoresItensCapa(TotalizadoresFatMovimentoCapaModel fatMovimentoCapa, IDbTransaction transaction = null)
        {
            try
            {
                // Each non-zero total adds one assignment, so the SET list has between zero and
                // nine entries.
                var lstUpdate = new List<string>();

                if (fatMovimentoCapa.TotQuantidades != 0)
                {
                    lstUpdate.Add("TOT_QUANTIDADES = :TotQuantidades");
                }
                if (fatMovimentoCapa.TotMercadoria != 0)
                {
                    lstUpdate.Add("TOT_MERCADORIA = :TotMercadoria");
                }
                if (fatMovimentoCapa.TotCustoMedio != 0)
                {
                    lstUpdate.Add("TOT_CUSTO_MEDIO = :TotCustoMedio");
                }
                if (fatMovimentoCapa.TotCustoReposicao != 0)
                {
                    lstUpdate.Add("TOT_CUSTO_REPOSICAO = :TotCustoReposicao");
                }
                if (fatMovimentoCapa.TotServicos != 0)
                {
                    lstUpdate.Add("TOT_SERVICOS = :TotServicos");
                }
                // The column names do not always match the property names. Here
                // TOT_CUSTO_MEDIO_SEM_ICMSRET is fed from ValCustoMedioSemIcmsret, and the link is
                // only the :ValCustoMedioSemIcmsret placeholder.
                if (fatMovimentoCapa.ValCustoMedioSemIcmsret != 0)
                {
                    lstUpdate.Add("TOT_CUSTO_MEDIO_SEM_ICMSRET = :ValCustoMedioSemIcmsret");
                }
                if (fatMovimentoCapa.ValCustoMedioTerceiros != 0)
                {
                    lstUpdate.Add("VAL_CUSTO_MEDIO_TERCEIROS = :ValCustoMedioTerceiros");
                }
                if (fatMovimentoCapa.ValBaseRetido != 0)
                {
                    lstUpdate.Add("VAL_BASE_ICM_RETIDO = :ValBaseRetido");
                }
                if (fatMovimentoCapa.ValRetido != 0)
                {
                    lstUpdate.Add("VAL_ICMS_RETIDO = :ValRetido");
                }

                // Example: with TotMercadoria = 10 and TotServicos = 5 and every other total 0,
                // the SET text becomes "TOT_MERCADORIA = :TotMercadoria,\n\tTOT_SERVICOS =
                // :TotServicos".
                string updateCommand = string.Join(",\n\t", lstUpdate);

                // The row is addressed by the six header key fields, so at most the one header
                // with that exact key is changed.
                string sqlPecasReg = @"UPDATE FAT_MOVIMENTO_CAPA
                            SET
                                " + updateCommand + @"
                            WHERE
                                EMPRESA = :Empresa
                                AND REVENDA = :Revenda                                
                                AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                AND TIPO_TRANSACAO = :TipoTransacao
                                AND CONTADOR = :Contador";

                // All nine totals are sent in the parameter object. Only those named in the SET
                // text change the row.
                DbContext.Execute(sqlPecasReg, new
                {
                    TotQuantidades = fatMovimentoCapa.TotQuantidades,
                    TotMercadoria = fatMovimentoCapa.TotMercadoria,
                    TotCustoMedio = fatMovimentoCapa.TotCustoMedio,
                    TotCustoReposicao = fatMovimentoCapa.TotCustoReposicao,
                    ValCustoMedioSemIcmsret = fatMovimentoCapa.ValCustoMedioSemIcmsret,
                    ValCustoMedioTerceiros = fatMovimentoCapa.ValCustoMedioTerceiros,
                    TotServicos = fatMovimentoCapa.TotServicos,
                    ValBaseRetido = fatMovimentoCapa.ValBaseRetido,
                    ValRetido = fatMovimentoCapa.ValRetido,
                    fatMovimentoCapa.Empresa,
                    fatMovimentoCapa.Revenda,
                    fatMovimentoCapa.NumeroNotaFiscal,
                    fatMovimentoCapa.SerieNotaFiscal,
                    fatMovimentoCapa.TipoTransacao,
                    fatMovimentoCapa.Contador
                }, transaction);
            }
            catch (Exception e)
            {
                // Only the original message text is carried into the new exception, after a fixed
                // Portuguese prefix.
                throw new BeltaroException($"Erro ao atualizar totalizadores da Capa da Nota Fiscal: \n {e.Message}");
            }
        }

        /// <summary>
        /// Stores the DANFE file name on the header matching client, company, resale, number,
        /// series and counter. It returns true when one or more rows were updated and false when
        /// none matched.
        /// </summary>
        public bool AlterarNomeArquivoDanfe(string nomeArquivoDanfe, int cliente, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, int contador, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE FAT_MOVIMENTO_CAPA SET NOME_ARQ_DANFE = :nomeArquivoDanfe
                        WHERE CLIENTE = :cliente 
                        AND EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                        AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                        AND CONTADOR = :contador";

            // Values bind by name, so the order of members in the anonymous object does not have
            // to follow the order of the placeholders.
            return DbContext.Execute(sql, new { nomeArquivoDanfe, cliente, empresa, revenda, contador, numeroNotaFiscal, serieNotaFiscal }, transaction) > 0;
        }

        /// <summary>
        /// Lists headers for the StarClass export. It takes sales notes (type 'S', subtype 'N') and
        /// return entries (type 'E', subtype 'D') in status 'F' or 'C' that have at least one item
        /// or service line, ordered by number, series and date.
        /// </summary>
        public List<FatMovimentoCapaStarClassVendaPecas> ObterListaStarClassVendaPecas(StarClassGeracaoModel parametros)
        {
            string filtroTransmissao = string.Empty;
            // The exclusion list arrives as one comma-separated string. When it is empty, no
            // transaction-type exclusion is applied.
            if (!string.IsNullOrEmpty(parametros.TransmissaoDesconsiderar))
            {
                filtroTransmissao = " and FTT.TIPO_TRANSACAO not in :InTransmissaoDesconsiderar";
                // This writes the split array back onto the caller's parametros object so the list
                // can be bound as :InTransmissaoDesconsiderar. Parts are not trimmed, so "A, B"
                // yields "A" and " B".
                parametros.InTransmissaoDesconsiderar = parametros.TransmissaoDesconsiderar.Split(',');
            }

            // A finalised note counts when its entry/exit date falls in the period, and a
            // cancelled note when its cancellation date does. A cancelled note emitted earlier can
            // therefore still appear. When ENDERECO_MALA is 2, municipality, state, postcode and
            // IBGE code come from the billing address; otherwise they come from the delivery
            // address. A CPF is used when a natural-person row exists, otherwise the CGC. A null
            // TIPO_OS becomes '0'.
            var sql = @"   SELECT
	                                    FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                                    FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                                    COALESCE(FMC.TIPO_OS, '0') TipoOs,
	                                    FMC.CONTATO Contato,
	                                    FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
	                                    FMC.TIPO_TRANSACAO TipoTransacao,
	                                    FMC.CONTADOR Contador,
	                                    FMC.DEPARTAMENTO Departamento,
	                                    FMC.FATOPERACAO_ORIGINAL FatoperacaoOriginal,
	                                    CLI.CLIENTE Cliente,
	                                    CLI.NOME Nome,
	                                    FMC.EMPRESA Empresa,
	                                    FMC.REVENDA Revenda,
	                                    CLI.FISJUR Fisjur,
	                                    CLI.DDD_TELEFONE DddTelefone,
	                                    CLI.TELEFONE Telefone,
	                                    CASE 
		                                    WHEN FPF.CPF IS NOT NULL
			                                    THEN CAST(FPF.CPF AS VARCHAR(14))
		                                    ELSE FPJ.CGC
	                                    END AS CpfCgc,	                                    
	                                    CASE 
		                                    WHEN ENDERECO_MALA = 2
			                                    THEN MUNICIPIO_COBRANCA
		                                    ELSE MUNICIPIO_ENTREGA
	                                    END AS Municipio,
	                                    CASE 
		                                    WHEN ENDERECO_MALA = 2
			                                    THEN UF_COBRANCA
		                                    ELSE UF_ENTREGA
	                                    END AS Uf,
	                                    CASE 
		                                    WHEN ENDERECO_MALA = 2
			                                    THEN CEP_COBRANCA
		                                    ELSE CEP_ENTREGA
	                                    END AS Cep,
	                                    GD.IDENTIFICACAO Identificacao,
	                                    FTT.SUBTIPO_TRANSACAO SubtipoTransacao,
	                                    CASE 
		                                    WHEN ENDERECO_MALA = 2
			                                    THEN FTC_COBRANCA.COD_MUNICIPIO
		                                    ELSE FTC_ENTREGA.COD_MUNICIPIO
	                                    END AS CodigoIbge,
	                                    FMC.STATUS Status
                                    FROM
	                                    FAT_MOVIMENTO_CAPA FMC
                                    INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                    INNER JOIN CAC_CONTATO CC ON (
					                                    CC.EMPRESA = FMC.EMPRESA 
					                                    AND CC.REVENDA = FMC.REVENDA	
					                                    AND CC.CONTATO = FMC.CONTATO
					                                    )
                                    INNER JOIN FAT_CLIENTE CLI ON (CC.CLIENTE = CLI.CLIENTE) 
                                    LEFT JOIN FAT_CEP FTC_ENTREGA ON (CLI.CEP_ENTREGA = FTC_ENTREGA.CEP) 
                                    LEFT JOIN FAT_CEP FTC_COBRANCA ON (CLI.CEP_COBRANCA = FTC_COBRANCA.CEP)
                                    LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CLI.CLIENTE)
                                    LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = CLI.CLIENTE)
                                    LEFT OUTER JOIN GER_DEPARTAMENTO GD ON (
					                                    GD.EMPRESA = FMC.EMPRESA
					                                    AND GD.REVENDA = FMC.REVENDA
					                                    AND GD.DEPARTAMENTO = FMC.DEPARTAMENTO
					                                    )
                                    WHERE
	                                    FMC.EMPRESA = :Empresa
	                                    AND FMC.REVENDA = :Revenda
	                                    AND FMC.STATUS IN (	'F','C'	)
	                                    AND ((FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO = 'N') OR (FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'D'))
	                                    " + filtroTransmissao + @"
                                        AND (
                                             (FMC.STATUS = 'F' and (FMC.DTA_ENTRADA_SAIDA between :PeriodoEmissaoNotaFiscalInicial AND :PeriodoEmissaoNotaFiscalFinal))
                                             OR
                                             (FMC.STATUS = 'C' and (FMC.DTA_CANCELAMENTO_NOTA between :PeriodoEmissaoNotaFiscalInicial AND :PeriodoEmissaoNotaFiscalFinal))
                                            )
	                                    AND (
		                                    EXISTS (
				                                    SELECT FMI.EMPRESA
				                                    FROM FAT_MOVIMENTO_ITEM FMI
				                                    WHERE
					                                    FMC.EMPRESA = FMI.EMPRESA
					                                    AND FMC.REVENDA = FMI.REVENDA
					                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
					                                    AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
					                                    AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
					                                    AND FMC.CONTADOR = FMI.CONTADOR
				                                    )
		                                    OR EXISTS (
				                                    SELECT FMS.EMPRESA
				                                    FROM FAT_MOVIMENTO_SERVICO FMS
				                                    WHERE
					                                    FMC.EMPRESA = FMS.EMPRESA
					                                    AND FMC.REVENDA = FMS.REVENDA
					                                    AND FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
					                                    AND FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
					                                    AND FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
					                                    AND FMC.CONTADOR = FMS.CONTADOR
				                                    )
		                                    )
                                    ORDER BY
	                                    FMC.NUMERO_NOTA_FISCAL,
	                                    FMC.SERIE_NOTA_FISCAL,
	                                    FMC.DTA_ENTRADA_SAIDA";

            // parametros itself is the parameter source, so its Empresa, Revenda,
            // PeriodoEmissaoNotaFiscalInicial and PeriodoEmissaoNotaFiscalFinal must be set. The
            // period includes both ends.
            return DbContext.ObterLista<FatMovimentoCapaStarClassVendaPecas>(sql, parametros);
        }
    }
}
