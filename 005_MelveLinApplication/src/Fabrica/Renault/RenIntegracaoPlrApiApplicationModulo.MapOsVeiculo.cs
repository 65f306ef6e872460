/*
 * Turns flat query rows into grouped payloads for service orders and vehicle sales, and builds SQL
 * fragments for looking up a dealer and totalling receivable titles. Service order rows are
 * grouped by Empresa, Revenda and order number, and vehicle rows by invoice keys. Header fields
 * come from the first row of each group, and Ids are sequential strings starting at "1" on each
 * call. The SQL helpers feed one another: MontaSqlValorTituloAReceber joins the client clause, the
 * current database time and the credit title filter into one scalar subquery column.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Fabrica.Renault
{
    // The maker's load models, not the MelveLin.Application.Veiculo / NotaFiscal namespaces nor the financial Vendedor.
    using NotaFiscal = MelveLin.DTO.Models.Fabrica.Renault.NotaFiscal;
    using Veiculo = MelveLin.DTO.Models.Fabrica.Renault.Veiculo;
    using Vendedor = MelveLin.DTO.Models.Fabrica.Renault.Vendedor;

    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Builds one service order payload per distinct Empresa, Revenda and NumeroOrdemServico,
        /// with the order's invoices and services collected from all rows of that group.
        /// </summary>
        private IEnumerable<PlrApiCargaOrdemServicoEnvio> MapPlrApiCargaOrdemServicoEnvio(List<PlrApiCargaOrdemServicoModel> toMap)
        {
            // Items keeps every row of the order, because invoice and service details vary from
            // row to row while the header repeats.
            var data = toMap.GroupBy(x => new { x.Empresa, x.Revenda, x.NumeroOrdemServico }).Select(g => new { OrdemServico = g.Key, Items = g.ToList() }).ToList();
            // The lambda captures contador and increments it once per group. The final ToList runs
            // the lambda immediately, so Ids are fixed before the method returns.
            int contador = 1;
            return data.Select(OrdemServico =>
            {
                // GroupBy keeps source order, so this is the order's earliest row in toMap. If
                // rows disagree on a header value, the earliest row wins.
                var primeiro = toMap.Where(x => x.Empresa == OrdemServico.OrdemServico.Empresa &&
                                                            x.Revenda == OrdemServico.OrdemServico.Revenda &&
                                                            x.NumeroOrdemServico == OrdemServico.OrdemServico.NumeroOrdemServico).First();
                // Invoices drop rows whose number is null or not above zero and keep the first row
                // per number, so numbers 10, 10, 0 and 11 give two invoices. Services collapse
                // only rows that match on all nine grouped fields, so the same code with a
                // different quantity stays a separate service.
                return new PlrApiCargaOrdemServicoEnvio()
                {
                    Id = contador++.ToString(),
                    ConcessionariaId = primeiro.ConcessionariaId,
                    FilialId = primeiro.FilialId,
                    TipoOrdemServico = primeiro.TipoOrdemServico,
                    NumeroOrdemServico = primeiro.NumeroOrdemServico.ToString(),
                    FuncionarioAbertura = new Funcionario()
                    {
                        CpfCnpj = primeiro.FuncionarioAberturaCpfCnpj,
                        Nome = primeiro.FuncionarioAberturaNome,
                        TipoPessoa = primeiro.FuncionarioAberturaTipoPessoa,
                        Cargo = primeiro.FuncionarioAberturaCargo,
                    },
                    FuncionarioCancelamento = new Funcionario()
                    {
                        CpfCnpj = primeiro.FuncionarioCancelamentoCpfCnpj,
                        Nome = primeiro.FuncionarioCancelamentoNome,
                        TipoPessoa = primeiro.FuncionarioCancelamentoTipoPessoa,
                        Cargo = primeiro.FuncionarioCancelamentoCargo
                    },
                    DataAbertura = primeiro.DataAbertura,
                    DataFechamento = primeiro.DataFechamento,
                    DataCancelamento = primeiro.DataCancelamento,
                    NotasFiscais = OrdemServico.Items
                        .FindAll(x => x.NotasFiscaisNumero.HasValue &&
                                        x.NotasFiscaisNumero.Value > 0)
                        .GroupBy(x => x.NotasFiscaisNumero.Value)
                        .Select(x => x.First())
                        .Select(x => new NotaFiscal()
                        {
                            Numero = x.NotasFiscaisNumero,
                            Serie = x.NotasFiscaisSerie,
                            DataFaturamento = x.NotasFiscaisDataFaturamento,
                            DataCancelamento = x.NotasFiscaisDataCancelamento,
                            Status = x.NotasFiscaisStatus,
                            Tipo = x.NotasFiscaisTipo,
                            Total = x.NotasFiscaisTotal
                        })
                        .ToList(),
                    Cliente = new Cliente()
                    {
                        CpfCnpj = primeiro.ClienteCpfCnpj,
                        Nome = primeiro.ClienteNome,
                        TipoPessoa = primeiro.ClienteTipoPessoa
                    },
                    Veiculo = new Veiculo()
                    {
                        Chassi = primeiro.VeiculoChassi,
                        CodigoExterno = primeiro.VeiculoCodigoExterno,
                        Marca = primeiro.VeiculoMarca,
                        Modelo = primeiro.VeiculoModelo,
                        AnoFabricacao = primeiro.VeiculoAnoFabricacao,
                        AnoModelo = primeiro.VeiculoAnoModelo,
                        Descricao = primeiro.VeiculoDescricao,
                        Placa = primeiro.VeiculoPlaca
                    },
                    Servicos = OrdemServico.Items
                        .GroupBy(x => new { x.NroLancamentoServico, x.ServicosCodigo, x.ServicosDescricao, x.ServicosQuantidade, x.ServicosValorUnitario, x.ServicosValorTotalBruto, x.ServicosValorDesconto, x.ServicosValorCustoMedio, x.ServicosValorTotalLiquido })
                        .Select(g => g.First())
                        .Select(x => new Servico()
                        {
                            Id = x.NroLancamentoServico,
                            Codigo = x.ServicosCodigo,
                            Descricao = x.ServicosDescricao,
                            Quantidade = x.ServicosQuantidade,
                            ValorUnitario = x.ServicosValorUnitario,
                            ValorTotalBruto = x.ServicosValorTotalBruto,
                            ValorDesconto = x.ServicosValorDesconto,
                            ValorCustoMedio = x.ServicosValorCustoMedio,
                            ValorTotalLiquido = x.ServicosValorTotalLiquido
                        })
                        .ToList(),
                    CodigoControlePrisma = primeiro.CodigoControlePrisma,
                    MotivoCancelamento = primeiro.MotivoCancelamento,
                    StatusOrdemServico = primeiro.StatusOrdemServico,
                    ValorTotalBruto = primeiro.ValorTotalBruto,
                    ValorDesconto = primeiro.ValorDesconto,
                    ValorImpostos = primeiro.ValorImpostos,
                    ValorTotalLiquido = primeiro.ValorTotalLiquido
                };
            }).ToList();
        }

        /// <summary>
        /// Builds one vehicle sale payload per invoice group and fills every field from the group's
        /// first row.
        /// </summary>
        private IEnumerable<PlrApiCargaVeiculoEnvio> MapPlrApiCargaVeiculoEnvio(List<PlrApiCargaVeiculoModel> toMap)
        {
            // The Select below is returned without ToList, so contador advances, and Ids are
            // assigned, only when the caller enumerates the result.
            int contador = 1;
            // The row's own Contador field is part of the key, so rows that share an invoice
            // number, series and transaction type still split when Contador differs.
            return toMap.GroupBy(grupoVeiculo => new
            {
                grupoVeiculo.Empresa,
                grupoVeiculo.Revenda,
                grupoVeiculo.NumeroNotaFiscal,
                grupoVeiculo.SerieNotaFiscal,
                grupoVeiculo.TipoTransacao,
                grupoVeiculo.Contador,
            }).Select(Veiculo =>
            {
                var primeiro = Veiculo.First();
                // The verbatim string matches the four literal characters backslash, r, backslash,
                // n, not a real line break. A stored text such as A\r\nB becomes A,B.
                var descricaoVeiculo = primeiro.VeiculoDescricao.Replace(@"\r\n", ",");
                // The Id fields arrive as strings. Any value that int.TryParse rejects, such as an
                // empty string, becomes null instead of throwing, and "12" becomes 12. The
                // description is then cut to at most 255 characters after the replacement.
                return new PlrApiCargaVeiculoEnvio()
                {
                    Id = contador++.ToString(),
                    ConcessionariaId = int.TryParse(primeiro.ConcessionariaId, out var concessionariaId) ? concessionariaId : null,
                    FilialEntradaVeiculoId = int.TryParse(primeiro.FilialEntradaVeiculoId, out var filialEntradaVeiculoId) ? filialEntradaVeiculoId : null,
                    FilialSaidaVeiculoId = int.TryParse(primeiro.FilialSaidaVeiculoId, out var filialSaidaVeiculoId) ? filialSaidaVeiculoId : null,
                    DataEntradaVeiculo = primeiro.DataEntradaVeiculo,
                    DataSaidaVeiculo = primeiro.DataSaidaVeiculo,
                    NumeroNotaFiscal = primeiro.NumeroNotaFiscal.ToString(),
                    ValorVendaVeiculo = primeiro.ValorVendaVeiculo,
                    ValorDespesaVeiculo = primeiro.ValorDespesaVeiculo,
                    ValorMargemVeiculo = primeiro.ValorMargemVeiculo,
                    TipoVendaVeiculo = primeiro.TipoVendaVeiculo,
                    Veiculo = new Veiculo()
                    {
                        Chassi = primeiro.VeiculoChassi,
                        CodigoExterno = primeiro.VeiculoCodigoExterno,
                        Marca = primeiro.VeiculoMarca,
                        Modelo = primeiro.VeiculoModelo,
                        AnoFabricacao = primeiro.VeiculoAnoFabricacao,
                        AnoModelo = primeiro.VeiculoAnoModelo,
                        Descricao = descricaoVeiculo.Substring(0, Math.Min(255, descricaoVeiculo.Length)),
                        Placa = primeiro.VeiculoPlaca
                    },
                    Cliente = new Cliente()
                    {
                        CpfCnpj = primeiro.ClienteCpfCnpj,
                        Nome = primeiro.ClienteNome,
                        TipoPessoa = primeiro.ClienteTipoPessoa,
                        Segmento = primeiro.ClienteSegmento
                    },
                    Vendedor = new Vendedor()
                    {
                        CpfCnpj = primeiro.VendedorCpfCnpj,
                        Nome = primeiro.VendedorNome,
                        TipoPessoa = primeiro.VendedorTipoPessoa,
                        Cargo = primeiro.VendedorCargo
                    },
                };
            });
        }

        /// <summary>
        /// Resolves the local Empresa, Revenda and Cliente mapped in REN_PARAMETRO to the given
        /// MUVSTOK group and branch Ids.
        /// </summary>
        private PlrApiGerRevenda RetornaPlrApiGerRevendaByMuvstokId(int codigoGrupoEmpresa, int codigoEmpresa)
        {
            // The values are bound as named parameters, so the Ids are never concatenated into the
            // SQL text.
            string sql = @" SELECT 
                                    GR.EMPRESA Empresa,
                                    GR.REVENDA Revenda,
                                    GR.CLIENTE Cliente
                              FROM REN_PARAMETRO RP
                              INNER JOIN GER_REVENDA GR on (GR.EMPRESA = RP.EMPRESA and GR.REVENDA = RP.REVENDA)
                              WHERE ID_CONCESSIONARIA_MUVSTOK = :codigoGrupoEmpresa
                              AND ID_FILIAL_MUVSTOK = :codigoEmpresa
                              ";

            // When no row maps, it raises BeltaroException with code 412 and a message built from
            // PARAMETRO_MUVSTOK_PLR_API and both Ids.
            return DbContext.Obter<PlrApiGerRevenda>(sql, new { codigoGrupoEmpresa, codigoEmpresa }) ?? throw new BeltaroException(String.Format(PARAMETRO_MUVSTOK_PLR_API, codigoGrupoEmpresa, codigoEmpresa), null, 412);
        }

        /// <summary>
        /// Returns the current date and time as a SQL literal for the connected database's dialect,
        /// for comparisons inside generated SQL.
        /// </summary>
        private string MontaSqlDataHoraCorrente()
        {
            var SGBD_Plataforma = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The time is read from the database rather than the application host, so the
            // comparison uses the server's clock.
            DateTime dataHoraCorrente = funcoesGerais.DataHoraBD();
            return CNPUtils.DataPSql(dataHoraCorrente, SGBD_Plataforma);
        }

        /// <summary>
        /// Returns the right-hand side that follows a client column in generated SQL. It depends on
        /// the outer query exposing FAT_CLIENTE as FC.
        /// </summary>
        private string MontaSqlClauseWhereCliente(char? utilizarLimiteGrupo)
        {
            // A null flag counts as 'N' and compares against the single client. Any other value,
            // such as 'S', widens the match to every client in FC's GRUPO_CLIENTE.
            if ((utilizarLimiteGrupo ?? 'N') == 'N')
            {
                return " = FC.CLIENTE ";
            }

            return
                     " IN (SELECT CLIENTE " +
                     "        FROM FAT_CLIENTE FCL " +
                     "       WHERE FCL.GRUPO_CLIENTE = FC.GRUPO_CLIENTE) ";
        }


        /// <summary>
        /// Builds an optional AND filter limiting the title type column named by aliasAtributo to
        /// the credit kinds enabled in the financial parameters.
        /// </summary>
        private string MontaSqlClauseWhereTitulosCredito(FinParametroModel dadosFinParametro, string aliasAtributo)
        {
            string sqlRetorno = string.Empty;
            string tituloCredito = string.Empty;

            // Each enabled flag appends its quoted code followed by a comma. The final comma is
            // removed below.
            if (dadosFinParametro.ConsLimitecredCartao == 'S')
            {
                tituloCredito += "'CT',";
            }
            if (dadosFinParametro.ConsLimitecredCheque == 'S')
            {
                tituloCredito += "'CH',";
            }
            if (dadosFinParametro.ConsLimitecredCtareceber == 'S')
            {
                tituloCredito += "'CR',";
            }
            // When no flag is 'S', the string stays empty and no type filter is added.
            if (!string.IsNullOrEmpty(tituloCredito.Trim()))
            {
                // This drops the trailing comma, and the fixed codes are put in front. With card
                // and receivable enabled, "'CT','CR'," yields " AND alias IN
                // ('CF','AD','CP','CT','CR') ".
                tituloCredito = CNPUtils.Copy(tituloCredito.ToString(), 0, (tituloCredito.ToString().Length - 1));
                tituloCredito = "'CF','AD','CP'," + tituloCredito;
                sqlRetorno = $" AND {aliasAtributo} IN ({tituloCredito}) ";
            }
            return sqlRetorno;
        }

        /// <summary>
        /// Returns a select-list column named ValorTituloAReceber that sums the open receivable
        /// titles of the outer query's client, or of the client's group.
        /// </summary>
        private string MontaSqlValorTituloAReceber(FinParametroModel dadosFinParametro)
        {
            // The outer COALESCE turns an empty set into 0, and the inner one treats null
            // VAL_TITULO as 0.
            string sqlValorTitulo = "(COALESCE((SELECT SUM(COALESCE(VAL_TITULO, 0)) " +
                                    "                 FROM FIN_TITULO FT " +
                                    "                WHERE FT.CLIENTE ";

            // This supplies the right-hand side for FT.CLIENTE, which the string above leaves
            // open.
            var sqlClausure = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            // Only receivable titles ('R') with status 'EM' count. Types BC and CX are excluded,
            // the due date must be on or after the current database time, and the key columns must
            // be positive.
            sqlClausure += " AND FT.PAGAR_RECEBER = 'R'" +
                             "\n AND FT.STATUS = 'EM'" +
                             "\n AND FT.TIPO  <> 'BC'" +
                             "\n AND FT.TIPO  <> 'CX'" +
                             "\n AND FT.DTA_VENCIMENTO >= " + MontaSqlDataHoraCorrente() + "\t" +
                             "\n AND FT.EMPRESA > 0" +
                             "\n AND FT.REVENDA > 0" +
                             "\n AND FT.TITULO  > 0 ";
            // This adds nothing when no credit kind is enabled in the parameters.
            sqlClausure += MontaSqlClauseWhereTitulosCredito(dadosFinParametro, ALIAS_ATRIBUTO_FT_TIPO);

            // The closing parentheses end the subquery and the outer COALESCE before the column
            // alias.
            return sqlValorTitulo + sqlClausure + "),0)) ValorTituloAReceber";
        }
    }
}
