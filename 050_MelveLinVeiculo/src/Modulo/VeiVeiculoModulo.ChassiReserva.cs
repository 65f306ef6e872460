/*
 * Reads and updates vehicle stock rows in VEI_VEICULO, which are keyed by company plus vehicle
 * code or by company plus chassis, with most of the work on reservation fields. It uses two access
 * paths: DbContext with named :Parameters and an optional transaction, and the Conexao helper,
 * which runs SQL text built by interpolation after EscaparAspasSql doubles the single quotes in
 * the vehicle code. In the reservation flow, ObterDadosReserva reads the current reservation and
 * VeiculoReservado uses it to refuse a vehicle whose reservation is still running.
 * AtualizarVeiVeiculoReserva writes the new reservation values and logs the change against the
 * previous snapshot. ObterVeiculoMaisAntigo and ObterVeiculosMaisAntigos format the same
 * SQL_VEICULOS_MAIS_ANTIGOS text with the same four arguments, so they filter the same way.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Peca;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Requests.Veiculo;
using System.Data;


namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : MelveLin.Infra.Modulos.BaseModulo, DTO.Interfaces.Veiculos.IVeiVeiculoModulo
    {
        /// <summary>
        /// Retorna o Veículo no cadastro de gestão de estoque com todas suas informações.
        /// </summary>
        /// <param name="Chassi">chassi do veículo</param>
        /// <returns>Retorna um objeto com todos os campos da tabela VEI_VEICULO do chassi passado por parâmetro.</returns>
        public VeiVeiculoModel ObterVeiculoChassi(int Empresa, string Chassi, DbTransaction transaction = null)
        {
            // Selects every VEI_VEICULO column, each aliased to the VeiVeiculoModel property it
            // fills, plus Identificacao from OFI_FICHA_SEGUIMENTO. The LEFT JOIN on CHASSI keeps
            // the vehicle row when no follow-up record exists; Identificacao then comes back null.
            // The lookup is by chassis, not by the VEICULO code that the other methods use.
            return DbContext.Obter<VeiVeiculoModel>(@"SELECT V.EMPRESA Empresa,
					                            V.VEICULO Veiculo,
					                            V.COR Cor,
					                            V.CHASSI Chassi,
					                            V.TRIBUTA_FRETE TributaFrete,
					                            V.TRIBUTA_SEGURO TributaSeguro,
					                            V.TRIBUTA_VEICULO TributaVeiculo,
					                            V.TRIBUTA_OPCIONAIS TributaOpcionais,
					                            V.DEPARTAMENTO Departamento,
					                            V.REVENDA_ORIGEM RevendaOrigem,
					                            V.FORMULA Formula,
					                            V.CLIENTE_RESERVA ClienteReserva,
					                            V.PEDIDO Pedido,
					                            V.SITUACAO Situacao,
					                            V.MODELO Modelo,
					                            V.TIPO_COMERCIALIZACAO TipoComercializacao,
					                            V.DES_VEICULO DesVeiculo,
					                            V.NOVO_USADO NovoUsado,
					                            V.DTA_ENTRADA DtaEntrada,
					                            V.DTA_FAT_FABRICA DtaFatFabrica,
					                            V.DTA_INICIO_CORRECAO DtaInicioCorrecao,
					                            V.VAL_COMPRA ValCompra,
					                            V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                                V.VAL_MULTA ValMulta,
                                                V.VAL_MORA ValMora,
                                                V.VAL_IOF ValIOF,
					                            V.ALIQUOTA_IPI AliquotaIpi,
					                            V.RESERVADO Reservado,
					                            V.TIPO_VEICULO TipoVeiculo,
					                            V.DTA_VENDA DtaVenda,
					                            V.DTA_FIM_CORRECAO DtaFimCorrecao,
					                            V.DTA_COMPRA_FABRICA DtaCompraFabrica,
					                            V.PRECO_CONCESSIONARIA PrecoConcessionaria,
					                            V.NOTIFICACAO_CREDITO NotificacaoCredito,
					                            V.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
					                            V.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
					                            V.VAL_COMISSAO_VENDEDOR ValComissaoVendedor,
					                            V.FOTO_FRENTE FotoFrente,
					                            V.FOTO_TRASEIRA FotoTraseira,
					                            V.FOTO_LATERAL FotoLateral,
					                            V.FOTO_INTERNA FotoInterna,
					                            V.DTA_RECOMPRA DtaRecompra,
					                            V.PLANO_CAPITALIZACAO PlanoCapitalizacao,
					                            V.POSICAO_FISCAL PosicaoFiscal,
					                            V.DTA_RESERVA DtaReserva,
					                            V.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
					                            V.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
					                            V.VENDEDOR_RESERVA VendedorReserva,
					                            V.DTA_FIM_RESERVA DtaFimReserva,
					                            V.OBSERVACAO_RESERVA ObservacaoReserva,
					                            V.EMPRESA_VENDEDOR_VEICULO EmpresaVendedorVeiculo,
					                            V.REVENDA_VENDEDOR_VEICULO RevendaVendedorVeiculo,
					                            V.VENDEDOR_VEICULO VendedorVeiculo,
					                            V.EMPRESA_VENDEDOR_VD EmpresaVendedorVd,
					                            V.REVENDA_VENDEDOR_VD RevendaVendedorVd,
					                            V.VENDEDOR_VD VendedorVd,
					                            V.EMPRESA_NFFRETE EmpresaNffrete,
					                            V.REVENDA_NFFRETE RevendaNffrete,
					                            V.NUMERO_NOTA_FISCAL_NFFRETE NumeroNotaFiscalNffrete,
					                            V.SERIE_NOTA_FISCAL_NFFRETE SerieNotaFiscalNffrete,
					                            V.TIPO_TRANSACAO_NFFRETE TipoTransacaoNffrete,
					                            V.CONTADOR_NFFRETE ContadorNffrete,
					                            V.EMPRESA_NFSAIDA EmpresaNfsaida,
					                            V.REVENDA_NFSAIDA RevendaNfsaida,
					                            V.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
					                            V.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNfsaida,
					                            V.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNfsaida,
					                            V.CONTADOR_NFSAIDA ContadorNfsaida,
					                            V.NUMERO_PORTAS NumeroPortas,
					                            V.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta,
					                            V.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
					                            V.TIPO_TRANSACAO_VENDA_DIRETA TipoTransacaoVendaDireta,
					                            V.CONTADOR_VENDA_DIRETA ContadorVendaDireta,
					                            V.EMPRESA_NFENTRADA EmpresaNfentrada,
					                            V.REVENDA_NFENTRADA RevendaNfentrada,
					                            V.NUMERO_NOTA_NFENTRADA NumeroNotaNfentrada,
					                            V.SERIE_NOTA_NFENTRADA SerieNotaNfentrada,
					                            V.TIPO_TRANSACAO_NFENTRADA TipoTransacaoNfentrada,
					                            V.CONTADOR_NFENTRADA ContadorNfentrada,
					                            V.VAL_PRESENTE_VENDA ValPresenteVenda,
					                            V.QUILOMETRAGEM Quilometragem,
					                            V.OPCIONAIS Opcionais,
					                            V.REVENDA_BANCO RevendaBanco,
					                            V.BANCO Banco,
					                            V.VALOR_GARANTIA ValorGarantia,
					                            V.DTA_INCLUSAO_GARANTIA DtaInclusaoGarantia,
					                            V.DTA_BAIXA_GARANTIA DtaBaixaGarantia,
					                            V.NUMERO_NOTA_GARANTIA NumeroNotaGarantia,
					                            V.SITUACAO_AUXILIAR SituacaoAuxiliar,
					                            V.LOCALIZACAO Localizacao,
					                            V.FORNECEDOR_VENDADIRETA FornecedorVendadireta,
					                            V.MODALIDADE_VENDA_LORNEREN ModalidadeVendaLorneren,
					                            V.IPI_VENDA IpiVenda,
					                            V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					                            V.TIPO_VENDA TipoVenda,
					                            V.CATEGORIA_VEICULO CategoriaVeiculo,
					                            V.VAL_HOLDBACK ValHoldback,
					                            V.VAL_BONUS ValBonus,
					                            V.VAL_FLOOR_PLAN ValFloorPlan,
					                            V.VAL_CONTRIBUICAO ValContribuicao,
					                            V.FORMA_AQUISICAO FormaAquisicao,
					                            V.FOTO_DOCUMENTO FotoDocumento,
					                            V.ENVIA_FOTO_FRENTE EnviaFotoFrente,
					                            V.ENVIA_FOTO_TRASEIRA EnviaFotoTraseira,
					                            V.ENVIA_FOTO_LATERAL EnviaFotoLateral,
					                            V.ENVIA_FOTO_INTERNA EnviaFotoInterna,
					                            V.ENVIA_FOTO_DOCUMENTO EnviaFotoDocumento,
					                            V.PAGO_FABRICA PagoFabrica,
					                            V.VD_PAGA_FABRICA VdPagaFabrica,
					                            V.EMPRESA_AFX EmpresaAfx,
					                            V.REVENDA_AFX RevendaAfx,
					                            V.BEM_AFX BemAfx,
					                            V.AGREGADO_AFX AgregadoAfx,
					                            V.LOCADO_CONTROLE_LOCACOES LocadoControleLocacoes,
					                            V.LOC_PROPOSTA_RESERVA LocPropostaReserva,
					                            V.LOC_CONTRATO_RESERVA LocContratoReserva,
					                            V.ALIENADO Alienado,
					                            V.FP_JUROS1 FpJuros1,
					                            V.FP_DIAS1 FpDias1,
					                            V.FP_JUROS2 FpJuros2,
					                            V.FP_DIAS2 FpDias2,
					                            V.FP_JUROS3 FpJuros3,
					                            V.FP_DIAS3 FpDias3,
					                            V.FP_JUROS4 FpJuros4,
					                            V.FP_DIAS4 FpDias4,
					                            V.FP_JUROS5 FpJuros5,
					                            V.FP_DIAS5 FpDias5,
					                            V.DTA_REVISAO_ENTREGA DtaRevisaoEntrega,
					                            V.USU_REVISAO_ENTREGA UsuRevisaoEntrega,
					                            V.ENVIADO_H3S EnviadoH3s,
					                            V.EXIBE_ESTOQUEVEIC_MMC ExibeEstoqueveicMmc,
					                            V.PCT_PIS_IMPORTA PctPisImporta,
					                            V.PCT_COFINS_IMPORTA PctCofinsImporta,
					                            V.PCT_BASE_PIS PctBasePis,
					                            V.PCT_BASE_COFINS PctBaseCofins,
					                            V.DTA_INICIO_CORRECAO_POSVENDA DtaInicioCorrecaoPosvenda,
					                            V.DTA_FIM_CORRECAO_POSVENDA DtaFimCorrecaoPosvenda,
					                            V.VERSAO_RENAULT VersaoRenault,
					                            V.EXIBE_SITE_CARCLICK ExibeSiteCarclick,
					                            V.QTD_PARCELAS QtdParcelas,
					                            V.CODIGO_FCI CodigoFci,
					                            V.PRC_IMPORTACAO_CI PrcImportacaoCi,
					                            V.ORIGEM_VEICULO OrigemVeiculo,
					                            V.PCT_IMPOSTO_IMPORTACAO PctImpostoImportacao,
					                            V.ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
					                            V.VEI_OBS VeiObs,
					                            V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
					                            V.COM_AVALIAS ComAvalias,
					                            V.DES_AVALIAS DesAvalias,
					                            V.USU_RESP_COMUNICADO UsuRespComunicado,
					                            V.DTA_COMUNICADO DtaComunicado,
					                            V.USU_RESP_TRANSFERENCIA UsuRespTransferencia,
					                            V.DTA_TRANSFERENCIA DtaTransferencia,
					                            V.CFOP_VENDA_DIRETA CfopVendaDireta,
					                            V.CEST Cest,
					                            V.CODIGO_EXTARIFARIO CodigoExtarifario,
					                            V.TIPO_RESERVA TipoReserva,
					                            V.SITUACAO_DESBLOQUEIO SituacaoDesbloqueio,
					                            V.MOTIVO_BLOQUEIO MotivoBloqueio,
					                            V.PRECO_TEMP PrecoTemp,
					                            V.COD_EAN_GTIN CodEanGtin,
					                            V.COD_EAN_TRIB_GTIN CodEanTribGtin,
					                            V.ID_VERSAO IdVersao,
					                            V.ENVIADO_DATALAKE EnviadoDatalake,
					                            V.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
					                            V.COD_SEGMENTO_NCM CodSegmentoNcm,
					                            V.COD_FIPE CodFipe,
					                            V.DTA_CANC_NOTA_VENDA_DIRETA DtaCancNotaVendaDireta,
					                            V.REVENDA_TRANSF_SELROZO RevendaTransfSelrozo,
					                            V.COR_INTERNA CorInterna,
					                            V.FOTO_EXTRA_1 FotoExtra1,
					                            V.FOTO_EXTRA_2 FotoExtra2,
					                            V.FOTO_CHASSI FotoChassi,
					                            V.DESPACHANTE_RESTRICAO DespachanteRestricao,
					                            V.DESPACHANTE_COMENTARIO DespachanteComentario,
					                            V.M_ORDEM MOrdem,
					                            V.PER_COMISSAO_CONCESSIONARIA PerComissaoConcessionaria,
                                                V.DISPONIVEL_ECOMMERCE DisponivelEcommerce,
                                                V.PRECO_ECOMMERCE PrecoEcommerce,
                                                V.COD_MODELO_NF_VENDA_DIRETA ModeloNFVendaDireta,
                                                V.NFE_CHAVE_ACESSO_VENDA_DIRETA ChaveNFVendaDireta,
                                                OFS.IDENTIFICACAO as Identificacao 
                                        FROM VEI_VEICULO V
                                        LEFT JOIN OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = V.CHASSI) 
                                        WHERE V.EMPRESA = :Empresa 
                                        AND V.CHASSI = :Chassi ", new { Empresa, Chassi }, transaction);
        }

        /// <returns> REVENDA_ORIGEM </returns>
        public IDictionary<string, object> SQL_BuscaRevendaOrigem_VeiVeiculo(string pfVeiculo, int pfEmpresa)
        {
            // Reads only REVENDA_ORIGEM for one vehicle, filtered by company and vehicle code (not
            // chassis). The values are bound by name, so the order of the pfEmpresa and pfVeiculo
            // properties in the anonymous object does not matter.
            string sql =
                @" select REVENDA_ORIGEM 
                      from vei_veiculo
                     where EMPRESA = :pfEmpresa
                       and VEICULO = :pfVeiculo";

            // The row comes back as a column-name-to-value dictionary, so callers read it with the
            // key "REVENDA_ORIGEM" rather than through a typed model.
            return DbContext.ToDictionary(sql, new { pfEmpresa, pfVeiculo });
        }

        /// <summary>
        /// Writes a temporary price for one vehicle through the shared Conexao instance, outside
        /// any DbContext transaction.
        /// </summary>
        public void AtualizarVeiVeiculoPrecoTemp(int Empresa, string Veiculo, decimal PrecoTemp)
        {
            try
            {
                // decimal.ToString() follows the current culture, so under a comma-decimal culture
                // 1234.56m prints as "1234,56"; replacing the comma gives the SQL numeric literal
                // 1234.56. The default decimal format has no thousands separators, so the only
                // comma is the decimal one. The vehicle code is embedded inside quotes after its
                // single quotes are doubled.
                string sSql = $" update VEI_VEICULO set PRECO_TEMP = {PrecoTemp.ToString().Replace(",", ".")} where EMPRESA = {Empresa} and VEICULO = '{EscaparAspasSql(Veiculo)}'";
                // ManipulasiData receives the finished statement text and takes no transaction
                // argument, so this update is not tied to a caller's transaction.
                Conexao.GetInstance().ManipulasiData(sSql);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException carrying only the inner message
                // text; the original exception object is not passed on.
                throw new BeltaroException("Falha ao atualizar VEI_VEICULO.PRECO_TEMP. " + ex.Message);
            }
        }

        /// <summary>
        /// Altera o preço de custo do veículo.
        /// </summary>
        /// <param name="precoRequest"> Parâmetros para fazer a alteração do preço.</param>
        /// <param name="transaction"> Caso isso faça parte de uma transação já em execução</param>
        /// <returns>Retorna uma string se for atualizado.</returns>
        public string AlteraPrecoConcessionariaVeiVeiculo(VeiVeiculoPrecoConcessionariaRequest precoRequest, IDbTransaction transaction = null)
        {
            // The price is turned into text with a dot separator, for example 85000,5 under a
            // comma culture becomes "85000.5", and that string is what gets bound to
            // :PrecoConcessionariaBr.
            string preco = precoRequest.PrecoConcessionaria.ToString().Replace(",", ".");

            // Only PRECO_CONCESSIONARIA changes, and the row is matched by company and vehicle
            // code taken from the request.
            string sSql = @"UPDATE VEI_VEICULO SET 
						PRECO_CONCESSIONARIA = :PrecoConcessionariaBr  
					WHERE
						EMPRESA = :Empresa 
					AND VEICULO = :Veiculo ";
            try
            {
                // Execute returns the number of affected rows. Any count above zero means the
                // company/vehicle pair matched. Zero means no such vehicle, which is reported
                // through the returned message instead of an exception.
                if (DbContext.Execute(sSql, new { Empresa = precoRequest.Empresa, PrecoConcessionariaBr = preco, Veiculo = precoRequest.Veiculo }, transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception E)
            {
                // The wrapped message includes the full E.ToString() text, and 412 is passed as
                // the last constructor argument.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + E.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Faz Update dos dados na tabela VEI_VEICULO e cria log de alteração para campos da reserva.
        /// Ao final de todo o processo caso não exista nenhum erro é executado o comando "transaction.Commit()".
        /// </summary>
        public void AtualizarVeiVeiculoReserva(VeiVeiculoReservaModel ObjAnterior,
                                                      VeiVeiculoReservaModel ObjAtual,
                                                      int pRevenda, int pUsuario, IDbTransaction transaction = null)
        {
            // b records whether the caller supplied a transaction. That decides ownership: this
            // method commits or rolls back only a transaction it opened itself and leaves a
            // caller's transaction for the caller to finish.
            var b = transaction != null;
            if (!b)
                transaction = DbContext.IniciaTransacao();

            try
            {
                // Every :Name placeholder is bound from the property of the same name on ObjAtual,
                // so ObjAtual must carry the key fields Empresa and Veiculo along with the nine
                // reservation fields being written.
                string Sql =
                    $@" update VEI_VEICULO set RESERVADO = :Reservado,
                                                       CLIENTE_RESERVA = :ClienteReserva,
                                                       DTA_RESERVA = :DtaReserva,
                                                       OBSERVACAO_RESERVA = :ObservacaoReserva,
                                                       DTA_FIM_RESERVA = :DtaFimReserva,
                                                       EMPRESA_VENDEDOR_RESERVA = :EmpresaVendedorReserva,
                                                       REVENDA_VENDEDOR_RESERVA = :RevendaVendedorReserva,
                                                       VENDEDOR_RESERVA = :VendedorReserva,
                                                       TIPO_RESERVA = :TipoReserva    
                                                 where EMPRESA = :Empresa
                                                   and VEICULO = :Veiculo";


                // The affected-row count is not checked, so a company/vehicle pair with no row
                // still goes on to the commit and the log entry.
                DbContext.Execute(Sql, ObjAtual, transaction);

                // With an owned transaction, the commit comes right after the update and before
                // the log entry is written. With a caller's transaction, both the update and the
                // log entry run inside it and nothing is committed here.
                if (!b)
                    DbContext.CommitTransaction();

                // The log key is "Empresa-Veiculo"; for example, company 1 and vehicle "4711" give
                // "1-4711". Both snapshots are passed as object so the log call receives the
                // before and after values of the reservation fields.
                new FuncoesGerais(DbContext).GravaLogAlteracao(ObjAtual.Empresa, 1, "A", "VEI_VEICULO", $"{ObjAtual.Empresa}-{ObjAtual.Veiculo}",
                                                               (object)ObjAnterior, (object)ObjAtual, transaction);
            }
            catch (Exception ex)
            {
                // Rollback happens only for a transaction opened by this method; when the caller
                // owns the transaction it is left open and the exception goes up to the caller.
                if (!b)
                    DbContext.RollbackTransaction();

                // Only the inner message is carried into the BeltaroException.
                throw new BeltaroException("Falha ao atualizar reserva VEI_VEICULO. " + ex.Message);
            }
        }

        /// <summary>
        /// Faz Update dos dados de observação da reserva na tabela VEI_VEICULO e cria log de alteração.
        /// Ao final de todo o processo caso não exista nenhum erro é executado o comando "transaction.Commit()".
        /// </summary>
        public void AtualizarVeiVeiculoObservacaoReserva(VeiVeiculoObservacaoReservaModel ObjAnterior,
                                                      VeiVeiculoObservacaoReservaModel ObjAtual,
                                                      int pRevenda, int pUsuario)
        {
            // This method opens its own Conexao and transaction instead of using DbContext. It
            // also publishes the connection in the static Conexao.obj for the duration of the work
            // and sets it back to null on both the success and the failure path.
            Conexao cn = new Conexao();
            cn.IniciaTransacao();
            Conexao.obj = cn;
            try
            {
                string Sql =
                    $@" update VEI_VEICULO set OBSERVACAO_RESERVA = :ObservacaoReserva
                                                 where EMPRESA = :Empresa
                                                   and VEICULO = :Veiculo";

                // The :ObservacaoReserva, :Empresa and :Veiculo placeholders are filled from
                // ObjAtual here, and the resulting text is executed directly by ManipulasiData.
                Sql = cn.MapeiaPropriedadesParaSQL(Sql, ObjAtual);

                cn.ManipulasiData(Sql);

                // The log call gets a null transaction and runs before the commit below. If it
                // throws, the catch block rolls back the observation update as well.
                new FuncoesGerais().GravaLogAlteracao(ObjAtual.Empresa, 1, "A", "VEI_VEICULO", $"{ObjAtual.Empresa}-{ObjAtual.Veiculo}",
                                                               (object)ObjAnterior, (object)ObjAtual, null);
                // The commit is the last database step, so the update is kept only when both the
                // update and the log write succeeded.
                cn.FazCommit();
                 
                cn.FechaConexao();
                Conexao.obj.FechaConexao();
                Conexao.obj = null;
            }
            catch (Exception ex)
            {
                // Rolls back the uncommitted update, then closes the connection and clears the
                // static reference, the same cleanup as the success path, before rethrowing.
                cn.FazRollback();

                cn.FechaConexao();
                Conexao.obj.FechaConexao();
                Conexao.obj = null;

                throw new BeltaroException("Falha ao atualizar observação da reserva VEI_VEICULO. " + ex.Message);
            }
        }

        /// <summary>
        /// Obtém Revenda da nota de entrada do veículo informado.
        /// A informação é obtida dos campos EMPRESA_NFENTRADA, SERIE_NOTA_NFENTRADA, NUMERO_NOTA_NFENTRADA da tabela VEI_VEICULO.
        /// </summary>
        public int ObterRevendaNFEntrada(int Empresa, string Veiculo)
        {
            // Returns the REVENDA_NFENTRADA value for one vehicle as an int, with 0 as the
            // fallback for every case where no usable number is found.
            try
            {
                int RevendaNFEntrada = 0;
                string sSql =
                    $@" select REVENDA_NFENTRADA 
                                   from VEI_VEICULO
                                  where EMPRESA = {Empresa}
                                    and VEICULO = '{EscaparAspasSql(Veiculo)}'";

                // GetData returns a DataSet, and only the first table and first row are read.
                var beltaro = Conexao.GetInstance().GetData(sSql, null, false);
                // The conversion is attempted only when a row exists and the column's text is not
                // empty; a DBNull value turns into "" through ToString and is skipped here.
                if (beltaro.Tables[0].Rows.Count > 0 && !String.IsNullOrEmpty(beltaro.Tables[0].Rows[0]["REVENDA_NFENTRADA"].ToString()))
                {
                    int revenda = 0;
                    // TryParse turns text such as "12" into 12; non-numeric text yields 0 instead
                    // of an exception, so a missing vehicle, an empty column and unparsable text
                    // all return 0.
                    RevendaNFEntrada = int.TryParse(beltaro.Tables[0].Rows[0]["REVENDA_NFENTRADA"].ToString(), out revenda) == true ? revenda : 0;
                }

                return RevendaNFEntrada;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao obter Revenda da nota de entrada do Veículo " + Veiculo + " tabela VEI_VEICULO. " + ex.Message);
            }
        }

        /// <summary>
        /// Obtém os dados da reserva do veículo.
        /// </summary>
        public VeiVeiculoReservaModel ObterDadosReserva(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            try
            {
                // Both joins are LEFT JOINs, so the vehicle row is returned even without a
                // reservation client or vendor; NomeClienteReserva and NomeVendedorReserva are
                // then null. The vendor is matched on the three-part key of company, revenda and
                // vendor code.
                string sSql =
                    @" SELECT VEI.EMPRESA Empresa,
                                        VEI.VEICULO Veiculo, 
                                        VEI.RESERVADO Reservado,
                                        VEI.CLIENTE_RESERVA ClienteReserva,
                                        CLI.NOME NomeClienteReserva,
                                        VEI.OBSERVACAO_RESERVA ObservacaoReserva,
                                        VEI.DTA_RESERVA DtaReserva,
                                        VEI.DTA_FIM_RESERVA DtaFimReserva,
                                        VEI.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
                                        VEI.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,
                                        VEI.VENDEDOR_RESERVA VendedorReserva,
                                        VEN.NOME NomeVendedorReserva,
                                        VEI.TIPO_RESERVA TipoReserva
                                   FROM VEI_VEICULO VEI
                                   LEFT JOIN FAT_CLIENTE CLI ON (VEI.CLIENTE_RESERVA = CLI.CLIENTE)
                                   LEFT JOIN FAT_VENDEDOR VEN ON (VEI.EMPRESA_VENDEDOR_RESERVA = VEN.EMPRESA 
                                                               AND VEI.REVENDA_VENDEDOR_RESERVA = VEN.REVENDA 
                                                               AND VEI.VENDEDOR_RESERVA = VEN.VENDEDOR)
                                  WHERE VEI.EMPRESA = :empresa
                                    AND VEI.VEICULO = :veiculo";

                // The optional transaction lets this read run inside a caller's transaction, for
                // example before the update done by AtualizarVeiVeiculoReserva.
                return DbContext.Obter<VeiVeiculoReservaModel>(sSql, new { empresa, veiculo }, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao obter dados da reserva do veículo " + veiculo + " tabela VEI_VEICULO. " + ex.Message);
            }
        }

        public VeiVeiculoObservacaoReservaModel ObterDadosObservacaoReserva(int Empresa, string Veiculo)
        {
            try
            {
                // EMPRESA and VEICULO keep their column names while OBSERVACAO_RESERVA is aliased
                // to ObservacaoReserva for the model property.
                string sSql =
                    $@" select EMPRESA,
                                        VEICULO, 
                                        OBSERVACAO_RESERVA ObservacaoReserva
                                    from VEI_VEICULO
                                    where EMPRESA = {Empresa}
                                    and VEICULO = '{EscaparAspasSql(Veiculo)}'";

                // The previous observation read here is the kind of snapshot
                // AtualizarVeiVeiculoObservacaoReserva takes as ObjAnterior for its log entry.
                return Conexao.GetInstance().Obter<VeiVeiculoObservacaoReservaModel>(sSql, true);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao obter dados de observação da reserva do veículo " + Veiculo + " tabela VEI_VEICULO. " + ex.Message);
            }
        }

        /// <summary>
        /// Acts as a check before reserving: it throws when the vehicle already has a running
        /// reservation and otherwise returns a success message. It writes nothing itself.
        /// </summary>
        public string VeiculoReservado(int Empresa, string Veiculo)
        {
            var reserva = ObterDadosReserva(Empresa, Veiculo);
            // A reservation counts as active only when Reservado is 'S' and its end date is later
            // than now. A null DtaFimReserva falls back to yesterday, so 'S' with no end date
            // counts as expired; for example, 'S' with an end date of tomorrow throws, while 'S'
            // with null does not.
            if (reserva.Reservado == 'S' && reserva.DtaFimReserva.GetValueOrDefault(DateTime.Now.AddDays(-1)) > DateTime.Now)
            {
                // {0} receives the vendor name followed by the reservation end date, both appended
                // in the string.Format call below.
                string ret = "Este veículo já está reservado.\r\nVendedor [{0}]";
                // Missing vendor key parts are passed as -1 to the name lookup, and the result
                // goes into a BeltaroParametrosRequestInvalidos exception.
                throw new BeltaroParametrosRequestInvalidos(string.Format(ret,
                $"{new FatVendedorModulo().ObterVendedorNome(reserva.EmpresaVendedorReserva.GetValueOrDefault(-1), 
                                                                       reserva.RevendaVendedorReserva.GetValueOrDefault(-1), 
                                                                       reserva.VendedorReserva.GetValueOrDefault(-1))}" 
                +$" Data de Fim da Reserva: {reserva.DtaFimReserva}"));
            }
            // Reached when the vehicle is not reserved or the reservation has ended; no
            // reservation fields are changed by this method.
            return "Veículo reservado com sucesso.";
            
        }

        /// <summary>
        /// Retorna se o veículo é novo ou usado.
        /// </summary>
        public char ObterNovoUsado(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            // Reads the single NOVO_USADO column for one vehicle, matched by company and vehicle
            // code.
            string sql = @"SELECT NOVO_USADO
                              FROM VEI_VEICULO
                             WHERE EMPRESA = :empresa
                               AND VEICULO = :veiculo";

            // The scalar is returned as a char, matching how the Reservado flag is compared
            // against 'S' elsewhere in this class.
            return DbContext.ObterScalar<char>(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Obtém o chassi dos veículos no estoque que estão disponíveis para venda, parecidos com o veículo informado e que estão no estoque há mais tempo.
        /// </summary>
        public string ObterVeiculoMaisAntigo(int Empresa, int Revenda, int Proposta, string Veiculo)
        {
            // string.Format fills SQL_VEICULOS_MAIS_ANTIGOS positionally: {0} = Empresa, {1} =
            // escaped Veiculo, {2} = Revenda, {3} = Proposta. This order must match the
            // placeholders in that text, and ObterVeiculosMaisAntigos uses the same order.
            string sSql = string.Format(SQL_VEICULOS_MAIS_ANTIGOS, Empresa, EscaparAspasSql(Veiculo), Revenda, Proposta);
            // Only a single string value comes back, described by the summary as the chassis.
            return Conexao.GetInstance().GetScalar<string>(sSql);
        }

        /// <summary>
        /// Retorna uma lista de veículos parecidos.
        /// </summary>
        public List<VeiVeiculoCaracteristicasModel> ObterVeiculosMaisAntigos(int Empresa, int Revenda, int Proposta, string Veiculo)
        {
            // Formats the same query text with the same arguments as ObterVeiculoMaisAntigo, so
            // both apply the same filter and ordering. This one maps every returned row to
            // VeiVeiculoCaracteristicasModel.
            string sSql = string.Format(SQL_VEICULOS_MAIS_ANTIGOS, Empresa, EscaparAspasSql(Veiculo), Revenda, Proposta);
            return Conexao.GetInstance().ObterLista<VeiVeiculoCaracteristicasModel>(sSql, false);
        }

        /// <summary>
        /// Doubles each single quote so the value can be written between quotes in a SQL literal;
        /// for example O'B becomes O''B. A null input returns null because of the ?. operator.
        /// </summary>
        private static string EscaparAspasSql(string valor)
        {
            return valor?.Replace("'", "''");
        }

    }
}
