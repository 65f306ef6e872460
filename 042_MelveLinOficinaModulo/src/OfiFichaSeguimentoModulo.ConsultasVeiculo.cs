/*
 * Reads and writes a vehicle's follow-up record (OFI_FICHA_SEGUIMENTO) and answers the per-chassis
 * history queries that go with it. ManterDadosVeiculo is the only write path with its own
 * transaction: it optionally logs the old values, then either calls InsertVeiculo or runs an
 * update, and commits or rolls back. InsertVeiculo writes the vehicle row and a current-owner row
 * in OFI_FICHA_PROPRIETARIO, both on the transaction it is given. Each history (services done,
 * repair requests, fiscal movements, service orders) has one private SQL builder. That builder
 * feeds both a paged variant and a full-list variant, so the two always return the same rows and
 * differ only in ordering and paging.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        /// <summary>
        /// Saves a vehicle in one transaction, inserting when Modo is "I" and updating by chassis
        /// for any other value, including null. An exception at any step rolls everything back and
        /// is rethrown. A missing category inside InsertVeiculo throws nothing: its error response
        /// goes into Resposta and the transaction is still committed.
        /// </summary>
        public RespostaGenericaDelphiModel ManterDadosVeiculo(ManterDadosVeiculoModel parametros)
        {
            var retorno = new RespostaGenericaDelphiModel();
            // The transaction is opened before the try block, so each query below, including the
            // old-value read, runs inside it.
            var _transaction = DbContext.BeginTrasaction();

            try
            {
                // Normalizes the plate before both the log comparison and the write, so "ABC-1234"
                // is stored and compared as "ABC1234". A null Placa throws here, and the catch
                // rolls back.
                parametros.Veiculo.Placa = parametros.Veiculo.Placa.Replace("-", "");

                // The old-value read and change log run only when CodigoCliente is zero or
                // positive. A negative code skips logging but still saves.
                if (parametros.Veiculo.CodigoCliente >= 0)
                {
                    // The columns are aliased to VeiculoModel property names, so the old row maps
                    // onto the same shape as the incoming vehicle, and the log can compare the two
                    // property by property.
                    string sqlCon = @"
                            select CHASSI,
                                   PLACA,
                                   MODELO as CodigoModelo,
                                   ANO_FABRICACAO as AnoFabricacao,
                                   ANO_MODELO as AnoModelo,
                                   COR as CorExterna,
                                   COMBUSTIVEL as TipoCombustivel,
                                   LISTA_NEGRA,
                                   TIPO_PINTURA,
                                   KM_ATUAL as Quilometragem,
                                   DTA_PRIMEIRA_VENDA as DataPrimeiraVenda,
                                   DTA_VENDA as DataVenda,
                                   EMPRESA,
                                   REVENDA,
                                   TIPO_VEICULO
                            from OFI_FICHA_SEGUIMENTO 
                            where CHASSI = :Chassi";

                    // This read must come before the insert or update below. Otherwise it would
                    // see the new values and the log would record no difference.
                    VeiculoModel veiculoAntigo = DbContext.Obter<VeiculoModel>(sqlCon, new { parametros.Veiculo.Chassi }, _transaction);

                    // A chassis not yet in the table gives no old row, so a first insert is never
                    // logged. A null chassis is passed to the log as an empty string.
                    if (veiculoAntigo != null)
                        new FuncoesGerais().GravaLogAlteracao(1, 1, "A", "OFI_FICHA_SEGUIMENTO", parametros.Veiculo.Chassi ?? "", veiculoAntigo, parametros.Veiculo);
                }

                if (parametros.Modo == "I")
                {
                    // The insert reuses the caller's transaction, so the vehicle row and the owner
                    // row it writes commit or roll back together with this method.
                    retorno.Resposta = InsertVeiculo(parametros.Empresa, parametros.Revenda, parametros.Veiculo, _transaction);
                }
                else
                {
                    // The update changes only the descriptive columns. EMPRESA, REVENDA,
                    // CATEGORIA, LISTA_NEGRA, TIPO_PINTURA, TIPO_VEICULO and the owner rows are
                    // left as they were inserted.
                    string sql = @"
                                update OFI_FICHA_SEGUIMENTO 
                                set ANO_FABRICACAO = :AnoFabricacao,
                                    ANO_MODELO = :AnoModelo,
                                    DTA_VENDA = :DtaVenda,
                                    DTA_PRIMEIRA_VENDA = :DtaPrimeiraVenda,
                                    MODELO = :Modelo,
                                    KM_ATUAL = :KmAtual,
                                    PLACA = :Placa,
                                    COR = :Cor,
                                    COMBUSTIVEL = :Combustivel
                                where CHASSI = :Chassi
                                ";

                    // Both date parameters are taken from DataVenda with the time part cleared by
                    // ZeraHora, so the two columns receive the same day.
                    DbContext.Execute(sql, new
                    {
                        parametros.Veiculo.AnoFabricacao,
                        parametros.Veiculo.AnoModelo,
                        DtaVenda = DateTimeExtensions.ZeraHora(parametros.Veiculo.DataVenda),
                        DtaPrimeiraVenda = DateTimeExtensions.ZeraHora(parametros.Veiculo.DataVenda),
                        Modelo = parametros.Veiculo.CodigoModelo,
                        KmAtual = parametros.Veiculo.Quilometragem,
                        parametros.Veiculo.Placa,
                        Cor = parametros.Veiculo.CorExterna,
                        Combustivel = parametros.Veiculo.TipoCombustivel,
                        parametros.Veiculo.Chassi
                    }, _transaction);
                }

                // Committing here covers the path where InsertVeiculo returned its category error
                // without writing anything.
                DbContext.CommitTransaction(_transaction);
                return retorno;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(_transaction);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new vehicle and makes the given client its current owner, but only when the
        /// model has a category for the company. The dash is stripped again so direct callers also
        /// store a normalized plate; for a plate already stripped this changes nothing.
        /// </summary>
        public RespostaDelphiModel InsertVeiculo(int empresa, int revenda, ObterVeiculoModel veiculo, IDbTransaction transaction = null)
        {
            veiculo.Placa = veiculo.Placa.Replace("-", "");

            string categoria;
            string sql = @"
                            select CATEGORIA_VEICULO 
                             from VEI_MODELO 
                            where EMPRESA = :Empresa
                              and MODELO  = :CodigoModelo
                    ";

            // The category is copied from the model into the vehicle row. A null or empty result
            // means the model is not registered for this company with a category, and nothing is
            // inserted.
            categoria = DbContext.ObterScalar<string>(sql, new { empresa, veiculo.CodigoModelo }, transaction);

            if (!String.IsNullOrEmpty(categoria))
            {
                sql = @"
                            insert into OFI_FICHA_SEGUIMENTO 
                                (CHASSI, PLACA, MODELO, ANO_FABRICACAO, ANO_MODELO, COR, COMBUSTIVEL, 
                                LISTA_NEGRA, TIPO_PINTURA, KM_ATUAL, DTA_PRIMEIRA_VENDA, DTA_VENDA, EMPRESA, REVENDA, CATEGORIA,
                                TIPO_VEICULO) 
                             values 
                                (:Chassi, :Placa, :Modelo, :AnoFabricacao, :AnoModelo, :Cor, :Combustivel,
                                :ListaNegra, :TipoPintura, :KmAtual, :DtaPrimeiraVenda, :DtaVenda, :Empresa, :Revenda, :Categoria,
                                :TipoVeiculo)";

                // New records get fixed defaults, 'N' for LISTA_NEGRA, 'S' for TIPO_PINTURA and
                // 'P' for TIPO_VEICULO, because the incoming model carries none of these fields.
                // Both sale-date columns get DataVenda with the time cleared.
                DbContext.Execute(sql, new
                {
                    veiculo.Chassi,
                    veiculo.Placa,
                    Modelo = veiculo.CodigoModelo,
                    veiculo.AnoFabricacao,
                    veiculo.AnoModelo,
                    Cor = veiculo.CorExterna,
                    Combustivel = veiculo.TipoCombustivel,
                    ListaNegra = 'N',
                    TipoPintura = 'S',
                    KmAtual = veiculo.Quilometragem,
                    DtaPrimeiraVenda = DateTimeExtensions.ZeraHora(veiculo.DataVenda),
                    DtaVenda = DateTimeExtensions.ZeraHora(veiculo.DataVenda),
                    empresa,
                    revenda,
                    Categoria = categoria,
                    TipoVeiculo = 'P'
                }, transaction);

                // The owner row is written after the vehicle row, in the same transaction. It is
                // flagged as current owner ('S'), which is the flag AbreVeiculos filters on.
                sql = @"
                            insert into OFI_FICHA_PROPRIETARIO 
                                (CHASSI, CLIENTE, DTA_AQUISICAO, USUARIO_VEICULO, NOME_USUARIO, PROPRIETARIO_ATUAL) 
                            values
                                (:Chassi, :Cliente, :DtaAquisicao, :UsuarioVeiculo, :NomeUsuario, :ProprietarioAtual)
                            ";

                // The acquisition date is the server's current local time at insert, not the sale
                // date.
                DbContext.Execute(sql, new
                {
                    veiculo.Chassi,
                    Cliente = veiculo.CodigoCliente,
                    DtaAquisicao = DateTime.Now,
                    UsuarioVeiculo = 'P',
                    NomeUsuario = veiculo.NomeCliente,
                    ProprietarioAtual = 'S'
                }, transaction);
            }
            else
                return new RespostaDelphiModel
                {
                    Mensagens = new List<string>
                    {
                        $"[Erro 2034] Categoria de veículo não cadastrada. Não é possível continuar."
                    },
                    Erro = 54698
                };

            // An empty response object signals success to the caller.
            return new RespostaDelphiModel();
        }

        /// <summary>
        /// Returns the current mileage and a sale date. The first-sale date is preferred, and
        /// DTA_VENDA is used only when it is null.
        /// </summary>
        public KmDataVendaModel ObterKmDataVenda(string bandeira, string chassi)
        {
            var sql = @"
                            select 
                                KM_ATUAL KmAtual,
                                coalesce(DTA_PRIMEIRA_VENDA,DTA_VENDA) DtaVenda
                            from OFI_FICHA_SEGUIMENTO
                            ";
            // For these three bandeira values the chassi argument is matched against PLACA, as the
            // inline note says. Every other value, including null, matches CHASSI. The parameter
            // keeps the name Chassi in both cases.
            if (bandeira == "DRARORO" || bandeira == "SZK" || bandeira == "MIT") //é placa
            {
                sql = sql + " where PLACA = :Chassi";
            }
            else
            {
                sql = sql + " where CHASSI = :Chassi";
            }
            // Runs outside any transaction, so it sees only committed data.
            return DbContext.Obter<KmDataVendaModel>(sql, new { Chassi = chassi });
        }

        /// <summary>
        /// Returns the vehicle with descriptions for model, fuel, category, paint, color and brand.
        /// Brand is reached through model to family to GER_MARCA.
        /// </summary>
        public FichaSeguimentoVeiculoResult ObterDadosVeiculo(ObterFichaSeguimentoRequest request)
        {
            // These are inner joins written with commas. A vehicle lacking any matching model,
            // fuel, category, color, family or brand row returns no result at all. In the CASE,
            // any TIPO_VEICULO other than 'P' or 'C', null included, is shown as 'TÁXI'.
            string sql = @"SELECT ofs.PLACA Placa, 
                                ofs.CHASSI Chassi,
                                ofs.MODELO Modelo, 
	                            vm.DES_MODELO DesModelo, 
	                            ofs.COMBUSTIVEL Combustivel, 
	                            vcb.DES_COMBUSTIVEL DesCombustivel, 
	                            ofs.CATEGORIA Categoria, 
	                            vcv.DES_CATEGORIA_VEICULO DesCategoria,
	                            ofs.TIPO_VEICULO TipoVeiculo,
                                mar.MARCA Marca,
                                mar.NOME_MARCA NomeMarca,
	                            CASE 
	                              WHEN ofs.TIPO_VEICULO = 'P' THEN 
	                                'PASSEIO' 
	                              WHEN ofs.TIPO_VEICULO = 'C' THEN
	                                'COMERCIAL'
	                              ELSE
		                            'TÁXI' 
	                            END DesTipoVeiculo, 
	                            ofs.TIPO_PINTURA TipoPintura,
	                            CASE 
	                              WHEN ofs.TIPO_PINTURA = 'S' THEN 
	                                'SÓLIDA'
	                              WHEN ofs.TIPO_PINTURA = 'M' THEN
	                                'METÁLICA'
	                              WHEN ofs.TIPO_PINTURA = 'E' THEN
	                                'ESPECIAL'
	                              WHEN ofs.TIPO_PINTURA = 'P' THEN
	                                'PERSONALIZADA'
	                              ELSE 
	                                NULL 
	                            END DesTipoPintura, 
	                            ofs.COR Cor, 
	                            vc.DES_COR DesCor,
	                            ofs.ANO_MODELO AnoModelo,
	                            ofs.ANO_FABRICACAO AnoFabricacao,
                                ofs.KM_ATUAL KmAtual
                           FROM OFI_FICHA_SEGUIMENTO ofs, 
	                            VEI_MODELO vm, 
	                            VEI_COMBUSTIVEL vcb, 
	                            VEI_CATEGORIA_VEICULO vcv, 
	                            VEI_COR vc,
                                VEI_FAMILIA fam,
                                GER_MARCA mar
                          WHERE ofs.MODELO = vm.MODELO 
                            AND ofs.EMPRESA = vm.EMPRESA 
                            AND ofs.COMBUSTIVEL = vcb.COMBUSTIVEL 
                            AND ofs.CATEGORIA = vcv.CATEGORIA_VEICULO 
                            AND ofs.EMPRESA = vcv.EMPRESA 
                            AND ofs.COR = vc.COR 
                            AND ofs.EMPRESA = vc.EMPRESA 
	                        AND fam.EMPRESA = vm.EMPRESA
	                        AND fam.FAMILIA = vm.FAMILIA
	                        AND mar.MARCA = fam.MARCA                            
                            AND ofs.CHASSI = :Chassi"
                            ;

            // The request object itself is the parameter source, so it must expose a Chassi
            // property for :Chassi.
            return DbContext.Obter<FichaSeguimentoVeiculoResult>(sql, request);
        }

        /// <summary>
        /// Pages the services-done query. The base SQL is passed without an ORDER BY, and the last
        /// argument gives the same ordering columns that ObterServicosRealizados appends.
        /// </summary>
        public SQLPaginacaoResultado<FichaSeguimentoServicosRealizadosResult> RetornarConsultaServicosRealizadosPaginado(SQLPaginacaoRequest<FiltroServicosRealizadosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            string sqlConsulta = GetSQLServicosRealizados();

            return new SQLPaginacao().SQLPaginationExecute<FiltroServicosRealizadosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop, FichaSeguimentoServicosRealizadosResult>(request, sqlConsulta, true, $@" OSO.EMPRESA, OSO.REVENDA, OSO.NRO_OS, OSO.NRO_LANCAMENTO ");
        }

        /// <summary>
        /// Lists each service launched on service orders whose service encounter belongs to the
        /// chassis, with its labor and mechanic. The query has no ORDER BY, so callers append or
        /// supply one.
        /// </summary>
        private string GetSQLServicosRealizados()
        {
            // The mechanic is a left join, so a service with no mechanic still appears with a null
            // Nome. Service and labor are inner joins, so a service missing either row is dropped.
            return @"SELECT OSO.EMPRESA as Empresa,
                                OSO.REVENDA as Revenda,
                                OSO.NRO_OS as NroOs,
                                OSO.NRO_LANCAMENTO as NroLancamento,
                                OSO.SERVICO as Servico,
                                OSE.MODELO_SERVICO as ModeloServico,
                                OSE.MAODEOBRA as MaoDeObra,
                                OMO.DES_RESUMIDA as DesResumida,
                                OSO.QUANTIDADE as Quantidade,
                                OME.NOME as Nome,
                                OOS.DTA_EMISSAO as DtaEmissao
                           FROM OFI_ATENDIMENTO ATE,
                                OFI_ORDEM_SERVICO OOS,
                                OFI_SERVICO_OS OSO
                LEFT OUTER JOIN OFI_MECANICO OME ON (OME.EMPRESA = OSO.EMPRESA
                                                 AND OME.REVENDA = OSO.REVENDA
                                                 AND OME.MECANICO = OSO.MECANICO),
                                OFI_SERVICO OSE,
                                OFI_MAODEOBRA OMO
                          WHERE OOS.EMPRESA = ATE.EMPRESA
                            AND OOS.REVENDA = ATE.REVENDA
                            AND OOS.CONTATO = ATE.CONTATO
                            AND OSO.EMPRESA = OOS.EMPRESA
                            AND OSO.REVENDA = OOS.REVENDA
                            AND OSO.NRO_OS = OOS.NRO_OS
                            AND OSE.EMPRESA = OSO.EMPRESA
                            AND OSE.SERVICO = OSO.SERVICO
                            AND OMO.EMPRESA = OSE.EMPRESA
                            AND OMO.MAODEOBRA = OSE.MAODEOBRA
                            AND ATE.CHASSI = :Chassi ";
        }

        /// <summary>
        /// Returns every service done on the chassis without paging, in the same order the paged
        /// variant uses.
        /// </summary>
        public List<FichaSeguimentoServicosRealizadosResult> ObterServicosRealizados(ObterFichaSeguimentoRequest request)
        {
            string sql = GetSQLServicosRealizados() +
                            " ORDER BY OSO.EMPRESA, OSO.REVENDA, OSO.NRO_OS, OSO.NRO_LANCAMENTO ";

            return DbContext.ObterLista<FichaSeguimentoServicosRealizadosResult>(sql, request);
        }

        /// <summary>
        /// Pages the repair-request query, ordered by contact date to match ObterReparosPendentes.
        /// </summary>
        public SQLPaginacaoResultado<FichaSeguimentoReparosPendentesResult> RetornarConsultaReparosPendentesPaginado(SQLPaginacaoRequest<FiltroReparosPendentesFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            string sql = GetSQLReparosPendentes();

            return new SQLPaginacao().SQLPaginationExecute<FiltroReparosPendentesFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop, FichaSeguimentoReparosPendentesResult>(request, sql, true, " CCO.DTA_CONTATO ");
        }

        /// <summary>
        /// Lists service requests from every encounter of the chassis, including their inclusion
        /// and exclusion dates and cancellation data.
        /// </summary>
        private string GetSQLReparosPendentes()
        {
            // The cancel-reason join is left outer, so requests that were never canceled still
            // appear, with DesMotivo null. The CAC_CONTATO join supplies only DTA_CONTATO, which
            // is used for ordering.
            return @"SELECT OSO.EMPRESA as Empresa,
                                OSO.REVENDA as Revenda,
                                OSO.CONTATO as Contato,
                                OSO.DES_SOLICITACAO as DesSolicitacao,
                                OSO.DTA_INCLUSAO as DtaInclusao,
                                OSO.DTA_EXCLUSAO as DtaExclusao,
                                GMO.DES_MOTIVO as DesMotivo,
                                OSO.DES_CANCELAMENTO as DesCancelamento
                           FROM OFI_SOLICITACAO OSO
                LEFT OUTER JOIN GER_MOTIVO GMO ON (GMO.EMPRESA = OSO.EMPRESA
 	                                           AND GMO.REVENDA = OSO.REVENDA
 	                                           AND GMO.MOTIVO = OSO.MOTIVO_CANCELAMENTO),
 	                            OFI_ATENDIMENTO OAT,
 	                            CAC_CONTATO CCO
                          WHERE OSO.EMPRESA = OAT.EMPRESA
 	                        AND OSO.REVENDA = OAT.REVENDA
 	                        AND OSO.CONTATO = OAT.CONTATO
 	                        AND CCO.EMPRESA = OAT.EMPRESA
 	                        AND CCO.REVENDA = OAT.REVENDA
 	                        AND CCO.CONTATO = OAT.CONTATO
 	                        AND OAT.CHASSI = :Chassi ";
        }

        /// <summary>
        /// Full list of the chassis's requests, oldest contact first.
        /// </summary>
        public List<FichaSeguimentoReparosPendentesResult> ObterReparosPendentes(ObterFichaSeguimentoRequest request)
        {
            string sql = GetSQLReparosPendentes() +
                            " ORDER BY CCO.DTA_CONTATO";

            return DbContext.ObterLista<FichaSeguimentoReparosPendentesResult>(sql, request);
        }

        /// <summary>
        /// Pages the fiscal movement query, ordered by company, branch and invoice number, like
        /// ObterMovimentos.
        /// </summary>
        public SQLPaginacaoResultado<FichaSeguimentoMovimentosResult> RetornarConsultaDeMovimentosPaginado(SQLPaginacaoRequest<FiltroMovimentosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            string sql = GetSQLMovimentos();

            return new SQLPaginacao().SQLPaginationExecute<FiltroMovimentosFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop, FichaSeguimentoMovimentosResult>(request, sql, true, " FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL ");
        }

        /// <summary>
        /// Lists the invoices recorded for the chassis, each with its header, branch, seller,
        /// customer and transaction description.
        /// </summary>
        private string GetSQLMovimentos()
        {
            // The header (FAT_MOVIMENTO_CAPA) and branch joins are inner, so movements lacking
            // either are dropped. The seller filter (TIPO_VENDEDOR 'N' or null) sits inside the ON
            // clause rather than WHERE, so movements with no such seller are kept with null
            // NomeVendedor. If several seller rows match one invoice, that movement appears once
            // per seller.
            return @"SELECT FM.EMPRESA as Empresa,
                                FM.REVENDA as Revenda,
                                FM.NRO_OS as NroOs,
                                MC.TIPO_OS as TipoOs,
                                FM.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                FM.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                FM.TIPO_TRANSACAO as TipoTransacao,
                                FTT.DES_TIPO_TRANSACAO as DesTipoTransacao,
                                FM.CONTADOR as Contador,
                                MC.DTA_PROCESSAMENTO as DtaProcessamento,
                                RE.NOME_FANTASIA as NomeFantasia,
                                VE.NOME as NomeVendedor,
                                CLI.NOME as NomeCliente,
                                OS.NRO_VIRADA as NroVirada,
                                OS.KILOMETRAGEM as Kilometragem
                           FROM OFI_FICHA_MOVIMENTO FM
                LEFT OUTER JOIN OFI_ORDEM_SERVICO OS ON (OS.EMPRESA = FM.EMPRESA
                                                     AND OS.REVENDA = FM.REVENDA
                                                     AND OS.NRO_OS = FM.NRO_OS)
                LEFT OUTER JOIN FAT_NOTAS_VENDEDOR NV ON (NV.EMPRESA = FM.EMPRESA
                                                      AND NV.REVENDA = FM.REVENDA
                                                      AND NV.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                                                      AND NV.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                                                      AND NV.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                                                      AND NV.CONTADOR = FM.CONTADOR
                                                      AND ((NV.TIPO_VENDEDOR = 'N') OR (NV.TIPO_VENDEDOR IS NULL)))
                LEFT OUTER JOIN FAT_VENDEDOR VE ON (VE.EMPRESA = NV.EMPRESA
                                                AND VE.REVENDA = NV.REVENDA
                                                AND VE.VENDEDOR = NV.VENDEDOR)
                     INNER JOIN GER_REVENDA RE ON(RE.EMPRESA = FM.EMPRESA
                                              AND RE.REVENDA = FM.REVENDA)
                     INNER JOIN (SELECT EMPRESA,
                                        REVENDA,
                                        NUMERO_NOTA_FISCAL,
                                        SERIE_NOTA_FISCAL,
                                        TIPO_TRANSACAO,
                                        CONTADOR,
                                        TIPO_OS,
                                        DTA_PROCESSAMENTO,
                                        CLIENTE
                                   FROM FAT_MOVIMENTO_CAPA) MC ON (MC.EMPRESA = FM.EMPRESA
                                                               AND MC.REVENDA = FM.REVENDA
                                                               AND MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                                                               AND MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                                                               AND MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                                                               AND MC.CONTADOR = FM.CONTADOR)
                LEFT OUTER JOIN (SELECT CLIENTE,
                                        NOME
                                   FROM FAT_CLIENTE) CLI ON (CLI.CLIENTE = MC.CLIENTE)
                LEFT OUTER JOIN (SELECT TIPO_TRANSACAO,
                                        DES_TIPO_TRANSACAO
                                   FROM FAT_TIPO_TRANSACAO) FTT ON (FTT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO)
                          WHERE FM.CHASSI = :Chassi ";
        }

        /// <summary>
        /// Full list of the chassis's movements without paging.
        /// </summary>
        public List<FichaSeguimentoMovimentosResult> ObterMovimentos(ObterFichaSeguimentoRequest request)
        {
            string sql = GetSQLMovimentos() +
                        " ORDER BY FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL ";

            return DbContext.ObterLista<FichaSeguimentoMovimentosResult>(sql, request);
        }

        /// <summary>
        /// Pages the service-order query, ordered by company, branch and order number, like
        /// ObterOrdensDeServico.
        /// </summary>
        public SQLPaginacaoResultado<FichaSeguimentoOrdemServicoResult> RetornarConsultaOrdemServicoPaginado(SQLPaginacaoRequest<FiltroFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop> request)
        {
            string sql = GetSQLOrdensDeServico();

            return new SQLPaginacao().SQLPaginationExecute<FiltroFichaSeguimentoAutoShopModel, DadosAdicionaisFichaSeguimentoAutoShop, FichaSeguimentoOrdemServicoResult>(request, sql, true, " oos.EMPRESA, oos.REVENDA, oos.NRO_OS ");
        }

        /// <summary>
        /// Lists service orders from every encounter of the chassis, with a computed status text.
        /// </summary>
        private string GetSQLOrdensDeServico()
        {
            // DISTINCT collapses the duplicate rows that appear when one contact has several
            // budgets matching the left join. The CASE is checked in order. SERVICO_EXTERNO 8 wins
            // first, and COALESCE turns null into 0 so null never matches. Next, SITUACAO 0 with a
            // linked budget gives 'ORÇADO'. Otherwise the plain SITUACAO code is mapped. Example:
            // SITUACAO 0, no budget and SERVICO_EXTERNO null gives 'ABERTO'.
            return @"SELECT DISTINCT
                            oos.EMPRESA as Empresa, 
                            oos.REVENDA as Revenda, 
                            oos.CONTATO as Contato, 
                            oos.NRO_OS as NroOs, 
                            oa.SITUACAO as Situacao,
                            CASE 
                            WHEN COALESCE(oos.SERVICO_EXTERNO, 0) = 8 THEN 
                                'FRENTE DE CAIXA' 
                            WHEN oa.SITUACAO = 0 AND oo.NRO_ORCAMENTO IS NOT NULL THEN 
                                'ORÇADO' 
                            ELSE 
                                CASE oa.SITUACAO 
                                    WHEN 0 THEN 
                                        'ABERTO' 
                                    WHEN 1 THEN 
                                        'ORDEM DE SERVIÇO' 
                                    WHEN 8 THEN 
                                        'CANCELADO' 
                                    WHEN 9 THEN 
                                        'ENCERRADO' 
                                    ELSE 
                                        'NÃO IDENTIFICADO' 
                                END 
                            END as DesSituacao,
                            oco.DES_CATEGORIA as CategoriaOs, 
                            oos.DTA_EMISSAO as DtaEmissao, 
                            oos.DTA_ENCERRAMENTO as DtaEncerramento, 
                            oos.KILOMETRAGEM as Kilometragem, 
                            oos.OBSERVACAO as Observacao, 
                            fv.NOME as NomeVendedor
                        FROM 
                            OFI_ATENDIMENTO oa 
                            INNER JOIN OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = oa.EMPRESA 
                                                                AND oos.REVENDA = oa.REVENDA 
                                                                AND oos.CONTATO = oa.CONTATO) 
                            INNER JOIN OFI_CATEGORIA_OS oco ON (oos.EMPRESA = oco.EMPRESA 
                                                                AND oos.REVENDA = oco.REVENDA 
                                                                AND oos.CATEGORIA_OS = oco.CATEGORIA_OS) 
                            LEFT JOIN OFI_ORCAMENTO oo ON (oa.EMPRESA = oo.EMPRESA 
                                                            AND oa.REVENDA = oo.REVENDA 
                                                            AND oa.CONTATO = oo.CONTATO 
                                                            AND EXISTS (SELECT 
                                                                            1 
                                                                            FROM 
                                                                            OFI_SOLICITACAO os 
                                                                            WHERE 
                                                                            os.NRO_ORCAMENTO = oo.NRO_ORCAMENTO 
                                                                            AND os.EMPRESA = oa.EMPRESA 
                                                                            AND os.REVENDA = oa.REVENDA)) 
                            INNER JOIN FAT_VENDEDOR fv ON (oa.EMPRESA = fv.EMPRESA AND oa.REVENDA = fv.REVENDA AND oa.VENDEDOR = fv.VENDEDOR) 
                        WHERE 
                            oa.CHASSI = :Chassi ";
        }

        /// <summary>
        /// Full list of the chassis's service orders without paging.
        /// </summary>
        public List<FichaSeguimentoOrdemServicoResult> ObterOrdensDeServico(ObterFichaSeguimentoRequest request)
        {
            string sql = GetSQLOrdensDeServico() +
                        " ORDER BY oos.EMPRESA, oos.REVENDA, oos.NRO_OS";

            return DbContext.ObterLista<FichaSeguimentoOrdemServicoResult>(sql, request);
        }

        /// <summary>
        /// Lists vehicles a client can use: those the client currently owns, and those whose
        /// current owner has registered the client as a user in OFI_FICHA_PROPRIETARIO_USUARIO.
        /// Vehicles with LISTA_NEGRA set to anything other than null or 'N' are left out.
        /// </summary>
        public List<VeiculoCliente> AbreVeiculos(int cliente, string chassi = null)
        {
            // Ano joins the two year columns as text, for example 2019 and 2020 become
            // "2019/2020". Color and family descriptions come from correlated subqueries, so a
            // missing description gives null instead of dropping the vehicle.
            string sql = @"select OFS.CHASSI as Chassi, 
                                OFS.PLACA as Placa, 
                                OFS.COR as Cor, 
                                (select DES_COR from VEI_COR VC where VC.EMPRESA = OFS.EMPRESA AND VC.COR = OFS.COR) DesCor,
                                OFS.DTA_ATUALIZACAO_KM as DtaAtualizacaoKm, 
                OFS.ANO_FABRICACAO || '/' || OFS.ANO_MODELO Ano, 
           (select FAM.DES_FAMILIA from VEI_FAMILIA FAM 
             where FAM.FAMILIA in (select MOD.FAMILIA from VEI_MODELO MOD 
                                    where MOD.EMPRESA = FAM.EMPRESA
                                      and MOD.FAMILIA = FAM.FAMILIA 
                                      and MOD.MODELO = OFS.MODELO 
                                      and MOD.EMPRESA = OFS.EMPRESA)) DesFamilia, 
                OFS.EMPRESA as Empresa, 
                OFS.REVENDA as Revenda,
                OFS.MODELO as Modelo,
				OFS.COMBUSTIVEL as Combustivel,  
				OFS.TIPO_VEICULO as TipoVeiculo,
				OFS.DTA_VENDA as DtaVenda,
				OFS.DTA_ENTREGA as DtaEntrega, 
				OFS.DTA_PRIMEIRA_VENDA as DtaPrimeiraVenda,
                OFS.ANO_MODELO as AnoModelo,
                OFS.ANO_FABRICACAO as AnoFabricacao,
                OFS.UF_EMPLACAMENTO as UfEmplacamento,
                OFS.VAL_DOCUMENTACAO as ValDocumentacao
               from OFI_FICHA_SEGUIMENTO OFS 
              where ((OFS.LISTA_NEGRA is null) or (OFS.LISTA_NEGRA = 'N')) 
                and OFS.CHASSI in  (select OFP.CHASSI 
                                      from OFI_FICHA_PROPRIETARIO OFP 
                                    where OFP.PROPRIETARIO_ATUAL = 'S'
                                       and OFP.CHASSI = OFS.CHASSI 
                                       and (OFP.CLIENTE = :cliente or 
                                            OFP.CLIENTE in (select OFPU.CLIENTE 
                                        from OFI_FICHA_PROPRIETARIO_USUARIO OFPU 
                                        where OFPU.CLIENTE = OFP.CLIENTE 
                                          and OFPU.CHASSI = OFP.CHASSI 
                                          and OFPU.CLIENTE_USUARIO = :cliente)))";
            // A non-null chassi narrows the list to that one vehicle. It is added before ORDER BY,
            // and its trailing space keeps the clauses apart.
            if (chassi != null)
            {
                sql += " AND OFS.CHASSI = :chassi ";
            }
            sql += @"order by DesFamilia ";

            // Results are ordered by the family description alias. The anonymous object always
            // carries both cliente and chassi, even when the chassi filter was not appended.
            return DbContext.ObterLista<VeiculoCliente>(sql, new { cliente, chassi });
        }
    }
}
