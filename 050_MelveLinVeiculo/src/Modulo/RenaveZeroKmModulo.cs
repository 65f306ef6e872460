/*
 * Runs new-vehicle stock operations by combining local SQL lookups through base.DbContext with
 * JSON calls to remote "/api/..." endpoints, all sent by _renaveModulo.RequestRenave with a
 * certificate loaded for the company and branch. Most write operations follow the same order: read
 * and validate local data, build a RestRequest body, send it, deserialize the reply with
 * Newtonsoft.Json, then write the returned Id back to OFI_FICHA_SEGUIMENTO or VEI_VEICULO. Billed
 * operations also update shared report, billing and approval records through
 * _renaveRelatorioModulo, _renaveModulo.ControleBilhetagem and renaveProcessoAprovacao. Failures
 * reach callers as BeltaroException.
 */
#nullable enable
using System;
using System.Linq;
using Dapper;
using System.Timers;
using MelveLin.Geral.Modulos;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Security.Cryptography.X509Certificates;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.Infra.Modulos;
using Valor = MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Enums;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Collections;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Lógica para a Renave Zero Km
    /// </summary>
    public class RenaveZeroKmModulo : BaseModulo
    {
        #region Propriedades
        /// <summary>
        /// The helper modules are created together with each instance of this class. _renaveModulo
        /// carries every remote request, certificate load, document formatting and billing-control
        /// call made here. The other four hold the proposal, report, branch and approval logic.
        /// </summary>
        private readonly RenaveModulo _renaveModulo = new RenaveModulo();
        private readonly VeiPropostaModulo veiProposta = new VeiPropostaModulo();
        private readonly RenaveRelatorioModulo _renaveRelatorioModulo = new RenaveRelatorioModulo();
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        private readonly VeiRenaveAprovacaoModulo renaveProcessoAprovacao = new VeiRenaveAprovacaoModulo();

        #endregion

        /// <summary>
        /// Builds one query whose columns and invoice join depend on tipo. 'E' reads the vehicle's
        /// entry invoice and 'S' reads its exit invoice with stricter filters. Every call in this
        /// class passes one of these two values. The method either returns a row with CpfCnpj and
        /// Leasing filled in or throws.
        /// </summary>
        public InformacoesVeiculoZero ObterInformacoesVeiculo(int empresa, int revenda, string chassi, char tipo, string veiculo = null)
        {
            // The chassis is upper-cased and passed through TirarEspacos, and only this cleaned
            // value is bound as the parameter. The length tests further down look at the raw
            // argument, not at this value.
            string chassiConsulta = _renaveModulo.TirarEspacos(chassi.ToUpper());
            string sql = @"SELECT 
                            VV.CHASSI AS Chassi,
                            FMC.CLIENTE AS Cliente,
                            OFS.KM_ATUAL AS QuilometragemHodometro,
                            OFS.DTA_ATUALIZACAO_KM AS DataHoraMedHodometro,
                            VV.DTA_VENDA AS DataVenda,
                            OFS.ID_RENAVE AS IdRenave,
                            VM.DES_MODELO AS Modelo,
                            VV.DTA_ENTRADA AS DataEntradaEstoque,
                            VV.ID_TRANSFERENCIA IdTransferencia";

            // The invoice key, the unfinished flag from the follow-up sheet, the invoice total and
            // the discount are selected only when an invoice join is added below. A null discount
            // is read as 0 through coalesce, so ValorCompra - Desconto later stays a number.
            if (tipo == 'E' || tipo == 'S')
            {
                sql += @", FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,
                            OFS.VEI_INACABADO AS VeiculoInacabado,
	                        FMC.TOT_NOTA_FISCAL ValorCompra,
                            coalesce(FMC.VALDESCONTO, 0) Desconto";
            }
            sql += @" FROM VEI_VEICULO VV ";
            // For 'E', the invoice header is matched through the six-part key stored on the
            // vehicle for its entry invoice: company, branch, number, series, transaction type and
            // counter.
            if (tipo == 'E')
            {
                sql += @"LEFT JOIN
                            FAT_MOVIMENTO_CAPA FMC 
                        ON 
                           (FMC.EMPRESA = VV.EMPRESA_NFENTRADA 
                        AND 
                            FMC.REVENDA = VV.REVENDA_NFENTRADA
                        AND
                            FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA
                        AND
                            FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA
                        AND
                            FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA 
                        AND
                            FMC.CONTADOR = VV.CONTADOR_NFENTRADA) ";
            }

            // For 'S', the same six-part match is made with the vehicle's NFSAIDA columns, so the
            // header describes the sale invoice instead of the purchase.
            if (tipo == 'S')
            {
                sql += @"LEFT JOIN
                    	    FAT_MOVIMENTO_CAPA FMC 
                        ON 
                    	   (FMC.EMPRESA = VV.EMPRESA_NFSAIDA 
                        AND 
                            FMC.REVENDA = VV.REVENDA_NFSAIDA
                        AND
                    	    FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
                    	AND
                            FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
                        AND
                    	    FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
                    	AND 
                    		FMC.CONTADOR = VV.CONTADOR_NFSAIDA) ";
            }

            // Model and follow-up sheet are joined for every tipo. The follow-up sheet is matched
            // by chassis alone and supplies the odometer, its update date, IdRenave and the
            // unfinished flag. Rows are limited to vehicles whose entry invoice belongs to the
            // given company.
            sql += @"LEFT JOIN
	                         VEI_MODELO VM 
                         ON 
	                         (VM.EMPRESA = VV.EMPRESA 
                         AND 
	                         VM.MODELO = VV.MODELO)  
                         LEFT JOIN
	                         OFI_FICHA_SEGUIMENTO OFS 
                         ON 
	                         (OFS.CHASSI = VV.CHASSI)   	
                         WHERE 
	                         VV.EMPRESA_NFENTRADA = :empresa
                          AND";
            // A 17-character argument is compared exactly. Any other length becomes a LIKE, and
            // the parameter gets a leading '%', so "123456" matches every chassis that ends in
            // those characters.
            if (chassi.Length != 17) { sql += " VV.CHASSI LIKE :chassi"; }
            else { sql += " VV.CHASSI = :chassi"; }

            // With a vehicle code, that row is taken. Without one, the subquery keeps only the
            // highest VEICULO code among rows with the same chassis and company, so duplicated
            // chassis resolve to the newest code.
            if (!string.IsNullOrEmpty(veiculo))
            {
                sql += " and VV.VEICULO = :veiculo ";
            }
            else
            {
                sql += @" and VV.VEICULO = (select max(V1.VEICULO)
                                               from VEI_VEICULO V1
                                              where V1.CHASSI = VV.CHASSI
                                                and V1.EMPRESA = VV.EMPRESA) ";
            }
            // For 'S', the exit invoice must be finalized (status 'F') and belong to the given
            // company and branch, and the follow-up sheet must already hold an IdRenave. Results
            // are sorted newest invoice first. revenda is always bound but is referenced only in
            // this branch.
            if (tipo == 'S')
            {
                sql += @"
                          AND 
	                         FMC.STATUS = 'F'
                          AND 
                            FMC.EMPRESA = :empresa 
                          AND
                            FMC.REVENDA = :revenda
                         AND 
                            OFS.ID_RENAVE IS NOT NULL
                          ORDER BY 
                            FMC.DTA_ENTRADA_SAIDA DESC";

            }

            // The anonymous object's property names must match the :empresa, :revenda, :chassi and
            // :veiculo placeholders built above. Binding an unused name such as veiculo is
            // harmless when its clause was not appended.
            var retorno = base.DbContext.Obter<InformacoesVeiculoZero>(sql, new
            {
                empresa,
                revenda,
                chassi = chassi.Length != 17 ? "%" + chassiConsulta : chassiConsulta,
                veiculo,
            });

            if (retorno != null)
            {
                // Leasing defaults to the text "NÂO" as written. It becomes "SIM" only when the
                // follow-up flag is 'S' and the proposal lookup returns a positive
                // financing-company code. Other methods test this field only against "SIM".
                retorno.Leasing = "NÂO";
                if (retorno.VeiculoInacabado == 'S' && veiProposta.ObterfinanceiraProposta(empresa, revenda, retorno.Chassi) > 0)
                {
                    retorno.Leasing = "SIM";
                }

                // Cliente comes from the left-joined invoice and may be null. GetValueOrDefault
                // then passes 0 to the CPF/CNPJ lookup.
                retorno.CpfCnpj = new FatClienteModulo().ObterCpfCnpj(retorno.Cliente.GetValueOrDefault());
            }
            // A missing row throws instead of returning null, so callers such as EntradaEmEstoque
            // and DevolucaoParaMontadora can use the result without a null check.
            return retorno ?? throw new BeltaroException("Nenhum veículo encontrado.");
        }

        /// <summary>
        /// Metodo para obter as informações para os veículos que serão vendidos
        /// </summary>
        public IList<InformacoesVeiculoZero> ObterInformacoesVeiculoParaSaida(int empresa, int revenda, InformacoesParaPesquisaSaidaZero pesquisaSaida)
        {
            // The IdRenave precheck runs only when a chassis was typed. A search by date or
            // invoice alone skips it and relies on the ID_RENAVE IS NOT NULL filter in the SQL.
            if (pesquisaSaida is not null && !string.IsNullOrEmpty(pesquisaSaida.Chassi) && !VerificaSeVeiculoPossuiIDRenave(pesquisaSaida.Chassi))
            {
                throw new BeltaroException("Chassi sem ID Renave informado na Ficha de seguimento. Acesse Oficina>ficha de seguimento>Manutenção, e informe no campo 'ID Renave'.");
            }
            // This query is a template run once per remote stock item. ValorCompra is computed in
            // SQL as invoice total minus discount, without the coalesce used in
            // ObterInformacoesVeiculo.
            string sql = @"SELECT 
                            VV.CHASSI AS Chassi,
                            VM.DES_MODELO AS Modelo,
                            (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) AS ValorCompra,
                            OFS.ID_RENAVE AS IdRenave,
                            FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
                            FMC.SERIE_NOTA_FISCAL AS Serie,
                            VV.VEICULO AS Veiculo,
                            FMC.CLIENTE AS Cliente
                        FROM VEI_VEICULO VV
                            LEFT JOIN
                    	    FAT_MOVIMENTO_CAPA FMC 
                        ON 
                    	   (FMC.EMPRESA = VV.EMPRESA_NFSAIDA 
                        AND 
                            FMC.REVENDA = VV.REVENDA_NFSAIDA
                        AND
                    	    FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
                    	AND
                            FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
                        AND
                    	    FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
                    	AND 
                    		FMC.CONTADOR = VV.CONTADOR_NFSAIDA)
                        LEFT JOIN
	                         VEI_MODELO VM 
                         ON 
	                         (VM.EMPRESA = VV.EMPRESA 
                         AND 
	                         VM.MODELO = VV.MODELO)  
                         LEFT JOIN
	                         OFI_FICHA_SEGUIMENTO OFS 
                         ON 
	                         (OFS.CHASSI = VV.CHASSI)   	
                         WHERE
	                         VV.EMPRESA_NFENTRADA = :empresa
                          AND 
	                         FMC.STATUS = 'F'";


            if (pesquisaSaida is not null)
            {
                if (pesquisaSaida.DataInicial != null && pesquisaSaida.DataFinal != null)
                {
                    // The date range is inlined as literals produced by CNPUtils.DataHoraPSql for
                    // the current database, not bound as parameters. The start is moved to the
                    // first hour of its day and the end to the last hour, so a single-day search
                    // covers the whole day.
                    sql += $@" AND
                            VV.DTA_VENDA
                        BETWEEN
                              {CNPUtils.DataHoraPSql(pesquisaSaida.DataInicial.Value.PrimeiraHora(), Conexao.BancoDados())}
                         AND
                              {CNPUtils.DataHoraPSql(pesquisaSaida.DataFinal.Value.UltimaHora(), Conexao.BancoDados())}";
                }
                // The condition groups as (Nota not null and not 0) or Serie not empty. When it
                // holds, the number and the series filters are added together and both bind from
                // pesquisaSaida, so each is compared even if only one was typed.
                if (pesquisaSaida.Nota is not null && pesquisaSaida.Nota != 0 || !string.IsNullOrEmpty(pesquisaSaida.Serie))
                {
                    sql += @" AND 
                             FMC.NUMERO_NOTA_FISCAL = :nota  
                           AND 
                             FMC.SERIE_NOTA_FISCAL = :serie ";
                }
            }
            // :chassiPesquisa is filled from each remote stock item in the loop below. The company
            // and branch filters on the exit invoice apply to every row.
            sql += @" AND
                            VV.CHASSI = :chassiPesquisa
                        AND 
                            FMC.EMPRESA = :empresa 
                          AND
                            FMC.REVENDA = :revenda
                          AND
                          	OFS.ID_RENAVE IS NOT NULL
                          ORDER BY 
                            FMC.DTA_ENTRADA_SAIDA DESC";

            // The remote stock query is always restricted to the "CONFIRMADO" state. The chassis
            // is added to it only when a search object exists; otherwise every confirmed vehicle
            // is listed.
            PesquisaEstoqueZero pesquisa;
            if (pesquisaSaida is not null)
            {
                pesquisa = new PesquisaEstoqueZero()
                {
                    Chassi = pesquisaSaida.Chassi,
                    EstadoEstoque = "CONFIRMADO",
                };
            }
            else
            {
                pesquisa = new PesquisaEstoqueZero()
                {
                    EstadoEstoque = "CONFIRMADO",
                };
            }

            // ConsultaEstoque wraps any failure in BeltaroException. No message is passed here, so
            // the caller sees the original error text.
            var resultadoEstoque = ConsultaEstoque(empresa, revenda, pesquisa);
            // One local query is run per confirmed remote item, and items with no matching local
            // row are dropped. The returned list can therefore be shorter than the remote stock.
            var informacoes = new List<InformacoesVeiculoZero>();

            foreach (var item in resultadoEstoque)
            {
                string chassi = item.Chassi;

                var retorno = base.DbContext.Obter<InformacoesVeiculoZero>(sql, new
                {
                    chassiPesquisa = chassi,
                    empresa,
                    revenda,
                    nota = pesquisaSaida?.Nota,
                    serie = pesquisaSaida?.Serie,
                });
                if (retorno is not null)
                {
                    informacoes.Add(retorno);
                }
            }

            return informacoes;
        }

        /// <summary>
        /// Metodo para obter os veículos que poderão ser informados na saída de estoque
        /// </summary>
        public IList<InformacoesDropdownVeiculo> DropdownSaida(string chassi)
        {
            // Lists every VEICULO code that shares the chassis. No company filter is applied, so
            // rows from all companies are included.
            string sql = @"SELECT 
	                            vv.VEICULO AS Veiculo
                            FROM 
	                            VEI_VEICULO vv 
                            WHERE 
	                            vv.CHASSI = :chassi";

            var retorno = base.DbContext.ObterLista<InformacoesDropdownVeiculo>(sql, new { chassi });

            return retorno;
        }

        /// <summary>
        /// Metodo para obter as informações para os veículos que serão transferidos
        /// </summary>
        public InformacoesVeiculoZero ObterInformacoesVeiculoParaTranferenciaEstabelecimento(int empresa, int revenda, string chassi, string serie, int? nota)
        {
            // The inner joins require that the invoice header has a vehicle line and that this
            // invoice is the vehicle's own entry invoice, through all six key columns. The model
            // and follow-up sheet must also exist. Chassis, number, series, company, branch and
            // status 'F' are always filtered, unlike the filial variant where the number and
            // series are optional.
            string sql = @"select FMCA.NUMERO_NOTA_FISCAL,
                            ofs.CHASSI AS Chassi,
                            FMCA.CLIENTE AS Cliente,
                            FMCA.NFE_CHAVE_ACESSO ChaveNotaFiscal,
                            FMCA.SERIE_NOTA_FISCAL AS Serie,
                            FMCA.TOT_NOTA_FISCAL ValorCompra,
                            FMCA.DTA_ENTRADA_SAIDA  DataEntradaSaida,
                            FMCA.VALDESCONTO Desconto,
                            vm.DES_MODELO AS Modelo,
                            ofs.ID_RENAVE AS IdRenave,
                            ofs.KM_ATUAL QuilometragemHodometro,
                            ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro
                            FROM
                            (select EMPRESA, REVENDA, CLIENTE, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR,
                            TIPO_TRANSACAO, DTA_ENTRADA_SAIDA, TOT_NOTA_FISCAL, VALDESCONTO, NFE_CHAVE_ACESSO, STATUS from FAT_MOVIMENTO_CAPA) FMCA
                            INNER JOIN FAT_MOVIMENTO_VEICULO fmv
                            ON (FMCA.EMPRESA = FMV.EMPRESA
                            AND FMCA.REVENDA = FMV.REVENDA
                            AND FMCA.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
                            AND FMCA.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
                            AND FMCA.CONTADOR = FMV.CONTADOR
                            AND FMCA.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO )
                            INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA
                            AND VV.VEICULO = FMV.VEICULO
                            AND VV.EMPRESA_NFENTRADA = FMV.EMPRESA
                            AND VV.REVENDA_NFENTRADA = FMV.REVENDA
                            AND VV.NUMERO_NOTA_NFENTRADA = FMV.NUMERO_NOTA_FISCAL
                            AND VV.SERIE_NOTA_NFENTRADA = FMV.SERIE_NOTA_FISCAL
                            AND VV.TIPO_TRANSACAO_NFENTRADA = FMV.TIPO_TRANSACAO
                            AND VV.CONTADOR_NFENTRADA = FMV.CONTADOR)
                            INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VV.EMPRESA
                            AND VM.MODELO = VV.MODELO)
                            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VV.CHASSI)
                            WHERE OFS.CHASSI = :chassi 
                            AND FMCA.NUMERO_NOTA_FISCAL = :nota  
                            AND FMCA.SERIE_NOTA_FISCAL = :serie 
                            AND FMCA.EMPRESA = :empresa 
                            AND FMCA.REVENDA = :revenda
                            AND FMCA.STATUS = 'F'";

            var retorno = base.DbContext.Obter<InformacoesVeiculoZero>(sql, new
            {
                empresa,
                revenda,
                chassi,
                nota,
                serie,
            });

            if (retorno != null)
            {
                // The client CPF/CNPJ is attached only when a row was found. A null client becomes
                // 0 through GetValueOrDefault.
                retorno.CpfCnpj = new FatClienteModulo().ObterCpfCnpj(retorno.Cliente.GetValueOrDefault());
            }

            return retorno ?? throw new BeltaroException("Nenhum nota encontrada.");
        }

        /// <summary>
        /// Metodo para obter as informações para os veículos que serão marcados como transferencia
        /// </summary>
        public InformacoesVeiculoZero ObterInformacoesVeiculoParaTranferenciaFilial(int empresa, int revenda, string chassi, string serie, int? nota)
        {
            // Starts from OFI_FICHA_movimento for the chassis at the company and branch. The inner
            // join with FAT_TIPO_TRANSACAO keeps only transactions of type 'E' with subtype 'T'.
            // The model is reached through the follow-up sheet's company and model rather than
            // through the vehicle.
            string sql = @"select 
                                   ofs.CHASSI AS Chassi,
                                   FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,
	                               FMC.TOT_NOTA_FISCAL ValorCompra,
                                   FMC.DTA_ENTRADA_SAIDA  DataEntradaSaida,
                                   FMC.VALDESCONTO Desconto,
                                   vm.DES_MODELO AS Modelo,
                                   ofs.ID_RENAVE AS IdRenave,
                                   ofs.KM_ATUAL QuilometragemHodometro,
                                   ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro
                            from OFI_FICHA_movimento OFM
                            left join
                            FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = OFM.EMPRESA
                            AND FMC.REVENDA = OFM.REVENDA
                            AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                            AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                            AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                            AND FMC.CONTADOR = OFM.CONTADOR)
                            left JOIN 
                            OFI_FICHA_SEGUIMENTO ofs 
                            on ofs.CHASSI = OFM.chassi
                            inner join 
                            FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                            AND FTT.TIPO = 'E'
                            AND FTT.SUBTIPO_TRANSACAO = 'T')
                            LEFT JOIN
	                         VEI_MODELO VM 
                         ON 
	                         (ofs.EMPRESA = VM.EMPRESA 
                         AND 
	                         ofs.MODELO = VM.MODELO) 
                            WHERE 
                                OFM.CHASSI = :chassi 
                                AND OFM.EMPRESA = :empresa 
                                AND OFM.REVENDA = :revenda ";

            // The number and series filters are appended together when a series is given or the
            // number is non-null and non-zero. Otherwise any matching transfer invoice qualifies,
            // ordered newest first.
            if (!string.IsNullOrEmpty(serie) || (nota != 0 && nota is not null))
            {
                sql += @"AND 
                             FMC.NUMERO_NOTA_FISCAL = :nota  
                          AND 
                             FMC.SERIE_NOTA_FISCAL = :serie ";
            }
            // Requiring FMC.STATUS = 'F' in the WHERE clause drops rows whose left join found no
            // invoice header, because their status is null.
            sql += @"AND 
                             FMC.STATUS = 'F'
                          ORDER BY 
                             FMC.DTA_ENTRADA_SAIDA DESC";
            var retorno = base.DbContext.Obter<InformacoesVeiculoZero>(sql, new
            {
                empresa,
                revenda,
                chassi,
                nota,
                serie,
            });

            // Unlike the other two lookups, this one does not fill CpfCnpj.
            // RealizaTransferenciaFilial reads only vehicle, odometer and value fields from the
            // result.
            return retorno ?? throw new BeltaroException("Nenhum nota de transferência encontrada.");
        }

        /// <summary>
        /// Metodo para obter as informações para os veículos que realizarão a autorização de saida entre estabelecimento e filial
        /// </summary>
        public InformacoesVeiculoZero ObterInformacoesVeiculoParaAutorizacaoTranferencia(PesquisaAutorizacaoTransferencia pesquisaAutorizacao)
        {
            // Selects outgoing transactions (type 'S') with subtype 'T', 'N' or 'I' for the
            // chassis at the company and branch. The invoice must be finalized and the follow-up
            // sheet must hold an IdRenave. Parameters bind straight from pesquisaAutorizacao, so
            // the :Chassi, :Empresa, :Revenda, :NumeroNotaFiscal and :Serie placeholders must keep
            // matching its property names.
            string sql = @"SELECT ofs.CHASSI  AS Chassi,
                                  FMC.NFE_CHAVE_ACESSO   ChaveNotaFiscal,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL  Serie,
                                  FMC.TOT_NOTA_FISCAL    ValorCompra,
                                  FMC.VALDESCONTO        Desconto,
                                  FMC.CLIENTE            Cliente,
                                  vm.DES_MODELO          AS Modelo,
                                  ofs.ID_RENAVE          AS IdRenave,
                                  ofs.KM_ATUAL           QuilometragemHodometro,
                                  ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro,
                                  FMC.TIPO_TRANSACAO,
                                  FMC.DTA_ENTRADA_SAIDA
                             FROM OFI_FICHA_movimento OFM
                            LEFT JOIN(select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR, NFE_CHAVE_ACESSO, TOT_NOTA_FISCAL, DTA_ENTRADA_SAIDA, STATUS, CLIENTE, VALDESCONTO
                             FROM FAT_MOVIMENTO_CAPA) FMC
                             ON (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = OFM.REVENDA AND
                                 FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL AND
                                 FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL AND
                                 FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND
                                 FMC.CONTADOR = OFM.CONTADOR)
                            INNER JOIN (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR FROM FAT_MOVIMENTO_VEICULO) FMV
                             ON (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = FMV.REVENDA AND
                                 FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL AND
                                 FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND
                                 FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND
                                 FMC.CONTADOR = FMV.CONTADOR)
                            LEFT JOIN OFI_FICHA_SEGUIMENTO ofs
                             ON ofs.CHASSI = OFM.chassi
                            INNER JOIN FAT_TIPO_TRANSACAO FTT
                             ON FTT.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND FTT.TIPO = 'S' 
                             AND (FTT.SUBTIPO_TRANSACAO = 'T' OR FTT.SUBTIPO_TRANSACAO = 'N' OR FTT.SUBTIPO_TRANSACAO = 'I')
                            LEFT JOIN VEI_MODELO VM
                             ON (ofs.EMPRESA = VM.EMPRESA AND ofs.MODELO = VM.MODELO)
                             WHERE 
                             OFM.CHASSI = :Chassi
                             AND OFM.EMPRESA = :Empresa
                             AND OFM.REVENDA = :Revenda
                             AND FMC.STATUS = 'F'
                             AND ofs.ID_RENAVE IS NOT NULL";

            // The invoice filters are appended under the same series-or-non-zero-number rule used
            // by the filial lookup.
            if (!string.IsNullOrEmpty(pesquisaAutorizacao.Serie) || (pesquisaAutorizacao.NumeroNotaFiscal != 0 && pesquisaAutorizacao.NumeroNotaFiscal is not null))
            {
                sql += @" AND 
                             FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal  
                          AND 
                             FMC.SERIE_NOTA_FISCAL = :Serie ";
            }
            // The sort column is unqualified; it resolves to the DTA_ENTRADA_SAIDA column exposed
            // by the FMC subquery.
            sql += " ORDER BY DTA_ENTRADA_SAIDA DESC";

            InformacoesVeiculoZero? retorno;
            // When the authorization is being cancelled, the SQL built above is not run. The
            // vehicle is read from its entry invoice with tipo 'E' instead, and that call throws
            // its own "Nenhum veículo encontrado." when nothing matches.
            if (pesquisaAutorizacao.ParaCancelamentoDeTransferencia is false)
            {
                retorno = base.DbContext.Obter<InformacoesVeiculoZero>(sql, pesquisaAutorizacao);
            }
            else
            {
                retorno = ObterInformacoesVeiculo(pesquisaAutorizacao.Empresa, pesquisaAutorizacao.Revenda, pesquisaAutorizacao.Chassi, 'E');
            }

            if (retorno != null)
            {
                retorno.CpfCnpj = new FatClienteModulo().ObterCpfCnpj(retorno.Cliente.GetValueOrDefault());
            }

            return retorno ?? throw new BeltaroException("Nenhum nota de transferência encontrada.");
        }

        /// <summary>
        /// Metodo para obter o cpf do operador
        /// </summary>
        public InformacoesUsuario ObterCpfOperador(int usuario)
        {
            return _renaveModulo.CpfOperador(usuario);
        }

        /// <summary>
        /// Metodo para obter se a revenda possui o parâmetro vende veiculo inacabado
        /// </summary>
        public char ObterSeRevendaVendeInacabado(int empresa, int revenda)
        {
            // Reads the branch's unfinished-vehicle permission flag. Callers compare the result
            // with 'N' to block operations and with 'S' to choose the unfinished endpoints.
            string sql = @"SELECT
	                            gr.VENDE_VEI_INACABADO 
                            FROM
	                            GER_REVENDA gr
                            WHERE
	                            gr.EMPRESA = :empresa 
                            AND 
	                            gr.REVENDA = :revenda";

            var retorno = base.DbContext.ObterScalar<char?>(sql, new
            {
                empresa,
                revenda,
            });

            // A missing branch row or a null column is reported as 'N', which makes the blocking
            // checks apply.
            return retorno ?? 'N';
        }

        /// <summary>
        /// Metodo para verificar se o veiculo é inacabado na ficha de seguimento
        /// </summary>
        public bool ObterVeiculoInacabado(int empresa, int revenda, string chassi)
        {
            // Only the follow-up sheet row for this company, branch and chassis is read.
            string sql = @"SELECT
	                            ofs.VEI_INACABADO 
                            FROM
	                            OFI_FICHA_SEGUIMENTO ofs 
                            WHERE
	                            ofs.EMPRESA = :empresa 
                            AND 
	                            ofs.REVENDA = :revenda
	                        AND
	                        	ofs.CHASSI = :chassi";
            var retorno = base.DbContext.ObterScalar<char?>(sql, new
            {
                empresa,
                revenda,
                chassi
            });
            // Only 'S' counts as unfinished. A null flag, a missing row or any other character
            // gives false.
            return (retorno ?? 'N') == 'S';
        }

        /// <summary>
        /// Metodo para obter as informações do cliente na venda do veículo
        /// </summary>
        public InformacoesSaidaDeEstoque ObterInformacoesSaidaEstoque(int empresa, int revenda, PesquisaCliente pesquisaCliente)
        {
            // Resolves the buyer's address record in three steps: choose the client by leasing,
            // code or document; pick one address when several exist; then normalize document,
            // postal code, street and number.
            IList<InformacoesSaidaDeEstoque>? retorno = null;

            // For a leasing sale, a chassis is required. The client is replaced by the financing
            // company from the vehicle's proposal. A positive code clears Documento, so the lookup
            // below goes by code rather than by the typed document.
            if (pesquisaCliente.Leasing == "SIM")
            {
                if (string.IsNullOrEmpty(pesquisaCliente.Chassi))
                {
                    throw new BeltaroException("Essa saída esta sendo realizada por Leasing, informe o chassi e pesquise novamente.");
                }
                pesquisaCliente.Cliente = veiProposta.ObterfinanceiraProposta(empresa, revenda, pesquisaCliente.Chassi);
                if (pesquisaCliente.Cliente > 0)
                {
                    pesquisaCliente.Documento = null;
                }
            }

            // An empty document means a lookup by client code. The cast to int throws
            // InvalidOperationException if Cliente is null at this point.
            if (string.IsNullOrEmpty(pesquisaCliente.Documento))
            {
                retorno = _renaveModulo.ObterInformacoesClientePorCodigo((int)pesquisaCliente.Cliente);
            }
            else if (!string.IsNullOrEmpty(pesquisaCliente.Documento))
            {
                retorno = _renaveModulo.ObterInformacoesClientePorDocumento(pesquisaCliente.Documento);
            }

            InformacoesSaidaDeEstoque? resultado = null;

            // Several address rows for a known client are resolved through the vehicle's exit
            // invoice. ObterInformacoesVeiculo with 'S' finds the invoice client, and the first
            // row for that code is used. Without a chassis this step cannot run, so the method
            // throws.
            if (retorno !=null && retorno.Count > 1 && pesquisaCliente.Cliente != null)
            {
                if (string.IsNullOrEmpty(pesquisaCliente.Chassi))
                    throw new BeltaroException("Foi encontrado mais de um endereço, necessario informar a placa para obter o endereço informado na nota.");

                var veiculo = ObterInformacoesVeiculo(empresa, revenda, pesquisaCliente.Chassi, 'S');
                retorno = _renaveModulo.ObterInformacoesClientePorCodigo((int)veiculo.Cliente);
                resultado = retorno[0];
            }
            else if (retorno != null && retorno.Count > 0)
            {
                resultado = retorno[0];
            }

            if (resultado is not null)
            {
                // The document is first formatted as a CPF and the postal code as a CEP. For
                // TipoDocumento "CNPJ", the document is then passed to FormataCNPJ as the last
                // step.
                resultado.Documento = _renaveModulo.FormataCPF(resultado.Documento);
                resultado.Cep = _renaveModulo.FormataCEP(resultado.Cep);
                // Numero takes the last run of digits in the street text: "RUA A, 123" gives
                // "123". The negative lookahead rejects any digit run that has another digit after
                // it.
                resultado.Numero = RegexExtensions.Match(resultado.Logradouro, @"(\d+)(?!.*\d)").Value;
                // [\w\W]+ matches every character, newlines included, from the start of the street
                // text to its end.
                resultado.Logradouro = RegexExtensions.Match(resultado.Logradouro, @"[\w\W]+").Value;
                // Removes the last non-word run followed by digits. In "RUA A, 123" the match is
                // ", 123", which leaves "RUA A", so the number extracted above is not repeated in
                // the street.
                resultado.Logradouro = RegexExtensions.Replace(resultado.Logradouro, @"(\W+\d+)(?!.*\W+\d+)", "");
                // Only trailing spaces are removed from the municipality name, which is later used
                // to look up its IBGE code.
                resultado.Municipio = resultado.Municipio.TrimEnd();
                if (resultado.TipoDocumento == "CNPJ")
                {
                    resultado.Documento = _renaveModulo.FormataCNPJ(resultado.Documento);
                }
            }

            return resultado ?? throw new BeltaroException("Cliente não encontrado.");
        }

        /// <summary>
        /// Metodo para obter as chaves da nota fiscal 
        /// </summary>
        public InformacoesNotaFiscal ObterChaveDaNota(int empresa, int revenda, InformacoesNotaSerie informacoesNotaSerie)
        {
            // Fills up to three invoice access keys: product, service and remittance. Each lookup
            // runs independently and only when both its series and its number are supplied;
            // skipped keys keep the value from the InformacoesNotaFiscal constructor.
            InformacoesNotaFiscal notaFiscal = new InformacoesNotaFiscal();

            string? sql = null;

            if (!string.IsNullOrEmpty(informacoesNotaSerie.SerieProduto) && informacoesNotaSerie.NotaProduto != null)
            {
                sql = @"SELECT
	                            fmc.NFE_CHAVE_ACESSO 
                            FROM
	                            FAT_MOVIMENTO_CAPA fmc
                         WHERE 
                            fmc.EMPRESA = :empresa 
                         AND 
                            fmc.REVENDA = :revenda 
                         AND 
                            fmc.SERIE_NOTA_FISCAL = :serie 
                         AND 
                            fmc.NUMERO_NOTA_FISCAL = :nota";

                // Each key lookup uses the same SQL text with a different series and number. The
                // filters are company, branch, series and number, without transaction type or
                // counter.
                notaFiscal.ChaveProduto = base.DbContext.ObterScalar<string>(sql, new { empresa, revenda, serie = informacoesNotaSerie.SerieProduto, nota = informacoesNotaSerie.NotaProduto });
            }

            if (!string.IsNullOrEmpty(informacoesNotaSerie.SerieServico) && informacoesNotaSerie.NotaServico != null)
            {
                sql = @"SELECT
	                            fmc.NFE_CHAVE_ACESSO 
                            FROM
	                            FAT_MOVIMENTO_CAPA fmc
                         WHERE 
                            fmc.EMPRESA = :empresa 
                         AND 
                            fmc.REVENDA = :revenda 
                         AND 
                            fmc.SERIE_NOTA_FISCAL = :serie 
                         AND 
                            fmc.NUMERO_NOTA_FISCAL = :nota";

                notaFiscal.ChaveServico = base.DbContext.ObterScalar<string>(sql, new { empresa, revenda, serie = informacoesNotaSerie.SerieServico, nota = informacoesNotaSerie.NotaServico });
            }


            if (!string.IsNullOrEmpty(informacoesNotaSerie.SerieRemessa) && informacoesNotaSerie.NotaRemessa != null)
            {
                sql = @"SELECT
	                            fmc.NFE_CHAVE_ACESSO 
                            FROM
	                            FAT_MOVIMENTO_CAPA fmc
                         WHERE 
                            fmc.EMPRESA = :empresa 
                         AND 
                            fmc.REVENDA = :revenda 
                         AND 
                            fmc.SERIE_NOTA_FISCAL = :serie 
                         AND 
                            fmc.NUMERO_NOTA_FISCAL = :nota";

                notaFiscal.ChaveRemessa = base.DbContext.ObterScalar<string>(sql, new { empresa, revenda, serie = informacoesNotaSerie.SerieRemessa, nota = informacoesNotaSerie.NotaRemessa });
            }

            return notaFiscal;
        }

        /// <summary>
        /// Metodo para verificar se o Chassi possui duplicidade
        /// </summary>
        public bool VerificaChassi(string chassi)
        {
            // Counts every VEI_VEICULO row with this exact chassis across all companies.
            string sql = @"SELECT 
	                        Count(VV.CHASSI) 
                        FROM
	                         VEI_VEICULO VV 	
                        WHERE 
	                        VV.CHASSI = :chassi";

            var retorno = base.DbContext.ObterScalar<int>(sql, new { chassi });

            // Only a count above one means a duplicate: 2 returns true, while 1 or 0 returns
            // false. Callers then require a vehicle code before they continue.
            return 1 < retorno;
        }

        /// <summary>
        /// Metodo para verificar se o veiculo já possui o IdRenave
        /// </summary>
        public bool VerificaSeVeiculoPossuiIDRenave(string chassi)
        {
            // Reads the IdRenave stored on the follow-up sheet for the chassis, from any company.
            string sql = @"SELECT
	                        ofs.ID_RENAVE 
                        FROM
	                        OFI_FICHA_SEGUIMENTO ofs 
                        WHERE
	                        ofs.CHASSI = :chassi";

            var retorno = base.DbContext.ObterScalar<int>(sql, new { chassi });

            // Only a positive IdRenave counts as present; 0 returns false.
            return 0 < retorno;
        }

        /// <summary>
        /// Metodo para atualizar que o chassi é inacabado
        /// </summary>
        public void AtualizaChassiParaInacabado(string chassi, int empresa, int revenda, char inacabado = 'S')
        {
            // The update is limited to the company, branch and chassis. The default 'S' marks the
            // vehicle unfinished, and TransferenciaEstoqueVindoDeITE passes 'N' to clear the mark.
            string atualiza = @"UPDATE OFI_FICHA_SEGUIMENTO 
                        SET VEI_INACABADO = :inacabado 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CHASSI = :chassi";

            base.DbContext.Execute(atualiza, new { empresa, revenda, chassi, inacabado });
        }

        /// <summary>
        /// Metodo para atualizar o idRenave Zero Km na transferência
        /// </summary>
        public void AtualizaIdRenaveZeroTransferencia(string chassi, int idTransferencia)
        {
            // Sets ID_TRANSFERENCIA on every VEI_VEICULO row with this chassis, in every company,
            // since only the chassis is filtered.
            string atualiza = @"UPDATE VEI_VEICULO 
                            SET ID_TRANSFERENCIA = :idTransferencia
                          WHERE CHASSI = :chassi";

            base.DbContext.Execute(atualiza, new { idTransferencia, chassi });
        }

        /// <summary>
        /// Metodo para atualizar o idRenave na ficha de seguimento
        /// </summary>
        public void AtualizaIdRenaveZeroFichaSeguimento(int idRenave, string chassi)
        {
            // Writes the remote Id to every follow-up sheet row with this chassis. Entry,
            // transfer, cancellation and ITE operations all store their returned Id this way.
            string atualiza = @"UPDATE OFI_FICHA_SEGUIMENTO 
                            SET ID_RENAVE = :idRenave
                          WHERE CHASSI = :chassi";

            base.DbContext.Execute(atualiza, new { idRenave, chassi });
        }

        /// <summary>
        /// Metodo para verificar se os campos de hodômetro e data de atualização se encontram preenchidos
        /// </summary>
        public void VerificaCamposFichaSeguimento(InformacoesVeiculoZero ficha)
        {
            // Both odometer fields must be present before any request that sends odometer data.
            // The messages point the user to the follow-up sheet screen where the fields are
            // edited.
            if (!ficha.QuilometragemHodometro.HasValue)
            {
                throw new BeltaroException(string.Format("Veículo não possui [{0}] definid{1} em Oficina - Ficha de Seguimento - Manutenção, aba [{2}].", "KM Atual", "a", "Dados do Veículo"));
            }

            if (!ficha.DataHoraMedHodometro.HasValue)
            {
                throw new BeltaroException(string.Format("Veículo não possui [{0}] definid{1} em Oficina - Ficha de Seguimento - Manutenção, aba [{2}].", "Data Atualização KM", "a", "Dados do Veículo"));
            }
        }

        /// <summary>
        /// Metodo para realizar entrada do veículo zero KM no estoque
        /// </summary>
        public string EntradaEmEstoque(int empresa, int revenda, int usuario, InformacaoEntrada informacaoEntrada)
        {
            // The variable named sql holds the branch's unfinished-vehicle flag, not a query. The
            // steps run in order: duplicate guard, remote pending check, unfinished guard, local
            // unfinished mark, local lookup, field check, remote entry, report cleanup, Id
            // write-back.
            char sql = ObterSeRevendaVendeInacabado(empresa, revenda);
            // The duplicate-chassis guard applies only when no vehicle code was given. With a
            // code, ObterInformacoesVeiculo filters by that code directly.
            if (string.IsNullOrEmpty(informacaoEntrada.Veiculo) && VerificaChassi(informacaoEntrada.Chassi))
            {
                throw new BeltaroException("Foi encontrado mais de um veículo com o mesmo Chassi " + informacaoEntrada.Chassi + ", informe o código do veículo e pesquise novamente.");
            }

            // The remote pending-entry list, filtered by chassis, must contain the vehicle. Its
            // first element alone decides whether the vehicle is finished.
            var pendentes = ConsultarVeiculosZeroKmPendentesEntradaEstoque(empresa, revenda, informacaoEntrada.Chassi);

            if (pendentes.Count == 0)
            {
                throw new BeltaroException("Veículo deve possuir o pré-cadastro na BIN pela montadora, e estar disponível na entrada pendente para que seja realizada a entrada.");
            }
            if (sql == 'N' && !pendentes[0].VeiculoAcabado)
            {
                throw new BeltaroException("Veículo é inacabado, habilite o parâmetro vende veículo inacabado no cadastro de empresa para poder realizar a entrada.");
            }
            // The local unfinished mark is written before the remote entry is sent, so it stays
            // set even if a later step throws.
            if (!pendentes[0].VeiculoAcabado)
            {
                AtualizaChassiParaInacabado(informacaoEntrada.Chassi, empresa, revenda);
            }

            var informacoesVeiculo = ObterInformacoesVeiculo(empresa, revenda, informacaoEntrada.Chassi, 'E', informacaoEntrada.Veiculo);

            VerificaCamposFichaSeguimento(informacoesVeiculo);

            string url = "/api/entradas-estoque-zero-km";

            RestRequest request = new(Method.POST);
            // The odometer reading comes from the local follow-up sheet, while both dates come
            // from the user's input. The product value is the invoice total minus the discount,
            // for example 100000 - 5000 = 95000.
            request.AddJsonBody(new
            {
                chassi = informacoesVeiculo.Chassi,
                chaveNotaFiscal = informacoesVeiculo.ChaveNotaFiscal,
                cpfOperador = informacaoEntrada.CpfOperador,
                dataEntrada = informacaoEntrada.DataEntrada.ToDate(),
                dataHoraRegistroMedicaoHodometro = informacaoEntrada.DataHoraMedHodrometro.ToDate(),
                quilometragemHodometro = informacoesVeiculo.QuilometragemHodometro,
                valorProduto = informacoesVeiculo.ValorCompra - informacoesVeiculo.Desconto

            });

            // The reply is parsed as RetornoModel, and its Id is stored below as the vehicle's
            // IdRenave.
            var responseParseado = JsonConvert.DeserializeObject<RetornoModel>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

            // Any report record already saved for the chassis is deleted after a successful entry.
            if (_renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, informacoesVeiculo.Chassi))
            {
                _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, informacoesVeiculo.Chassi);
            }

            AtualizaIdRenaveZeroFichaSeguimento(responseParseado.Id, informacoesVeiculo.Chassi);

            return "Entrada em estoque realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para realizar entrada do veículo zero KM no estoque em lote
        /// </summary>
        public string EntradaEmEstoqueLote(int empresa, int revenda, int usuario, string cpfOperador, string chassi, string veiculo)
        {
            // Batch variant of EntradaEmEstoque. Here the duplicate guard runs even when a vehicle
            // code is passed, and both dates are read from the local record instead of the user's
            // input.
            char sql = ObterSeRevendaVendeInacabado(empresa, revenda);
            if (VerificaChassi(chassi))
            {
                throw new BeltaroException("Foi encontrado mais de um veículo com o mesmo Chassi " + chassi + ", será necessário fazer manualmente no Solicitar Entrada.");
            }

            var pendentes = ConsultarVeiculosZeroKmPendentesEntradaEstoque(empresa, revenda, chassi);

            if (sql == 'N' && !pendentes[0].VeiculoAcabado)
            {
                throw new BeltaroException("Veículo é inacabado, habilite o parâmetro vende veículo inacabado no cadastro de empresa para poder realizar a entrada.");
            }
            if (!pendentes[0].VeiculoAcabado)
            {
                AtualizaChassiParaInacabado(chassi, empresa, revenda);
            }

            // Exceptions from the steps above this block reach the caller unchanged. Every
            // exception inside it is re-wrapped with the chassis in the message, so one failure in
            // a batch can be traced to its vehicle.
            try
            {
                var informacoesVeiculo = ObterInformacoesVeiculo(empresa, revenda, chassi, 'E', veiculo);

                VerificaCamposFichaSeguimento(informacoesVeiculo);

                string url = "/api/entradas-estoque-zero-km";

                RestRequest request = new(Method.POST);
                request.AddJsonBody(new
                {
                    chassi = informacoesVeiculo.Chassi,
                    chaveNotaFiscal = informacoesVeiculo.ChaveNotaFiscal,
                    cpfOperador = cpfOperador,
                    dataEntrada = informacoesVeiculo.DataEntradaEstoque.Value.Date,
                    dataHoraRegistroMedicaoHodometro = informacoesVeiculo.DataHoraMedHodometro.Value.Date,
                    quilometragemHodometro = informacoesVeiculo.QuilometragemHodometro,
                    valorProduto = informacoesVeiculo.ValorCompra - informacoesVeiculo.Desconto
                });

                RetornoModel responseParseado = JsonConvert.DeserializeObject<RetornoModel>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

                if (_renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, informacoesVeiculo.Chassi))
                {
                    _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, informacoesVeiculo.Chassi);
                }

                AtualizaIdRenaveZeroFichaSeguimento(responseParseado.Id, informacoesVeiculo.Chassi);

                return "Entrada em estoque realizada com sucesso para o chassi " + chassi + "!";
            }
            catch (System.Exception e)
            {
                // The catch also receives BeltaroException, so messages from inner checks are
                // embedded in this new message.
                throw new BeltaroException($"Ocorreu o Erro: {e.Message} para o Chassi {chassi}.");
            }
        }

        /// <summary>
        /// Metodo para Rejeitar a entrada em estoque zero km
        /// </summary>
        public string RejeitarEntradaEmEstoque(int empresa, int revenda, string chassi, string motivoRejeicao, string cpfOperador)
        {
            // Sends the rejection and ignores the reply body. Whether an error reply throws
            // depends on RequestRenave's default error handling.
            string url = "/api/rejeicoes-zero-km";

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                cpfOperador,
                chassi,
                motivoRejeicao
            });

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            
            return "Entrada em estoque rejeitada com sucesso!";
        }

        /// <summary>
        /// Metodo para efetuar a devolução para montadora.
        /// </summary>
        public string DevolucaoParaMontadora(int empresa, int revenda, string chassi, string cpfOperador, string motivoDevolucao = "DEVOLUCAO_MONTADORA_FINS_DE_TRANSFORMACAO")
        {
            // The 'S' lookup requires a finalized exit invoice at this company and branch and a
            // recorded IdRenave. Its invoice key and IdRenave go into the return request, dated
            // today.
            var infoVeiculo = ObterInformacoesVeiculo(empresa, revenda, chassi, 'S');

            string url = "/api/devolucoes-montadora-veiculo-zero-km";

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                chaveNotaFiscal = infoVeiculo.ChaveNotaFiscal,
                cpfOperador = cpfOperador,
                dataDevolucao = DateTime.Now.Date,
                idRenave = infoVeiculo.IdRenave,
                motivo = motivoDevolucao
            });

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));

            // The chassis' approval record is deleted only after the remote return call returns.
            renaveProcessoAprovacao.DeletarAprovacao(empresa, revenda, chassi);
            return "Devolução para montadora efetuada com sucesso!";
        }

        /// <summary>
        /// Metodo para consultar o PDF do ATPV, para verificar se existe, e para poder liberar a impressão do mesmo.
        /// </summary>
        public string ConsultarPdfDoAtpv(int empresa, int revenda, string chassi)
        {
            // A GET with the chassis as query parameter. The reply's PdfAtpvBase64 is returned
            // as-is, without decoding.
            string url = "/api/pdf-atpv";

            RestRequest request = new(Method.GET);
            request.AddParameter("chassi", chassi);

            var response = JsonConvert.DeserializeObject<RetornoAtpvModel>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

            // A null reply or an empty base64 field both throw the same message.
            if (response == null || string.IsNullOrEmpty(response.PdfAtpvBase64))
            {
                throw new BeltaroException("Não foi possível consultar o ATPV do veículo.");
            }

            return response.PdfAtpvBase64;
        }

        /// <summary>
        /// Metodo para realizar a autorização de tranferência do veículo
        /// </summary>
        public string AutorizaTransferencia(int empresa, int revenda, int usuario, AutorizacaoTransferencia autorizacaoTransferencia)
        {
            // The stock query is used only as a guard and its result is discarded. Any failure,
            // including a chassis not in the "CONFIRMADO" state, is replaced by the custom
            // message.
            ConsultaEstoque(empresa, revenda, new PesquisaEstoqueZero() { Chassi = autorizacaoTransferencia.Chassi, EstadoEstoque = "CONFIRMADO" }, "Chassi " + autorizacaoTransferencia.Chassi + " não esta como confirmado.");

            string url = "/api/autorizacoes-transferencias-veiculo-zero-km";

            // Reads invoice and IdRenave data for the chassis. With
            // ParaCancelamentoDeTransferencia set, the entry-invoice path is used instead of the
            // outgoing-transaction query.
            var informacoesVeiculoZero = ObterInformacoesVeiculoParaAutorizacaoTranferencia(new PesquisaAutorizacaoTransferencia { Empresa = empresa, Revenda = revenda, Chassi = autorizacaoTransferencia.Chassi, ParaCancelamentoDeTransferencia = autorizacaoTransferencia.ParaCancelamentoDeTransferencia });

            // The (int) cast requires IdRenave to have a value. A null throws
            // InvalidOperationException before any request is sent.
            renaveProcessoAprovacao.VerificaProcessoAprovacao(empresa, revenda, autorizacaoTransferencia.Chassi, null, EnumRenaveZeroUsado.ZeroUsado.ObterDescricao(), (int)informacoesVeiculoZero.IdRenave);

            RestRequest request = new(Method.POST);

            request.AddJsonBody(new
            {
                cnpjRevendaDestino = autorizacaoTransferencia.CnpjDestino,
                cpfOperador = autorizacaoTransferencia.CpfOperador,
                idRenave = informacoesVeiculoZero.IdRenave,
                valorVenda = autorizacaoTransferencia.Valor,
                modoCancelar = autorizacaoTransferencia.ParaCancelamentoDeTransferencia
            });

            string response;
            // When VerificaCNPJ returns false for the destination, the transfer goes through the
            // billed sequence. A billing control row is created only if no report record exists
            // yet. A code 99 entry is then saved, the request is sent with billing, and the
            // situation is set to 4 afterwards.
            if (!_renaveModulo.VerificaCNPJ(autorizacaoTransferencia.CnpjDestino, empresa))
            {
                if (!_renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, autorizacaoTransferencia.Chassi))
                {
                    _renaveModulo.ControleBilhetagem(empresa, revenda, autorizacaoTransferencia.Chassi, null, null, "T");
                }
                _renaveRelatorioModulo.GravarEntrada(empresa, revenda, autorizacaoTransferencia.Chassi, 99, null, usuario, informacoesVeiculoZero.IdRenave, null, transferencia: 'S');

                // This call passes the chassis, so a failed call undoes the chassis' code 99 entry,
                // unlike the same-company path below, which uses the defaults.
                response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda), verificarErro: true, usaBilhetagem: true, chassi: autorizacaoTransferencia.Chassi);

                _renaveRelatorioModulo.AtualizaSituacao(empresa, revenda,usuario,4 , autorizacaoTransferencia.Chassi, null, DateTime.Now.Date);
            }
            else
            {
                response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            }

            // The authorization Id is stored as ID_TRANSFERENCIA on every vehicle row for the
            // chassis, and the approval record's exit mark is set to 'S'.
            var responseParseado = JsonConvert.DeserializeObject<RetornoAutorizaTransferenciaModel>(response);

            AtualizaIdRenaveZeroTransferencia(autorizacaoTransferencia.Chassi, responseParseado.Id);
            renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, autorizacaoTransferencia.Chassi, null, 'S');
            return "Autorização de transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para cancelar a autorização de transferência
        /// </summary>
        public string CancelarAutorizacaoDeTransferencia(int empresa, int revenda, int usuario, string chassi, int idAutorizacao, string cpfOperador)
        {
            // The endpoint is chosen by the vehicle's unfinished flag: unfinished vehicles use the
            // ITE cancellation route. Both routes receive the same body of operator CPF and
            // authorization Id.
            bool veiInacabado = _renaveModulo.VerificaSeChassiEInacabado(chassi, empresa, revenda);

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                cpfOperador,
                idAutorizacao
            });

            if (veiInacabado)
            {
                string url = "/api/cancelamentos-autorizacoes-transferencias-para-ite";
                _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            }
            else
            {
                string url = "/api/cancelamentos-autorizacoes-transferencias-veiculo-zero-km";
                _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            }
            
            // The local cleanup runs only after the remote cancellation returns. The billing row
            // is marked cancelled ('C') for type "T", the report entry is deleted, and the
            // approval exit mark is reset to 'N'.
            _renaveModulo.ControleBilhetagem(empresa, revenda, chassi, null, 'C', "T");

            _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, chassi);

            renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, chassi, null, 'N');

            return "Autorização de transferência cancelada com sucesso!";
        }

        /// <summary>
        /// Metodo para realizar a transferencia entre estabelecimentos
        /// </summary>
        public string RealizaTransferenciaEstabelecimento(int empresa, int revenda, int usuario, InformacaoTransferencia transferencia)
        {
            // The local invoice must be the vehicle's finalized entry invoice with the given
            // number and series, and it must have odometer data. Both are checked before any
            // remote call.
            InformacoesVeiculoZero informacoesVeiculo = ObterInformacoesVeiculoParaTranferenciaEstabelecimento(empresa, revenda, transferencia.Chassi, transferencia.Serie, transferencia.Nota);
            VerificaCamposFichaSeguimento(informacoesVeiculo);

            // All remote transfer authorizations for the chassis are fetched with no state filter.
            // ValidaAutorizacao reduces that list to the single authorization Id sent below.
            var responseParseado = ConsultarDadosTransferencia(empresa, revenda, transferencia.Chassi, null);

            int autorizacao = _renaveModulo.ValidaAutorizacao(responseParseado);

            string url = "/api/transferencias-entre-estabelecimentos-veiculo-zero-km";

            RestRequest request = new(Method.POST);
            // The invoice key sent is the one supplied by the caller, not the one read locally.
            // Convert.ToDateTime is safe on the nullable odometer date because
            // VerificaCamposFichaSeguimento already required it.
            request.AddJsonBody(new
            {
                chaveNotaFiscal = transferencia.ChaveNotaFiscal,
                cpfOperador = transferencia.CpfOperador,
                dataHoraRegistroMedicaoHodometro = Convert.ToDateTime(informacoesVeiculo.DataHoraMedHodometro).Date,
                dataTransferencia = transferencia.DataTransferencia.ToDate(),
                idAutorizacao = autorizacao,
                quilometragemHodometro = informacoesVeiculo.QuilometragemHodometro,
                valorProduto = informacoesVeiculo.ValorCompra - informacoesVeiculo.Desconto
            });

            var response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));

            var responseJson = JsonConvert.DeserializeObject<RetornoModel>(response);

            // The reply's Id replaces the IdRenave on the follow-up sheet for the transferred
            // chassis.
            AtualizaIdRenaveZeroFichaSeguimento(responseJson.Id, transferencia.Chassi);

            return "Transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para realizar a transferencia para o mesmo CNPJ
        /// </summary>
        public string RealizaTransferenciaFilial(int empresa, int revenda, int usuario, InformacaoTransferencia transferencia)
        {
            // Uses the same endpoint, body and write-back as RealizaTransferenciaEstabelecimento.
            // Only the local lookup differs: it is transaction-based, the invoice filters are
            // optional, and no CpfCnpj is read.
            InformacoesVeiculoZero informacoesVeiculo = ObterInformacoesVeiculoParaTranferenciaFilial(empresa, revenda, transferencia.Chassi, transferencia.Serie, transferencia.Nota);
            VerificaCamposFichaSeguimento(informacoesVeiculo);

            var responseParseado = ConsultarDadosTransferencia(empresa, revenda, transferencia.Chassi, null);

            int autorizacao = _renaveModulo.ValidaAutorizacao(responseParseado);

            string url = "/api/transferencias-entre-estabelecimentos-veiculo-zero-km";

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                chaveNotaFiscal = transferencia.ChaveNotaFiscal,
                cpfOperador = transferencia.CpfOperador,
                dataHoraRegistroMedicaoHodometro = Convert.ToDateTime(informacoesVeiculo.DataHoraMedHodometro).Date,
                dataTransferencia = transferencia.DataTransferencia.ToDate(),
                idAutorizacao = autorizacao,
                quilometragemHodometro = informacoesVeiculo.QuilometragemHodometro,
                valorProduto = informacoesVeiculo.ValorCompra - informacoesVeiculo.Desconto
            });

            var response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));

            var responseJson = JsonConvert.DeserializeObject<RetornoModel>(response);

            AtualizaIdRenaveZeroFichaSeguimento(responseJson.Id, transferencia.Chassi);

            return "Transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para processar a saída
        /// </summary>
        public void ProcessaSaida(int empresa, int revenda, int usuario, int tipo, string url, RestRequest request, SaidaZeroModel informacoesSaida)
        {
            // Shared tail of the stock exits; the order of steps matters. A billing control row is
            // created only when no report record exists. A code 99 entry is saved, the request is
            // sent with error checking and billing tied to the chassis, and then the situation and
            // approval mark are updated. If the request throws, the last two updates do not run.
            if (!_renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, informacoesSaida.Chassi))
            {
                _renaveModulo.ControleBilhetagem(empresa, revenda, informacoesSaida.Chassi, null, null, "S");
            }

            _renaveRelatorioModulo.GravarEntrada(empresa, revenda, informacoesSaida.Chassi, 99, null, usuario, informacoesSaida.IdRenave, null, transferencia: 'S');

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda), verificarErro: true, usaBilhetagem: true, chassi: informacoesSaida.Chassi);

            // tipo is the situation code written to the report: callers pass 3 for a sale and 11
            // for a renewal exit.
            _renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, tipo, informacoesSaida.Chassi, null, DateTime.Now.Date);
            renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, informacoesSaida.Chassi, null, 'S');
        }

        /// <summary>
        /// Metodo para realizar a saida de estoque com o veiculo Zero KM
        /// </summary>
        public string RealizaSaidaDeEstoque(int empresa, int revenda, int usuario, string cpfOperador, SaidaZeroModel informacoesSaida)
        {
            // The branch flag and the vehicle's unfinished flag are read first. Both checks
            // further down and the choice between the two endpoints depend on them.
            char revendaVendeInacabado = ObterSeRevendaVendeInacabado(empresa, revenda);
            bool veiInacabado = ObterVeiculoInacabado(empresa, revenda, informacoesSaida.Chassi);

            // The remote stock must show the chassis as "CONFIRMADO". The result is discarded; any
            // failure becomes the custom message.
            ConsultaEstoque(empresa, revenda, new PesquisaEstoqueZero() { Chassi = informacoesSaida.Chassi, EstadoEstoque = "CONFIRMADO" }, "Chassi " + informacoesSaida.Chassi + " não esta como confirmado.");

            // IdRenave must be present before the approval check casts it to int.
            if (!informacoesSaida.IdRenave.HasValue)
            {
                throw new BeltaroException("IdRenave não informado.");
            }
            // The non-short-circuit & evaluates both operands; with bool values the result equals
            // &&. An unfinished vehicle is rejected when the branch flag is 'N'.
            if ((revendaVendeInacabado == 'N' & veiInacabado))
            {
                throw new BeltaroException("Veículo é inacabado, para realizar saída é necessário habilitar o parâmetro de “veículo inacabado” no cadastro empresa e revenda.");
            }
            if (string.IsNullOrEmpty(informacoesSaida.Veiculo) && VerificaChassi(informacoesSaida.Chassi))
            {
                throw new BeltaroException("Foi encontrado mais de um veículo com o mesmo Chassi " + informacoesSaida.Chassi + ", informe o código do veículo e pesquise novamente.");
            }
            // Runs the approval-process check for this chassis and IdRenave before any address
            // lookup or request.
            renaveProcessoAprovacao.VerificaProcessoAprovacao(empresa, revenda, informacoesSaida.Chassi, null, EnumRenaveZeroUsado.ZeroUsado.ObterDescricao(), (int)informacoesSaida.IdRenave);

            RestRequest request = new(Method.POST);
            // The municipality name and UF are resolved to a code, and ValidaMunicipio returns the
            // value sent as codigoIBGE. The company e-mail goes in the top-level email field,
            // while the buyer's e-mail goes inside compradorDaSaida.
            var resultado = _renaveModulo.ObterCodigoMunicipio(empresa, revenda, informacoesSaida.Municipio, informacoesSaida.Uf);

            var municipio = _renaveModulo.ValidaMunicipio(resultado, informacoesSaida.Municipio);
            var emailEmpresa = _renaveModulo.InformacoesEMAILEmpresa(empresa, revenda);

            // An unfinished vehicle on a branch with flag 'S' uses the unfinished-exit endpoint,
            // whose body also carries the leasing flag. Every other case, including a flag other
            // than 'S' or 'N', falls through to the zero-km body without leasing.
            if (revendaVendeInacabado == 'S' & veiInacabado)
            {
                request.AddJsonBody(new
                {
                    chaveNotaFiscal = informacoesSaida.ChaveNotaFiscal,
                    compradorDaSaida = new
                    {
                        email = informacoesSaida.Email,
                        endereco = new
                        {
                            bairro = informacoesSaida.Bairro,
                            cep = informacoesSaida.Cep,
                            codigoIBGE = municipio,
                            complemento = informacoesSaida.Complemento,
                            logradouro = informacoesSaida.TipoVia + " " + informacoesSaida.Logradouro,
                            numero = informacoesSaida.Numero.ToString()
                        },
                        nome = informacoesSaida.Nome,
                        numeroDocumento = informacoesSaida.Documento,
                        tipoDocumento = informacoesSaida.TipoDocumento
                    },
                    cpfOperador = cpfOperador,
                    dataSaida = informacoesSaida.DataVenda.ToDate(),
                    email = emailEmpresa,
                    idRenave = informacoesSaida.IdRenave,
                    leasing = informacoesSaida.Leasing == "SIM" ? true : false,
                    valorVenda = informacoesSaida.ValorVenda
                });
                string url = "/api/saidas-estoque-veiculo-inacabado";
                ProcessaSaida(empresa, revenda,usuario, 3 , url, request, informacoesSaida);
                return "Saída de estoque inacabado realizada com sucesso!";
            }

            // The street line joins the street type and the name with one space, for example "RUA"
            // and "DAS FLORES" give "RUA DAS FLORES". Numero is sent as text.
            request.AddJsonBody(new
            {
                chaveNotaFiscal = informacoesSaida.ChaveNotaFiscal,
                compradorDaSaida = new
                {
                    email = informacoesSaida.Email,
                    endereco = new
                    {
                        bairro = informacoesSaida.Bairro,
                        cep = informacoesSaida.Cep,
                        codigoIBGE = municipio,
                        complemento = informacoesSaida.Complemento,
                        logradouro = informacoesSaida.TipoVia + " " + informacoesSaida.Logradouro,
                        numero = informacoesSaida.Numero.ToString()
                    },
                    nome = informacoesSaida.Nome,
                    numeroDocumento = informacoesSaida.Documento,
                    tipoDocumento = informacoesSaida.TipoDocumento
                },
                cpfOperador = cpfOperador,
                dataSaida = informacoesSaida.DataVenda.ToDate(),
                email = emailEmpresa,
                idRenave = informacoesSaida.IdRenave,
                valorVenda = informacoesSaida.ValorVenda
            });
            string url1 = "/api/saidas-estoque-veiculo-zero-km";
            ProcessaSaida(empresa, revenda, usuario, 3 , url1, request, informacoesSaida);
            return "Saída de estoque realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para realizar a saida para renovar do veículo Zero KM
        /// </summary>
        public string RealizaSaidaRenovar(int empresa, int revenda, int usuario, string cpfOperador, SaidaZeroModel informacoesSaida)
        {
            // Same flow as RealizaSaidaDeEstoque, plus three required renewal fields. There is no
            // separate IdRenave presence check; a null IdRenave throws at the (int) cast in the
            // approval call.
            char revendaVendeInacabado = ObterSeRevendaVendeInacabado(empresa, revenda);
            bool veiInacabado = ObterVeiculoInacabado(empresa, revenda, informacoesSaida.Chassi);

            ConsultaEstoque(empresa, revenda, new PesquisaEstoqueZero() { Chassi = informacoesSaida.Chassi, EstadoEstoque = "CONFIRMADO" }, "Chassi " + informacoesSaida.Chassi + " não esta como confirmado.");

            // The chassis, plate and renavam of the vehicle received in exchange must all be
            // non-empty. Each missing field throws its own message before any remote call.
            if (string.IsNullOrEmpty(informacoesSaida.ChassiRenovar))
            {
                throw new BeltaroException("Chassi renovar deve se preenchido.");
            }
            if (string.IsNullOrEmpty(informacoesSaida.PlacaRenovar))
            {
                throw new BeltaroException("Placa renovar deve se preenchido.");
            }
            if (string.IsNullOrEmpty(informacoesSaida.RenavamRenovar))
            {
                throw new BeltaroException("Renavam renovar deve se preenchido.");
            }
            if ((revendaVendeInacabado == 'N' & veiInacabado))
            {
                throw new BeltaroException("Veículo é inacabado, para realizar saída é necessário habilitar o parâmetro de “veículo inacabado” no cadastro empresa e revenda.");
            }
            if (string.IsNullOrEmpty(informacoesSaida.Veiculo) && VerificaChassi(informacoesSaida.Chassi))
            {
                throw new BeltaroException("Foi encontrado mais de um veículo com o mesmo Chassi " + informacoesSaida.Chassi + ", informe o código do veículo e pesquise novamente.");
            }
            renaveProcessoAprovacao.VerificaProcessoAprovacao(empresa, revenda, informacoesSaida.Chassi, null, EnumRenaveZeroUsado.ZeroUsado.ObterDescricao(), (int)informacoesSaida.IdRenave);

            RestRequest request = new(Method.POST);

            var resultado = _renaveModulo.ObterCodigoMunicipio(empresa, revenda, informacoesSaida.Municipio, informacoesSaida.Uf);

            var municipio = _renaveModulo.ValidaMunicipio(resultado, informacoesSaida.Municipio);
            var emailEmpresa = _renaveModulo.InformacoesEMAILEmpresa(empresa, revenda);

            if (revendaVendeInacabado == 'S' & veiInacabado)
            {
                // The renewal bodies set entrarEmEstoque to true and send the traded-in vehicle as
                // a one-element veiculoEstoqueParaRenovar array. Both renewal endpoints record
                // situation 11.
                request.AddJsonBody(new
                {
                    chaveNotaFiscal = informacoesSaida.ChaveNotaFiscal,
                    compradorDaSaida = new
                    {
                        email = informacoesSaida.Email,
                        endereco = new
                        {
                            bairro = informacoesSaida.Bairro,
                            cep = informacoesSaida.Cep,
                            codigoIBGE = municipio,
                            complemento = informacoesSaida.Complemento,
                            logradouro = informacoesSaida.TipoVia + " " + informacoesSaida.Logradouro,
                            numero = informacoesSaida.Numero.ToString()
                        },
                        nome = informacoesSaida.Nome,
                        numeroDocumento = informacoesSaida.Documento,
                        tipoDocumento = informacoesSaida.TipoDocumento
                    },
                    cpfOperador = cpfOperador,
                    dataSaida = informacoesSaida.DataVenda.ToDate(),
                    email = emailEmpresa,
                    entrarEmEstoque = true,
                    idRenave = informacoesSaida.IdRenave,
                    leasing = informacoesSaida.Leasing == "SIM" ? true : false,
                    valorVenda = informacoesSaida.ValorVenda,
                    veiculoEstoqueParaRenovar = new[]{
                        new {
                            chassi = informacoesSaida.ChassiRenovar,
                            placa = informacoesSaida.PlacaRenovar,
                            renavam = informacoesSaida.RenavamRenovar
                        }
                    }
                });
                string url = "/api/saidas-estoque-veiculo-inacabado-renovar";
                ProcessaSaida(empresa, revenda, usuario, 11, url, request, informacoesSaida);
                return "Saída de estoque renovar inacabado realizada com sucesso!";
            }

            request.AddJsonBody(new
            {
                chaveNotaFiscal = informacoesSaida.ChaveNotaFiscal,
                compradorDaSaida = new
                {
                    email = informacoesSaida.Email,
                    endereco = new
                    {
                        bairro = informacoesSaida.Bairro,
                        cep = informacoesSaida.Cep,
                        codigoIBGE = municipio,
                        complemento = informacoesSaida.Complemento,
                        logradouro = informacoesSaida.TipoVia + " " + informacoesSaida.Logradouro,
                        numero = informacoesSaida.Numero.ToString()
                    },
                    nome = informacoesSaida.Nome,
                    numeroDocumento = informacoesSaida.Documento,
                    tipoDocumento = informacoesSaida.TipoDocumento
                },
                cpfOperador = cpfOperador,
                dataSaida = informacoesSaida.DataVenda.ToDate(),
                email = emailEmpresa,
                entrarEmEstoque = true,
                idRenave = informacoesSaida.IdRenave,
                valorVenda = informacoesSaida.ValorVenda,
                veiculoEstoqueParaRenovar = new[]{
                    new {
                        chassi = informacoesSaida.ChassiRenovar,
                        placa = informacoesSaida.PlacaRenovar,
                        renavam = informacoesSaida.RenavamRenovar
                    }
                }
            });
            string url1 = "/api/saidas-estoque-veiculo-zero-km-renovar";
            ProcessaSaida(empresa,revenda,usuario, 11, url1, request, informacoesSaida);
            return "Saída de estoque renovar realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para cancelar a saida de estoque feita pelo Zero KM
        /// </summary>
        public string CancelarSaidaDeEstoque(int empresa, int revenda, int usuario, InformacaoCancelarSaida cancelarSaida)
        {
            // The endpoint is chosen by the vehicle's unfinished flag; both receive the operator,
            // today's date and the stock Id to cancel.
            bool veiInacabado = _renaveModulo.VerificaSeChassiEInacabado(cancelarSaida.Chassi, empresa, revenda);

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                cpfOperador = cancelarSaida.CpfOperador,
                dataCancelamentoSaida = DateTime.Now.Date,
                idEstoque = cancelarSaida.idEstoque
            });
            string response;
            if (veiInacabado)
            {
                string url = "/api/cancelamentos-saidas-estoque-veiculo-inacabado";
                response = _renaveModulo.RequestRenave(empresa, revenda,url, request, _renaveModulo.CarregarCertificado(empresa,revenda));
            }
            else
            {
                string url = "/api/cancelamentos-saida-estoque-zero-km";
                response = _renaveModulo.RequestRenave(empresa, revenda,url, request, _renaveModulo.CarregarCertificado(empresa,revenda));
            }

            // The reply's Id and chassis update both the follow-up sheet and the approval record.
            // The billing row is then marked cancelled for type "S", and the report and approval
            // records for the requested chassis are deleted.
            var responseParseado = JsonConvert.DeserializeObject<RetornoModel>(response);
            AtualizaIdRenaveZeroFichaSeguimento(responseParseado.Id, responseParseado.Chassi);
            renaveProcessoAprovacao.AtualizaIDRenave(empresa, revenda, responseParseado.Id, responseParseado.Chassi);
            _renaveModulo.ControleBilhetagem(empresa, revenda, cancelarSaida.Chassi, null, 'C', "S");
            _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, cancelarSaida.Chassi);
            renaveProcessoAprovacao.DeletarAprovacao(empresa, revenda, cancelarSaida.Chassi);
            return "Cancelamento de saída de estoque realizado com sucesso!";
        }

        /// <summary>
        /// Metodo para consulta o estoque do veiculo Zero KM
        /// </summary>
        public List<MostrarEstoque> ConsultaEstoque(int empresa, int revenda, PesquisaEstoqueZero pesquisaEstoque, string msg = null)
        {
            // Queries the remote stock and converts it through CarregaEstoqueZero. Every
            // exception, including one from the conversion, is re-thrown as BeltaroException, and
            // msg, when given, replaces the original text.
            try
            {
                string url = "/api/estoques";

                RestRequest request = new(Method.GET);
                string? dataHoraRegistroEntradaInicial = null;
                string? dataHoraRegistroEntradaFinal = null;
                string? dataHoraRegistroSaidaInicial = null;
                string? dataHoraRegistroSaidaFinal = null;

                // Start dates are sent as "yyyy-MM-ddT00:00" and end dates as "yyyy-MM-ddT23:59",
                // so an inclusive day range covers whole days. Unset bounds stay null.
                if (pesquisaEstoque.DataEntradaInicial != null)
                {
                    dataHoraRegistroEntradaInicial = pesquisaEstoque.DataEntradaInicial.Value.ToString("yyyy-MM-ddT00:00");
                }
                if (pesquisaEstoque.DataEntradaFinal != null)
                {
                    dataHoraRegistroEntradaFinal = pesquisaEstoque.DataEntradaFinal.Value.ToString("yyyy-MM-ddT23:59");
                }
                if (pesquisaEstoque.DataSaidaInicial != null)
                {
                    dataHoraRegistroSaidaInicial = pesquisaEstoque.DataSaidaInicial.Value.ToString("yyyy-MM-ddT00:00");
                }
                if (pesquisaEstoque.DataSaidaFinal != null)
                {
                    dataHoraRegistroSaidaFinal = pesquisaEstoque.DataSaidaFinal.Value.ToString("yyyy-MM-ddT23:59");
                }

                // All six parameters are added even when their value is null; the chassis and
                // state come straight from the search object.
                request.AddParameter("chassi", pesquisaEstoque.Chassi);
                request.AddParameter("estadoEstoque", pesquisaEstoque.EstadoEstoque);
                request.AddParameter("dataHoraRegistroEntradaInicial", dataHoraRegistroEntradaInicial);
                request.AddParameter("dataHoraRegistroEntradaFinal", dataHoraRegistroEntradaFinal);
                request.AddParameter("dataHoraRegistroSaidaInicial", dataHoraRegistroSaidaInicial);
                request.AddParameter("dataHoraRegistroSaidaFinal", dataHoraRegistroSaidaFinal);

                var response = JsonConvert.DeserializeObject<List<ConsultaEstoqueRetorno>>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

                return _renaveModulo.CarregaEstoqueZero(empresa, revenda, response);
            }
            catch (Exception e)
            {
                if (msg == null)
                {
                    throw new BeltaroException(e.Message);
                }
                else
                {
                    throw new BeltaroException(msg);
                }
            }


        }

        /// <summary>
        /// Metodo para consulta os dados da transferência do veículo Zero KM
        /// </summary>
        public List<RetornoDadosTransferenciaModel> ConsultarDadosTransferencia(int empresa, int revenda, string chassi, string? estadoAutorizacao)
        {
            // Returns every remote transfer authorization for the chassis. Both transfer methods
            // here pass null for estadoAutorizacao and let ValidaAutorizacao pick the entry.
            string url = "/api/autorizacoes-transferencias";

            RestRequest request = new(Method.GET);

            request.AddParameter("chassi", chassi);
            request.AddParameter("estadoAutorizacao", estadoAutorizacao);

            var response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));

            var responseParseado = JsonConvert.DeserializeObject<List<RetornoDadosTransferenciaModel>>(response);

            return responseParseado;
        }

        /// <summary>
        /// Metodo para consulta os veiculos Zero KM que estão pendente de entrada em estoque
        /// </summary>
        public List<VeiculosPendentesEntradaEstoqueModel> ConsultarVeiculosZeroKmPendentesEntradaEstoque(int empresa, int revenda, string? chassi)
        {
            // A null chassis is still passed to the request. The reply list is returned after a
            // display label is set on each item.
            string url = "/api/veiculos-zero-km-pendentes-entrada-estoque";

            RestRequest request = new(Method.GET);
            request.AddParameter("chassi", chassi);

            var response = JsonConvert.DeserializeObject<List<VeiculosPendentesEntradaEstoqueModel>>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa,revenda)));

            foreach(var pendentes in response)
            {
                // EntradaVeiculo is only a display label derived from VeiculoAcabado. The entry
                // methods decide using VeiculoAcabado itself.
                pendentes.EntradaVeiculo = "ACABADO";
                if (!pendentes.VeiculoAcabado) pendentes.EntradaVeiculo = "INACABADO";
            }

            return response;
        }

        /// <summary>
        /// Metodo para cancelar a entrada em estoque zero km.
        /// </summary>
        public string CancelarEntradaEstoqueZero(int empresa, int revenda, string chassi, string cpfOperador, int idEstoque)
        {
            // Cancels a remote entry by stock Id, dated today. The approval record for the chassis
            // is deleted only after the call returns.
            string url = $"/api/cancelamentos-entrada-estoque-zero-km";

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                cpfOperador = cpfOperador,
                dataCancelamentoEntrada = DateTime.Now.Date,
                idEstoque = idEstoque
            });
            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            renaveProcessoAprovacao.DeletarAprovacao(empresa, revenda, chassi);
            return "Entrada em estoque cancelada.";
        }

        /// <summary>
        /// Metodo para cancelar a rejeição da entrada em estoque zero km.
        /// </summary>
        public string CancelarRejeicoesVeiculoZero(int empresa, int revenda, string chassi, string cpfOperador)
        {
            // Cancels a previous rejection by chassis and operator; the reply body is not read.
            string url = "/api/cancelamentos-rejeicoes-veiculo-zero-km";
            
            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                chassi = chassi,
                cpfOperador = cpfOperador
            });

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            return "Rejeição cancelada com sucesso.";
        }

        /// <summary>
        /// Metodo para enviar a autorização de transferencia de estoque de Zero KM para maxi posto ITE.
        /// </summary>
        public string EnviaAutorizacaoTransferenciaEstoqueParaITE(int empresa, int revenda, TransferenciaITE autorizacaoTransferencia)
        {

            // Authorizes moving stock to an ITE destination. Leasing is sent as true only for the
            // exact text "SIM".
            string url = "/api/autorizacoes-transferencias-para-ite";
            RestRequest request = new(Method.POST);

            request.AddJsonBody(new
            {
                cnpjIteDestino = autorizacaoTransferencia.CnpjIteDestino,
                cpfOperador = autorizacaoTransferencia.CpfOperador,
                idEstoqueOrigem = autorizacaoTransferencia.IdEstoqueOrigem,
                valorProduto = autorizacaoTransferencia.ValorProduto,
                leasing = autorizacaoTransferencia.Leasing == "SIM" ? true : false
            });

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            return "Autorização de transferencia de estoque realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para realizar a transferencia de estoque de Zero KM vindo de maxi posto ITE.
        /// </summary>
        public string TransferenciaEstoqueVindoDeITE(int empresa, int revenda, TransferenciaITE transferenciaVindoDeITE)
        {
            // The three invoice keys (product, remittance, service) are sent as supplied, together
            // with the odometer reading, date and authorization Id.
            string url = "/api/transferencias-estoque-vindo-de-ite";

            RestRequest request = new(Method.POST);

            request.AddJsonBody(new
            {
                chaveNotaFiscalProduto = transferenciaVindoDeITE.ChaveNotaFiscalProduto,
                chaveNotaFiscalRemessa = transferenciaVindoDeITE.ChaveNotaFiscalRemessa,
                chaveNotaFiscalServico = transferenciaVindoDeITE.ChaveNotaFiscalServico,
                cpfOperador = transferenciaVindoDeITE.CpfOperador,
                dataHoraRegistroMedicaoHodometro = transferenciaVindoDeITE.DataHoraMedicaoHodometro.ToDate(),
                dataTransferenciaEstoque = transferenciaVindoDeITE.DataTransferenciaEstoque.ToDate(),
                idAutorizacao = transferenciaVindoDeITE.IdAutorizacao,
                quilometragemHodometro = transferenciaVindoDeITE.QuilometragemHodometro,
                valorProduto = transferenciaVindoDeITE.ValorProduto
            });

            var response = _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));

            var responseParseado = JsonConvert.DeserializeObject<RetornoModel>(response);

            // After a successful receipt, the unfinished mark is cleared with 'N' for the chassis
            // at this company and branch. The returned Id is then written for the chassis named in
            // the reply.
            AtualizaChassiParaInacabado(transferenciaVindoDeITE.Chassi, empresa, revenda, 'N');
            AtualizaIdRenaveZeroFichaSeguimento(responseParseado.Id, responseParseado.Chassi);
            return "Tranferencia de estoque realizada com sucesso!";
        }

        /// <summary>
        /// Metodo para consultar motocicletas inacabadas para transferencia ITE para Zero KM.
        /// </summary>
        public MostrarVeiculoInacabado ConsultaSeVeiculoInacabado(int empresa, int revenda, string chassi, string renavam)
        {
            // Looks up one vehicle remotely by chassis and renavam and returns the deserialized
            // reply unchanged.
            string url = "/api/veiculos";

            var request = new RestRequest(Method.GET);
            request.AddParameter("chassi", chassi);
            request.AddParameter("renavam", renavam);

            var response = JsonConvert.DeserializeObject<MostrarVeiculoInacabado>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

            return response;
        }

        /// <summary>
        /// Metodo para consultar os veículos para venda direta.
        /// </summary>
        public IList<MostrarVeiculosVendaDireta> ConsultaVeiculosVendaDireta(int empresa, int revenda, InformacoesVendaDireta vendaDireta)
        {
            // Lists direct-sale deliveries. The chassis is added only when typed, while the state
            // is always sent. Each result is then given display fields according to the requested
            // state.
            string url = "/api/entregas-veiculo-zero-km";

            RestRequest request = new(Method.GET);

            if (!string.IsNullOrEmpty(vendaDireta.Chassi))
            {
                request.AddParameter("chassi", vendaDireta.Chassi);
            }
            request.AddParameter("estado", vendaDireta.Estado);

            var response = JsonConvert.DeserializeObject<IList<MostrarVeiculosVendaDireta>>(_renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda)));

            foreach (var resultados in response)
            {
                // The states are tested with Contains, in order PENDENTE, REALIZADA, CANCELADA, so
                // the first match wins. Pending items get fixed texts. Done items take their
                // delivery date, and cancelled ones take the cancellation date and the reason with
                // underscores turned to spaces: "A_B" becomes "A B".
                if (vendaDireta.Estado.Contains("PENDENTE"))
                {
                    resultados.motivo = "ENTREGA PENDENTE";
                    resultados.tipoVeiculo = "N/A";
                }
                else if (vendaDireta.Estado.Contains("REALIZADA"))
                {
                    resultados.motivo = "ENTREGA REALIZADA";
                    if (resultados.realizacaoEntrega != null)
                    {
                        resultados.dataEntrega = resultados.realizacaoEntrega.dataHoraRegistro;
                    }
                }
                else if (vendaDireta.Estado.Contains("CANCELADA"))
                {
                    if (resultados.cancelamentoEntrega != null)
                    {
                        resultados.dataCancelamento = resultados.cancelamentoEntrega.dataHoraRegistro;
                        resultados.motivo = resultados.cancelamentoEntrega.motivo.Replace("_", " ");
                    }
                    if (resultados.realizacaoEntrega != null)
                    {
                        resultados.dataEntrega = resultados.realizacaoEntrega.dataHoraRegistro;
                    }
                }
            }

            // This test is an exact comparison, unlike the Contains checks above. For any state
            // other than "PENDENTE", the vehicle type is taken from idAtpv, empty meaning
            // INACABADO, and this replaces any "N/A" set earlier.
            if (vendaDireta.Estado != "PENDENTE")
            {
                foreach (var resultado in response)
                {
                    if (string.IsNullOrEmpty(resultado.idAtpv))
                    {
                        resultado.tipoVeiculo = "INACABADO";
                    }
                    else
                    {
                        resultado.tipoVeiculo = "ACABADO";
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Metodo para cancelar a entrega realizada na venda direta.
        /// </summary>
        public string CancelarEntregaVendaDireta(int empresa, int revenda, string cpfOperador, MostrarVeiculosVendaDireta veiculosVendaDireta)
        {
            // The two dates encode the delivery state. Neither set means not delivered and both
            // set means already cancelled; only a delivery date without a cancellation date is
            // expected here.
            if (veiculosVendaDireta.dataEntrega == null && veiculosVendaDireta.dataCancelamento == null)
            {
                throw new BeltaroException("Entrega de veículo ainda não foi realizada.");
            }
            if (veiculosVendaDireta.dataEntrega != null && veiculosVendaDireta.dataCancelamento != null)
            {
                throw new BeltaroException("Entrega de veículo já foi cancelada.");
            }

            string url = "/api/entregas-veiculo-zero-km/cancelamento";
            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                id = veiculosVendaDireta.id,
                cpfOperador = cpfOperador
            });
            // After the remote cancellation, the billing row is marked cancelled for type "D" and
            // the chassis' report entry is deleted.
            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda));
            _renaveModulo.ControleBilhetagem(empresa, revenda, veiculosVendaDireta.chassi, null, 'C', "D");
            _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, veiculosVendaDireta.chassi);
            return "Entrega de veículo cancelada.";
        }

        /// <summary>
        /// Metodo para realizar a entrega na venda direta.
        /// </summary>
        public InformacoesEntregaVendaDireta RealizarEntregaVendaDireta(int empresa, int revenda, int usuario, string cpfOperador, MostrarVeiculosVendaDireta veiculosVendaDireta)
        {
            // A delivery date without a cancellation means already delivered, and both dates mean
            // cancelled. Only the remaining combinations continue.
            if (veiculosVendaDireta.dataEntrega != null && veiculosVendaDireta.dataCancelamento == null)
            {
                throw new BeltaroException("Entrega de veículo ja foi realizada.");
            }
            if (veiculosVendaDireta.dataEntrega != null && veiculosVendaDireta.dataCancelamento != null)
            {
                throw new BeltaroException("Entrega de veículo já foi cancelada.");
            }

            string url = "/api/entregas-veiculo-zero-km/realizacao";

            RestRequest request = new(Method.POST);
            request.AddJsonBody(new
            {
                id = veiculosVendaDireta.id,
                cpfOperador = cpfOperador
            });

            // Same billed sequence as ProcessaSaida, but with no IdRenave, the label "VENDA
            // DIRETA", transfer flag 'N' and situation 10 written after the request.
            if (!_renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, veiculosVendaDireta.chassi))
            {
                _renaveModulo.ControleBilhetagem(empresa, revenda, veiculosVendaDireta.chassi, null, null, "D");
            }

            _renaveRelatorioModulo.GravarEntrada(empresa, revenda, veiculosVendaDireta.chassi, 99, null, usuario, null, "VENDA DIRETA", 'N');

            _renaveModulo.RequestRenave(empresa, revenda, url, request, _renaveModulo.CarregarCertificado(empresa, revenda), verificarErro: true, usaBilhetagem: true, chassi: veiculosVendaDireta.chassi);

            _renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 10, veiculosVendaDireta.chassi, null, DateTime.Now.Date);

            // The remote list is queried again for this chassis in state "REALIZADA". The first
            // result's type, derived from idAtpv, decides whether the vehicle is reported as
            // finished and which message is returned.
            InformacoesVendaDireta informacoesVenda = new InformacoesVendaDireta();
            informacoesVenda.Chassi = veiculosVendaDireta.chassi;
            informacoesVenda.Estado = "REALIZADA";
            var consulta = ConsultaVeiculosVendaDireta(empresa, revenda, informacoesVenda);

            bool veiculoAcabado = true;
            string mensagem = "Entrega de veículo realizada.";

            if (consulta[0].tipoVeiculo.Contains("INACABADO"))
            {
                veiculoAcabado = false;
                mensagem = "Entrega de veículo Inacabado realizada.";
            }

            return new InformacoesEntregaVendaDireta() { mensagem = mensagem, veiculoAcabado = veiculoAcabado };
        }
    }
}
