/*
 * Builds a vehicle inventory for one or more company.branch stores and can export it as
 * semicolon-separated UTF-8 bytes. ObterListaInventarioVeiculos joins one SQL block per store with
 * UNION and runs it. It filters rows by Tipo and IndicaPropriedade. When third-party quantities
 * are requested, it reclassifies ownership with AtualizaIndicadorPropriedade and merges extra rows
 * through AdicionaRegistrosTerceiros. It then adds a placeholder row for each store that returned
 * nothing and sorts the list. ObterCsvInventarioVeiculos consumes that list, while
 * ObterConfiguracao supplies the store list, user functions and date parameter a caller needs to
 * fill the parameters.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace MelveLin.Pecas.Modulos
{
    public class PecInventarioVeiculosModulo : BaseModulo
    {

        /// <summary>
        /// Shared helper that every method here uses for store lookup, permission checks, SQL
        /// building and ownership codes.
        /// </summary>
        readonly FuncoesGerais funcoesGerais = new();

        public PecConfiguracaoInventarioVeiculosModel ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            // An empty or whitespace result falls back to the single current store, so empresa 1
            // and revenda 3 give "1.3".
            var empresaRevenda = funcoesGerais.VerificaEmpresaRevenda("", "ER", 84290, usuario, empresa);
            if (String.IsNullOrWhiteSpace(empresaRevenda))
            {
                empresaRevenda = $"{empresa}.{revenda}";
            }

            // The date parameter is always read with branch 1; the inventory query re-reads it per
            // store rather than using this value.
            var TipoDataOs = new VeiParametroModulo().ObterParametro<char?>(empresa, 1, "DTA_INVENTARIO_VEICULO");

            return new PecConfiguracaoInventarioVeiculosModel()
            {
                FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 228, 284 }),
                EmpresaRevenda = empresaRevenda,
                TipoDataOs = TipoDataOs
            };
        }

        public List<PecInventarioVeiculosModel> ObterListaInventarioVeiculos(PecParametrosInventarioVeiculos parametros)
        {
            // Selection mode 3 is rejected before any query runs, and only when past-date
            // inventory is requested.
            if (parametros.SelecionarPor == 3 && parametros.InventarioDatasPassadas)
            {
                throw new BeltaroParametrosRequestInvalidos("A opção <Selecionar por: Situação> só pode ser utilizada para geração do inventário atual.");
            }

            // sBanco only selects the date literal syntax for CNPUtils.DataPSql in the third-party
            // queries.
            String sBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // Without a store list, or without permission for function 284, the user is limited to
            // their own store and any requested list is discarded.
            if (String.IsNullOrWhiteSpace(parametros.EmpresaRevenda) || !funcoesGerais.PermissaoFuncao(parametros.Usuario, 284))
            {
                parametros.EmpresaRevenda = $"{parametros.Empresa}.{parametros.Revenda}";
            }

            var sEmpresaRevenda = parametros.EmpresaRevenda;
            if (!String.IsNullOrEmpty(parametros.Situacoes))
            {
                // Each comma-separated item is wrapped in single quotes for an SQL IN list after
                // doubling embedded quotes, so N,U becomes 'N','U'. These fields are rewritten in
                // place on the caller's object.
                parametros.Situacoes = "'" + parametros.Situacoes.Replace("'", "''").Replace(",", "','") + "'";
            }

            if (!String.IsNullOrEmpty(parametros.Transacoes))
            {
                parametros.Transacoes = "'" + parametros.Transacoes.Replace("'", "''").Replace(",", "','") + "'";
            }

            if (!String.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros))
            {
                parametros.TransacoesRevendaPoderTerceiros = "'" + parametros.TransacoesRevendaPoderTerceiros.Replace("'", "''").Replace(",", "','") + "'";
            }

            if (!String.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
            {
                parametros.TransacoesTerceirosPoderRevenda = "'" + parametros.TransacoesTerceirosPoderRevenda.Replace("'", "''").Replace(",", "','") + "'";
            }

            var strSQL = String.Empty;

            // The store loops stop when SeparaCampos yields an empty string past the last
            // comma-separated field.
            int i = 0;
            var sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',');

            while (sLoja != "")
            {
                // A part that does not parse becomes 0, so a malformed entry still produces a
                // query for store 0 instead of throwing.
                if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 0, '.'), out var nEmpresa))
                {
                    nEmpresa = 0;
                }

                if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 1, '.'), out var nRevenda))
                {
                    nRevenda = 0;
                }

                var bFinal = false;
                // bFinal is true only for the last store in the list, which is why the next field
                // is peeked before building this block.
                if (CNPUtils.SeparaCampos(sEmpresaRevenda, i + 1, ',').Trim() == "")
                {
                    bFinal = true;
                }

                if (strSQL != "")
                {
                    // UNION merges the per-store blocks into one statement, so identical rows from
                    // different blocks collapse into one.
                    strSQL += " union ";
                }

                // Each store's date-type parameter is fetched separately, so stores can differ in
                // how the inventory date is taken.
                strSQL += funcoesGerais.MontaSQL(nEmpresa, nRevenda.ToString(), parametros.SelecionarPor, parametros.TiposVeiculo, parametros.ImprimirSituacaoContasPagar, parametros.ImprimirIdentificacao, parametros.InventarioDatasPassadas, parametros.DataReferencia, parametros.Transacoes, parametros.Situacoes, parametros.CategoriaVeiculo, "", bFinal, parametros.ImprimirPosicaoDataReferencia, parametros.ConsiderarDespesasCustoVeiculo, "", "", "", false, "", false, parametros.DesconsiderarSomenteValorServicoOSInterna, new VeiParametroModulo().ObterParametro<char?>(nEmpresa, 1, "DTA_INVENTARIO_VEICULO"));

                i++;
                sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',').Trim();
            }

            List<PecInventarioVeiculosModel> inventarioVeiculos = DbContext.ObterLista<PecInventarioVeiculosModel>(strSQL, null, null, true, 600);

            if (parametros.ImprimeQtdePoderTerceiros)
            {
                if (!String.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros) || !String.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
                {
                    // With third-party transactions, exits of owned vehicles (Tipo S,
                    // IndicaPropriedade 0) are dropped; otherwise only entries survive.
                    inventarioVeiculos = inventarioVeiculos.Where(x => (x.Tipo == 'E' && x.IndicaPropriedade == 0) || (x.Tipo == 'E' && x.IndicaPropriedade == 2) ||
                       (x.Tipo == 'S' && x.IndicaPropriedade == 1)).ToList();
                }
                else
                {
                    inventarioVeiculos = inventarioVeiculos.Where(x => x.Tipo == 'E').ToList();
                }
            }
            else
            {
                inventarioVeiculos = inventarioVeiculos.Where(x => x.Tipo == 'E').ToList();
            }

            if (parametros.ImprimeQtdePoderTerceiros)
            {
                if (!String.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros) || !String.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
                {
                    // The month start and the reference date are converted once and reused by
                    // every third-party query below; sDataRef is passed twice.
                    string sDataInicioMes = CNPUtils.DataPSql(parametros.DataReferencia.PrimeiroDia(), sBanco);
                    string sDataDiaMes = CNPUtils.DataPSql(parametros.DataReferencia.UltimoDia(), sBanco);
                    string sDataRef = CNPUtils.DataPSql(parametros.DataReferencia, sBanco);

                    // Reclassification must run on the filtered list before any third-party rows
                    // are merged, so merged rows keep the codes their own query returned.
                    AtualizaIndicadorPropriedade(inventarioVeiculos, parametros);

                    if (!String.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros))
                    {
                        i = 0;
                        sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',');

                        while (sLoja != "")
                        {
                            if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 0, '.'), out var nEmpresa))
                            {
                                nEmpresa = 0;
                            }

                            if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 1, '.'), out var nRevenda))
                            {
                                nRevenda = 0;
                            }

                            // Here each store is queried and merged on its own, unlike the other
                            // direction, which builds one union below.
                            strSQL = funcoesGerais.MontaSQLQtdVeicTerceiros(nEmpresa, nRevenda.ToString(), parametros.TransacoesRevendaPoderTerceiros, sDataRef, sDataInicioMes, sDataRef, funcoesGerais.sPbSQLValCustoContabil, "1", "");
                            var itensTerceiros = DbContext.ObterLista<PecInventarioVeiculosModel>(strSQL, null, null, true);
                            // The main list is re-sorted by vehicle on every store pass, before
                            // merging.
                            inventarioVeiculos = inventarioVeiculos.OrderBy(x => x.Veiculo).ToList();
                            if (itensTerceiros.Any())
                            {
                                AdicionaRegistrosTerceiros(itensTerceiros, inventarioVeiculos);
                            }

                            i++;
                            sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',').Trim();
                        }
                    }

                    if (!String.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
                    {
                        i = 0;
                        sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',');

                        // strSQL still holds the last query from the loop above and must be
                        // cleared before a new union is assembled.
                        strSQL = String.Empty;

                        while (sLoja != "")
                        {
                            if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 0, '.'), out var nEmpresa))
                            {
                                nEmpresa = 0;
                            }

                            if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 1, '.'), out var nRevenda))
                            {
                                nRevenda = 0;
                            }

                            if (strSQL != "")
                            {
                                strSQL += " union ";
                            }
                            // The last-but-one argument is "2" here versus "1" above,
                            // distinguishing the two transaction directions for
                            // MontaSQLQtdVeicTerceiros.
                            strSQL += funcoesGerais.MontaSQLQtdVeicTerceiros(nEmpresa, nRevenda.ToString(), parametros.TransacoesTerceirosPoderRevenda, sDataRef, sDataInicioMes, sDataRef, funcoesGerais.sPbSQLValCustoContabil,
                                "2", "");

                            i++;
                            sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',').Trim();
                        }
                        // Unlike the other direction, all stores go to the database in one
                        // combined query.
                        var itensTerceiros = DbContext.ObterLista<PecInventarioVeiculosModel>(strSQL, null, null, true);
                        itensTerceiros = itensTerceiros.OrderBy(x => x.Veiculo).ToList();

                        if (itensTerceiros.Any())
                        {
                            AdicionaRegistrosTerceiros(itensTerceiros, inventarioVeiculos);
                        }
                    }
                }
            }

            // The same filter is applied again so rows added by AdicionaRegistrosTerceiros obey
            // the same Tipo and ownership rule.
            if (parametros.ImprimeQtdePoderTerceiros)
            {
                if (!string.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros) || !string.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
                {
                    inventarioVeiculos = inventarioVeiculos.Where(x => (x.Tipo == 'E' && x.IndicaPropriedade == 0) ||
                        (x.Tipo == 'E' && x.IndicaPropriedade == 2) ||
                       (x.Tipo == 'S' && x.IndicaPropriedade == 1)).ToList();
                }
                else
                {
                    inventarioVeiculos = inventarioVeiculos.Where(x => x.Tipo == 'E').ToList();
                }
            }
            else
            {
                inventarioVeiculos = inventarioVeiculos.Where(x => x.Tipo == 'E').ToList();
            }

            // Every requested store gets at least one row: a store with no matching
            // QuebraEmpresa/QuebraRevenda receives a zero-value placeholder.
            i = 0;
            sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',');

            while (sLoja != "")
            {
                if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 0, '.'), out var iEmp))
                {
                    iEmp = 0;
                }

                if (!int.TryParse(CNPUtils.SeparaCampos(sLoja, 1, '.'), out var iRev))
                {
                    iRev = 0;
                }

                if (!inventarioVeiculos.Any(x => x.QuebraEmpresa == iEmp && x.QuebraRevenda == iRev))
                {
                    // IndicaPropriedade -1 and an empty Veiculo place this row ahead of real ones
                    // for the same store in the detailed ordering below.
                    var registro = new PecInventarioVeiculosModel()
                    {
                        Empresa = iEmp,
                        Revenda = iRev,
                        RevendaOrigem = iRev,
                        NovoUsado = null,
                        IndicaPropriedade = -1,
                        Chassi = string.Empty,
                        PosicaoFiscal = 0,
                        Modelo = string.Empty,
                        QuebraEmpresa = iEmp,
                        QuebraRevenda = iRev,
                        Veiculo = "",
                        Formula = "0",
                        ValCustoContabil = 0,
                        CFOPEntrada = 0,
                        Tipo = 'E',
                        CategoriaVeiculo = 0,
                    };

                    // In selection mode 2, the current inventory clears DtaEntrada while past-date
                    // inventory clears DtaEntradaSaida.
                    if (parametros.SelecionarPor == 2 && !parametros.InventarioDatasPassadas)
                    {
                        registro.DtaEntrada = null;
                    }

                    if (parametros.SelecionarPor == 2 && parametros.InventarioDatasPassadas)
                    {
                        registro.DtaEntradaSaida = null;
                    }

                    inventarioVeiculos.Add(registro);
                }

                i++;
                sLoja = CNPUtils.SeparaCampos(sEmpresaRevenda, i, ',').Trim();
            }

            if (parametros.ImprimeQtdePoderTerceiros)
            {
                if (!string.IsNullOrEmpty(parametros.TransacoesRevendaPoderTerceiros) || !string.IsNullOrEmpty(parametros.TransacoesTerceirosPoderRevenda))
                {
                    // Only the third-party case is re-sorted; otherwise rows keep query order, and
                    // placeholders stay at the end of the list.
                    if (parametros.InventarioDatasPassadas)
                    {
                        inventarioVeiculos = inventarioVeiculos.OrderBy(x => x.Empresa).ThenBy(x => x.RevendaOrigem).ThenBy(x => x.NovoUsado).ThenBy(x => x.IndicaPropriedade).ThenBy(x => x.Veiculo).ThenBy(x => x.Chassi).ThenBy(x => x.PosicaoFiscal).ToList();
                    }
                    else
                    {
                        inventarioVeiculos = inventarioVeiculos.OrderBy(x => x.Empresa).ToList();
                    }
                }
            }

            return inventarioVeiculos;
        }

        /// <summary>
        /// Adjusts ownership codes in place on the given list, using the code FuncoesGerais returns
        /// for each vehicle at the reference date.
        /// </summary>
        public void AtualizaIndicadorPropriedade(List<PecInventarioVeiculosModel> itensInventarioVeiculos, PecParametrosInventarioVeiculos parametros)
        {
            string sIndPropriedade;
            string sDocFiscal = String.Empty;
            int iItem = 0;

            // Exits of owned vehicles are removed first, so they are never looked up or
            // reclassified.
            itensInventarioVeiculos.RemoveAll(item => item.IndicaPropriedade == 0 && item.Tipo == 'S');

            foreach (var item in itensInventarioVeiculos)
            {
                // iItem and sDocFiscal are passed by reference and carry over between iterations,
                // so each call sees what the previous one left there.
                sIndPropriedade = funcoesGerais.RetornaCodPropriedadeVeiculoInventario(item.QuebraEmpresa, item.QuebraRevenda, item.Veiculo, parametros.DataReferencia, ref iItem, ref sDocFiscal);

                // Only rows already marked 1 or 2 can change. Example: Tipo S with code 2 and a
                // returned "1" becomes 1, while Tipo E with a returned "1" keeps 2.
                if (item.IndicaPropriedade == 1 || item.IndicaPropriedade == 2)
                {
                    if (sIndPropriedade != "0")
                    {
                        if ((sIndPropriedade == "1" && item.Tipo == 'S') || (sIndPropriedade == "2" && item.Tipo == 'E'))
                        {
                            // Parsing cannot fail here because the value was just checked to be
                            // "1" or "2".
                            item.IndicaPropriedade = int.Parse(sIndPropriedade);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges third-party rows into the inventory list in place, replacing any existing row for
        /// the same vehicle.
        /// </summary>
        public void AdicionaRegistrosTerceiros(List<PecInventarioVeiculosModel> itensTerceiros, List<PecInventarioVeiculosModel> itensInventarioVeiculos)
        {
            PecInventarioVeiculosModel registro = null;

            // Matching is by Veiculo alone, so a row with that vehicle is removed regardless of
            // its company or branch.
            itensInventarioVeiculos.RemoveAll(x => itensTerceiros.Any(y => y.Veiculo == x.Veiculo));

            foreach (var item in itensTerceiros)
            {
                // The grouping keys come from the third-party row's Empresa and Revenda, not from
                // its own QuebraEmpresa/QuebraRevenda.
                registro = new()
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    QuebraEmpresa = item.Empresa,
                    QuebraRevenda = item.Revenda,
                    RevendaOrigem = item.RevendaOrigem,
                    NovoUsado = item.NovoUsado,
                    IndicaPropriedade = item.IndicaPropriedade,
                    Veiculo = item.Veiculo,
                    Identificacao = item.Identificacao,
                    Chassi = item.Chassi,
                    PosicaoFiscal = item.PosicaoFiscal,
                    DesModelo = item.DesModelo,
                    Formula = item.Formula,
                    CategoriaVeiculo = item.CategoriaVeiculo,
                    ValCustoContabil = item.ValCustoContabil,
                    SituacaoPagar = item.SituacaoPagar,
                    Dados = item.Dados,
                    Tipo = item.Tipo,
                };

                // Modelo is fetched through a separate vehicle lookup for every added row.
                registro.Modelo = new VeiVeiculoModulo().ObterCampo<string>(item.Empresa, item.Veiculo, "MODELO");

                itensInventarioVeiculos.Add(registro);
            }
        }

        /// <summary>
        /// Produces the CSV as UTF-8 bytes, with one header line followed by one line per inventory
        /// row, each line ending in Environment.NewLine.
        /// </summary>
        public byte[] ObterCsvInventarioVeiculos(PecParametrosInventarioVeiculos parametros)
        {
            var calculoCustoContabilModulo = new CalculoCustoVeiculoModulo(null);
            var itensInventarioVeiculo = ObterListaInventarioVeiculos(parametros);

            // Only the value 'S' enables the per-vehicle cost recalculation; any other value or
            // null keeps the cost from the query.
            var imprimirCustoContabilInventarioPersonalizado = new VeiParametroModulo().ObterParametro<char?>(
                parametros.Empresa,
                parametros.Revenda,
                "INVENTARIO_PERSONALIZADO"
                ) == 'S';

            decimal dValAcumulado = 0;
            decimal vCustoContabilTotal = 0;

            var csv = string.Empty;
            var cabecalho = "VEICULO;CHASSI;MODELO;POSIÇÃO;NF;IDENTIFICAÇÃO;ENTRADA;N/U;UNITÁRIO;TOTAL;ACUMULADO;" + Environment.NewLine;

            csv += cabecalho;

            foreach (var item in itensInventarioVeiculo)
            {
                if (imprimirCustoContabilInventarioPersonalizado)
                {
                    // When enabled, the recalculated cost overwrites ValCustoContabil on the list
                    // item itself.
                    vCustoContabilTotal = calculoCustoContabilModulo.CalculaCustoContabil(item.QuebraEmpresa, item.QuebraRevenda, item.Veiculo, item.Formula, parametros.DataReferencia, "I");
                }


                if (imprimirCustoContabilInventarioPersonalizado)
                {
                    item.ValCustoContabil = vCustoContabilTotal;
                }

                // A null cost counts as 0 in both the row and the running total.
                var valCustoContabil = item.ValCustoContabil ?? 0;
                dValAcumulado += valCustoContabil;

                // Each field is cut to a fixed width with Copy and passed to VerificaTamanho with
                // that width. Characters 11 to 20 of Dados fill the NF column.
                var linha = $"{(item.Veiculo ?? "").Copy(0, 20).VerificaTamanho('A', 20)};{(item.Chassi ?? "").Copy(0, 18).VerificaTamanho('A', 18)};" +
               $"{(item.DesModelo ?? "").Copy(0, 30).VerificaTamanho('A', 30)};" +
               $"{(item.PosicaoFiscal?.ToString() ?? "").Copy(0, 10).VerificaTamanho('A', 10)};" +
               $"{(item.Dados ?? "").Copy(11, 10).VerificaTamanho('A', 10)};";

                if (parametros.ImprimirIdentificacao)
                {
                    linha += (item.Identificacao ?? "").Copy(0, 30).VerificaTamanho('A', 30) + ";";
                }
                else
                {
                    // A blank identification still emits its separator, so the column count stays
                    // the same.
                    linha += " ;";
                }

                // Characters 8–9, 5–6 and 0–3 of Dados are joined with slashes under ENTRADA.
                linha += $"{(item.Dados ?? "").Copy(8, 2).VerificaTamanho('A', 2)}/{(item.Dados ?? "").Copy(5, 2).VerificaTamanho('A', 2)}/{(item.Dados ?? "").Copy(0, 4).VerificaTamanho('A', 5)};" +
                $"{$"{item.NovoUsado}".Copy(0, 4).VerificaTamanho('A', 4)};" +
                $"{valCustoContabil:0000000.00};" +
                $"{valCustoContabil:0000000.00};";

                // The running total includes the current row. Example: costs 100 and 50 print
                // 0000100.00, then 0000150.00; without the option each row prints 0.
                if (parametros.ImprimirValoresAcumulados)
                {
                    linha += $"{dValAcumulado:0000000.00};";
                }
                else
                {
                    linha += "0;";
                }

                csv += linha + Environment.NewLine;
            }

            using var file = new MemoryStream();
            // The text is encoded with Encoding.UTF8.GetBytes and copied out through a
            // MemoryStream.
            file.Write(Encoding.UTF8.GetBytes(csv));
            return file.ToArray();
        }
    }
}
