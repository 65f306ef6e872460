/*
 * Reads and updates invoice header rows in FAT_MOVIMENTO_CAPA through the module's DbContext. The
 * methods update inventory totals, build a lookup selector, summarize a customer's fiscal movement
 * into sales categories, find electronic invoices by access key, check voided number ranges,
 * validate a destination tax number and read single headers. The methods share no state beyond
 * DbContext, and several take an optional transaction so their SQL runs inside the caller's unit
 * of work. MostraMovFiscal is the one place where methods chain: it appends the SQL fragment that
 * ComandoIdentificacao returns. That fragment filters on the alias GD, which MostraMovFiscal's
 * query defines.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using Select = MelveLin.Utils.CNPComponentes.SelRegistro;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        #region Constantes
        #endregion

        /// <summary>
        /// Overwrites four total columns on one invoice header and returns the count that
        /// DbContext.Execute reports. The WHERE clause matches on contact, number, series and
        /// transaction type but not CONTADOR, so every counter row sharing those values gets the
        /// same totals. Passing the caller's transaction makes the update part of that unit of
        /// work; with null it runs on its own.
        /// </summary>
        public int TotaisAtuInventarioFatMovimentoCapa(FatMovimentoCapaDadosModel notasAtuInventario, IDbTransaction transaction = null)
        {
            var comandoSql = @" update FAT_MOVIMENTO_CAPA
                                   SET TOT_NOTA_FISCAL   = :TotNotaFiscal,
                                       SOMA_ICMS_RETIDO  = :SomaIcmsRetido,
                                       SOMA_ICMRET_CUSTO = :SomaIcmretCusto,
                                       COD_MODELO_NF_USOFISCAL = :CodModeloNfUsofiscal 
                                    where     EMPRESA = :Empresa
                                       and    REVENDA = :Revenda
                                       and    CONTATO = :Contato
                                       and    NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                       and    SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                       and    TIPO_TRANSACAO = :TipoTransacao ";

            return DbContext.Execute(comandoSql,
            new
            {
                notasAtuInventario.TotNotaFiscal,
                notasAtuInventario.SomaIcmsRetido,
                notasAtuInventario.SomaIcmretCusto,
                notasAtuInventario.CodModeloNfUsofiscal,
                notasAtuInventario.Empresa,
                notasAtuInventario.Revenda,
                notasAtuInventario.Contato,
                notasAtuInventario.NumeroNotaFiscal,
                notasAtuInventario.SerieNotaFiscal,
                notasAtuInventario.TipoTransacao
            }, transaction);
        }

        public static SelRegistro SelecionaContatoPeca(FatMovimentoCapaSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Contato;Data Emissão;Nro Nota;Série;Departamento", int indice = 2)
        {
            // Builds a selection descriptor for a lookup screen rather than running a query; the
            // caller executes it. The method is static, so it reads no instance state.
            Select BSelecao = new Select();

            // The key columns are numeric and a date, so the key is not treated as a string.
            BSelecao.fChaveTipoString = false;
            // Semicolon-separated key column names, which by default line up with the captions
            // assigned to Colunas below.
            BSelecao.fCampoChave = campoChave;
            // Filter values are interpolated straight into the text, so Empresa, Revenda and
            // Cliente must be numeric. Only sale transactions (TIPO 'S', SUBTIPO 'N') that have an
            // attendance of origin 'P' match. Joining FAT_MOVIMENTO_ITEM yields one row per item,
            // so an invoice with several items appears several times.
            BSelecao.fCommandText = $@" Select FMC.CONTATO, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, 
                                           FMC.SERIE_NOTA_FISCAL, GDE.NOME 
                                           from FAT_MOVIMENTO_CAPA FMC, FAT_TIPO_TRANSACAO FTT, OFI_ATENDIMENTO OAT, GER_DEPARTAMENTO GDE, FAT_MOVIMENTO_ITEM FMI 
                                            where FMC.EMPRESA = {pFiltro.Empresa} and FMC.REVENDA = {pFiltro.Revenda} and FMC.CLIENTE = {pFiltro.Cliente} 
                                           and FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N' 
                                           and OAT.EMPRESA = FMC.EMPRESA and OAT.REVENDA = FMC.REVENDA and OAT.CONTATO = FMC.CONTATO and OAT.ORIGEM = 'P' 
                                           and GDE.EMPRESA = FMC.EMPRESA and GDE.REVENDA = FMC.REVENDA and GDE.DEPARTAMENTO = FMC.DEPARTAMENTO 
                                           and FMC.EMPRESA = FMI.EMPRESA and FMC.REVENDA = FMI.REVENDA and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                           and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and FMC.CONTADOR = FMI.CONTADOR ";

            BSelecao.Colunas = new string[] { "Contato", "Data Emissão", "Nro Nota", strSerie, "Departamento" };
            // The default index of 2 points at the third column, the invoice number caption.
            BSelecao.fIndice = indice;
            BSelecao.fMultiplaEscolha = multiplaEscolha;
            // Carries the caller's current picks into the descriptor so a reopened lookup keeps
            // them.
            BSelecao.fSelecionados = pFiltro.Selecionados;

            return BSelecao;
        }

        /// <summary>
        /// Returns an extra WHERE fragment that limits results to the user's department
        /// identification, or an empty string when no restriction applies. Users with the
        /// OFI_REL_HCT_VEN_CONS_TODOS permission, and users whose department has no identification,
        /// get the empty string and so see all departments. The fragment refers to alias GD, so
        /// only queries that alias GER_DEPARTAMENTO as GD can use it.
        /// </summary>
        public String ComandoIdentificacao(int empresa, int revenda, int usuario)
        {
            var FGeral = new FuncoesGerais();
            if (!FGeral.PermissaoFuncao(usuario, (int)Funcoes.OFI_REL_HCT_VEN_CONS_TODOS, null))
            {
                var FModuloVendedor = new FatVendedorModulo();
                int departamento;

                // Resolves the user's salesperson record and takes its department through the out
                // parameter; that department drives the lookup below.
                FModuloVendedor.BuscaVendedorPorUsuario(empresa, revenda, usuario, out departamento);
                const string comandoSql = @" select IDENTIFICACAO
                   from   GER_DEPARTAMENTO
                   where  EMPRESA = :empresa
                   and    REVENDA = :revenda
                   and    DEPARTAMENTO = :departamento ";

                var identificacao = DbContext.ExecuteScalar<string>(comandoSql, new { empresa, revenda, departamento });
                if (!string.IsNullOrEmpty(identificacao))
                {
                    // Single quotes are doubled so the value stays inside the SQL string literal
                    // it is concatenated into. For example, O'X becomes O''X.
                    return "  and GD.IDENTIFICACAO = '" + identificacao.Replace("'", "''") + "' ";
                }
            }
            return "";
        }

        /// <summary>
        /// Lists a customer's invoices and totals them into five summary rows: Veículos, Peças,
        /// Serviços, TOTAL and ENTRADAS. A user without OFI_HISTORICO_CLIENTE gets a 412 exception
        /// before any query runs. When mostra is false, no query runs, MovimentacoesFicais is left
        /// unset and all five rows carry zeros.
        /// </summary>
        public ResultMostraMovFiscal MostraMovFiscal(DTO.Requests.Geral.ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            var FGeral = new FuncoesGerais();
            if (!FGeral.PermissaoFuncao(model.Usuario, (int)Funcoes.OFI_HISTORICO_CLIENTE, null))
            {
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{(int)Funcoes.OFI_HISTORICO_CLIENTE}].", null, 412);
            }

            // Accumulators for the summary rows: compras/custo feed Veículos, the p and s pairs
            // feed Peças and Serviços, total/totalCusto/diferenca feed TOTAL and compras2/custo2
            // feed ENTRADAS.
            var compras = 0D;
            var custo = 0D;
            var pComprasPecas = 0D;
            var pCustoPecas = 0D;
            var sComprasServicos = 0D;
            var sCustoServicos = 0D;
            var total = 0D;
            var totalCusto = 0D;
            var diferenca = 0D;
            var compras2 = 0D;
            var custo2 = 0D;

            var result = new ResultMostraMovFiscal();

            if (mostra)
            {
                var comandoSql = @"select MC.EMPRESA as Empresa, MC.REVENDA as Revenda, NUMERO_NOTA_FISCAL as NumeroNotaFiscal, SERIE_NOTA_FISCAL as SerieNotaFiscal,
                           TOT_MERCADORIA as TotMercadoria,";
                // TotServicos and TotNotaFiscal are net of discounts, and Diferenca further
                // subtracts average cost. For example, a note total of 150 with VALDESCONTO 10,
                // VALDESCONTO_MO 10 and cost 80 gives TotNotaFiscal 130 and Diferenca 50. The
                // TipoNota subquery returns the note number only when the invoice has a row in
                // FAT_MOVIMENTO_VEICULO, and null otherwise.
                comandoSql += @" TOT_SERVICOS - COALESCE(VALDESCONTO_MO,0) TotServicos,
                            DTA_ENTRADA_SAIDA as DtaEntradaSaida, 
                            TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0) - COALESCE(VALDESCONTO_MO,0) TotNotaFiscal,          
                            GD.NOME as Nome, MC.TIPO_TRANSACAO as TipoTransacao, TOT_CUSTO_MEDIO as TotCustoMedio,  
                            CONTADOR as Contador, TT.TIPO as Tipo,                            
                            TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0) - COALESCE(VALDESCONTO_MO,0) - TOT_CUSTO_MEDIO Diferenca,
                            (SELECT DISTINCT NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_VEICULO
                              WHERE EMPRESA = MC.EMPRESA AND
                                    REVENDA = MC.REVENDA AND
                                    NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL AND
                                    SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL AND
                                    TIPO_TRANSACAO = MC.TIPO_TRANSACAO AND
                                    CONTADOR = MC.CONTADOR) TipoNota
                     from   FAT_MOVIMENTO_CAPA MC, FAT_TIPO_TRANSACAO TT, 
                            GER_DEPARTAMENTO GD                           
                     where  MC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO         
                     AND    MC.EMPRESA = GD.EMPRESA                       
                     AND    MC.REVENDA = GD.REVENDA                       
                     AND    MC.DEPARTAMENTO = GD.DEPARTAMENTO             
                     AND    CLIENTE = :Cliente
                     AND    STATUS <> 'C' ";

                // A company/branch list, when given, replaces the single Empresa/Revenda filter
                // with the expression CNPUtils builds over MC.EMPRESA and MC.REVENDA.
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    comandoSql += " AND (" + CNPUtils.SQLEmpresaRevendaCNPUtils(model.EmpresaRevenda, "MC.EMPRESA", "MC.REVENDA") + ") ";
                }
                else
                {
                    comandoSql += @" AND MC.EMPRESA = :Empresa
                              AND MC.REVENDA = :Revenda ";
                }

                // Without an explicit transaction list, only sale transactions are included, so
                // the ENTRADAS row stays at zero in that case.
                if (string.IsNullOrEmpty(model.Transacoes))
                    comandoSql += " AND TT.TIPO = 'S' ";
                else
                    comandoSql += " AND TT.TIPO_TRANSACAO in (:Transacoes)";

                // Either date bound is applied only when supplied, so the range can be open at
                // either end.
                if (model.DataInicio != null)
                    comandoSql += " AND    MC.DTA_ENTRADA_SAIDA >= :DataInicio ";

                if (model.DataFinal != null)
                    comandoSql += " AND    MC.DTA_ENTRADA_SAIDA <= :DataFinal ";

                // The department restriction is appended before ORDER BY, because a WHERE
                // condition after ORDER BY would be invalid SQL. Ordering 1, 2 sorts by Empresa
                // then Revenda, then by date.
                comandoSql += $"{ComandoIdentificacao(model.Empresa, model.Revenda, model.Usuario)} ORDER BY 1 , 2 , DTA_ENTRADA_SAIDA ";

                // The request object itself is the parameter source, so :Cliente, :Empresa,
                // :DataInicio and the rest bind to its properties.
                var movfiscal = result.MovimentacoesFicais = DbContext.ObterLista<MovimentaoFiscal>(comandoSql, model);
                if (movfiscal != null)
                {
                    foreach (var mov in movfiscal)
                    {
                        // An invoice with a vehicle row counts as Veículos whatever its type; a
                        // vehicle entry invoice is therefore added here and again under ENTRADAS
                        // below. A sale without a vehicle row splits into parts (merchandise) and
                        // services.
                        if (mov.TipoNota != 0 && mov.TipoNota != null)
                        {
                            compras += mov.TotMercadoria ?? 0;
                            custo += mov.TotCustoMedio ?? 0;
                        }
                        else if (mov.Tipo == "S")
                        {
                            pComprasPecas += mov.TotMercadoria ?? 0;
                            pCustoPecas += mov.TotCustoMedio ?? 0;
                            sComprasServicos += mov.TotServicos ?? 0;
                            sCustoServicos += 0;
                        }

                        // This second test is independent of the first, so every invoice also
                        // lands in exactly one of TOTAL (sales) or ENTRADAS (other types). For
                        // example, a sale with TotMercadoria 100, TotServicos 30, TotNotaFiscal
                        // 130, cost 60 and Diferenca 70 adds 100/60 to Peças, 30 to Serviços and
                        // 130/60/70 to TOTAL.
                        if (mov.Tipo == "S")
                        {
                            total += mov.TotNotaFiscal ?? 0;
                            totalCusto += mov.TotCustoMedio ?? 0;
                            diferenca += mov.Diferenca ?? 0;
                        }
                        else
                        {
                            compras2 += mov.TotNotaFiscal ?? 0;
                            custo2 += mov.TotCustoMedio ?? 0;
                        }
                    }
                }
            }

            var tipoDeVendas = new List<TipoVenda>();

            tipoDeVendas.Add(new TipoVenda { TipoDeVenda = "Veículos", Compras = compras, Custo = custo, LucroBruto = compras - custo });
            tipoDeVendas.Add(new TipoVenda { TipoDeVenda = "Peças", Compras = pComprasPecas, Custo = pCustoPecas, LucroBruto = pComprasPecas - pCustoPecas });
            tipoDeVendas.Add(new TipoVenda { TipoDeVenda = "Serviços", Compras = sComprasServicos, Custo = sCustoServicos, LucroBruto = sComprasServicos - sCustoServicos });
            tipoDeVendas.Add(new TipoVenda { TipoDeVenda = "TOTAL", Compras = total, Custo = totalCusto, LucroBruto = diferenca });
            // Entries carry no gross-profit figure, so LucroBruto is left null.
            tipoDeVendas.Add(new TipoVenda { TipoDeVenda = "ENTRADAS", Compras = compras2, Custo = custo2, LucroBruto = null });

            result.TiposVendas = tipoDeVendas;

            return result;
        }

        /// <summary>
        /// Finds an authorized, finalized invoice by access key that is marked for cancellation but
        /// has no cancellation protocol yet. The inner join drops invoices without a
        /// FAT_MOVIMENTO_DESC_LIVRE row, and CodigoItem comes from that row. DtaEntradaSaida is
        /// selected twice, under two aliases, to fill both model properties. The result is returned
        /// unchecked, whereas the supplier variant below throws when the lookup yields null.
        /// </summary>
        public FatMovimentoNfeCapaBaseModel VerificarSeNfeAutorizadaExistePelaChave(int empresa, int revenda, string chave, DbTransaction transaction)
        {
            const string comandoSql = @"select fmc.EMPRESA as Empresa,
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
                                      fmdl.CODIGO_ITEM as CodigoItem,
                                      fmc.USUARIO as Usuario
                                 FROM FAT_MOVIMENTO_CAPA fmc
                            inner join FAT_MOVIMENTO_DESC_LIVRE fmdl on
                                     (fmc.EMPRESA = fmdl.EMPRESA
                                  and fmc.REVENDA = fmdl.REVENDA
                                  and fmc.NUMERO_NOTA_FISCAL = fmdl.NUMERO_NOTA_FISCAL
                                  and fmc.SERIE_NOTA_FISCAL = fmdl.SERIE_NOTA_FISCAL
                                  and fmc.CONTADOR = fmdl.CONTADOR
                                  and fmc.TIPO_TRANSACAO = fmdl.TIPO_TRANSACAO)
                                WHERE fmc.EMPRESA = :empresa
                                  and fmc.REVENDA = :revenda
                                  and fmc.NFE_CHAVE_ACESSO = :chave
                                  and fmc.STATUS = 'F'
                                  and fmc.NFE_SITUACAO = 'A'
                                  and fmc.CANCELAR = 'C'
                                  and fmc.NFE_PROTOCOLO_CANCEL is null";

            return DbContext.Obter<FatMovimentoNfeCapaBaseModel>(comandoSql, new { empresa, revenda, chave }, transaction);
        }

        /// <summary>
        /// Looks up a finalized, uncancelled invoice by access key without the authorization and
        /// cancellation-flag filters used above. The left join adds the operation's Condicao when
        /// one exists and leaves it null otherwise.
        /// </summary>
        public FatMovimentoNfeCapaBaseModel VerificarSeNfeDeFornecedorAutorizadaExistePelaChave(int empresa,
            int revenda, string chave, DbTransaction transaction)
        {

            const string comandoSql = @"select fmc.EMPRESA as Empresa,
                                      fmc.REVENDA as Revenda,
                                      fmc.TIPO_TRANSACAO as TipoTransacao,
                                      fmc.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
                                      fmc.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                      fmc.CONTATO as Contato,
                                      fmc.CONTADOR as Contador,
                                      fmc.CLIENTE as Cliente,
                                      fmc.OPERACAO as Operacao,
                                      fmc.DTA_ENTRADA_SAIDA as DtaSaidaEntrada,
                                      fmdl.CODIGO_ITEM as CodigoItem,
                                      fmc.USUARIO as Usuario,
                                      fmc.FATOPERACAO as FatOperacao,
                                      fmc.NFE_CHAVE_ACESSO as ChaveNfe,
                                      foc.CONDICAO as Condicao
                                 FROM FAT_MOVIMENTO_CAPA fmc
                           inner join FAT_MOVIMENTO_DESC_LIVRE fmdl on
                                     (fmc.EMPRESA = fmdl.EMPRESA
                                  and fmc.REVENDA = fmdl.REVENDA
                                  and fmc.NUMERO_NOTA_FISCAL = fmdl.NUMERO_NOTA_FISCAL
                                  and fmc.SERIE_NOTA_FISCAL = fmdl.SERIE_NOTA_FISCAL
                                  and fmc.CONTADOR = fmdl.CONTADOR
                                  and fmc.TIPO_TRANSACAO = fmdl.TIPO_TRANSACAO)
                           left join FAT_OPERACAO_CONDICAO foc on
                                     (fmc.EMPRESA = foc.EMPRESA
                                  and fmc.REVENDA = foc.REVENDA
                                  and fmc.FATOPERACAO = foc.OPERACAO
                                  and fmc.CONTADOR = foc.CONTADOR)
                                WHERE fmc.EMPRESA = :empresa
                                  and fmc.REVENDA = :revenda
                                  and fmc.NFE_CHAVE_ACESSO = :chave
                                  and fmc.STATUS = 'F'
                                  and fmc.NFE_PROTOCOLO_CANCEL is null";

            var movimento = DbContext.Obter<FatMovimentoNfeCapaBaseModel>(comandoSql,
                new { empresa, revenda, chave }, transaction);

            // A missing invoice is turned into an exception that names the key, so callers can use
            // the result without a null check.
            if (movimento == null)
                throw new BeltaroException($@"Não encontramos a nota original com a chave de acesso {chave}  ou status diferente de F ");

            return movimento;
        }

        /// <summary>
        /// Checks whether exactly this number range, for the same series, model and year, was
        /// already registered as voided, and returns the stored initial number. A range that only
        /// overlaps a registered one does not match. Any database error is rethrown as
        /// BeltaroException carrying the method name and the original message.
        /// </summary>
        public int VerificarSeNfeJaFoiInutilizada(int empresa, int revenda, long nroInicial, long nroFinal, string serie, int modelo, int ano)
        {
            try
            {
                const string comandoSql = @"select finn.NRO_INICIAL
                                 from FAT_INUTILIZA_NUMEROS_NFE finn
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and NRO_INICIAL = :nroInicial
                                  and NRO_FINAL = :nroFinal
                                  and SERIE = :serie
                                  and MODELO = :modelo
                                  and ANO = :ano";

                return DbContext.ExecuteScalar<int>(comandoSql, new { empresa, revenda, nroInicial, nroFinal, serie, modelo, ano });
            }
            catch (Exception ex) {
                throw new BeltaroException(string.Format("Erro no método [{0}]. [{1}]", nameof(VerificarSeNfeJaFoiInutilizada), ex.Message));
            }
        }

        /// <summary>
        /// Returns the number and series of an invoice for a given operation. Company, branch and
        /// operation are the only filters, so if several invoices share the operation, which one
        /// DbContext.Obter returns is not fixed by this query.
        /// </summary>
        public NotaSerieModel ObterNotaSerieModulo(int Empresa, int Revenda, int Operacao)
        {
            const string comandoSql = @"SELECT NUMERO_NOTA_FISCAL as Nota, SERIE_NOTA_FISCAL as Serie FROM FAT_MOVIMENTO_CAPA WHERE
        EMPRESA = :Empresa AND REVENDA = :Revenda AND OPERACAO = :Operacao";

            return DbContext.Obter<NotaSerieModel>(comandoSql, new { Empresa, Revenda, Operacao });
        }

        /// <summary>
        /// Returns the latest movement date up to today as a dd/MM/yyyy string, or the literal
        /// FALHA when anything fails. Callers must check for that sentinel rather than catch an
        /// exception. In .NET the slash in the format is the culture's date separator.
        /// </summary>
        public string BuscarUltimoMovimento(int empresa, int revenda)
        {
            try
            {
                var sql =
                @"select 
	                            MAX(DTA_ENTRADA_SAIDA)
                            from 
	                            FAT_MOVIMENTO_CAPA
                            where 
	                            EMPRESA = :empresa
                            and 
	                            REVENDA = :revenda
                            and 
	                            DTA_ENTRADA_SAIDA <= :data";

                // DateTime.Now.Date is midnight today, so a stored value with a time later today
                // is not counted. For example, with movements yesterday and tomorrow, yesterday's
                // date is returned.
                var result = DbContext.ObterScalar<DateTime>(sql, new { empresa, revenda, data = DateTime.Now.Date }, null, null, null, true);
                return result.ToString("dd/MM/yyyy");
            }
            catch
            {
                return "FALHA";
            }
        }

        /// <summary>
        /// Rejects a destination CNPJ that differs from the one registered for the invoice's
        /// customer. It does nothing when either input is empty, when no invoice matches the key,
        /// or when the customer has no FAT_PESSOA_JURIDICA row.
        /// </summary>
        public void ValidarCNPJ(int empresa, int revenda, string cnpj, string chaveNota)
        {
            if (!string.IsNullOrEmpty(cnpj) && !string.IsNullOrEmpty(chaveNota))
            {
                const string comandoSql = @"SELECT 
                                            CLIENTE
                                       FROM 
                                            FAT_MOVIMENTO_CAPA 
                                       WHERE 
                                            NFE_CHAVE_ACESSO = :chaveNota
                                       AND
                                            EMPRESA = :empresa
                                       AND
                                            REVENDA = :revenda";
                var cliente = DbContext.ExecuteScalar<string>(comandoSql, new { empresa, revenda, chaveNota }) ?? "";

                if (!string.IsNullOrEmpty(cliente))
                {
                    var commandSql2 = @"SELECT 
                                            CGC 
                                        FROM 
                                            FAT_PESSOA_JURIDICA 
                                        WHERE
                                            CLIENTE = :cliente";

                    var CNPJ = DbContext.ExecuteScalar<string>(commandSql2, new { cliente }) ?? "";

                    // The comparison is exact and ordinal, so the same number written with
                    // different punctuation or spacing counts as a mismatch and raises the 412
                    // error.
                    if (!string.IsNullOrEmpty(CNPJ)) if (cnpj != CNPJ) throw new BeltaroException("CNPJ Destino diferente do CNPJ da Nota Fiscal. Informe o CNPJ correto.", null, 412);
                }
            }
        }

        /// <summary>
        /// Finds the finalized invoice header that holds a given stock item for a given order. The
        /// columns are not aliased, so the values land in the model only where it maps those raw
        /// column names. An invoice with several matching item rows yields several rows for the
        /// same header.
        /// </summary>
        public FatMovimentoCapaModel ObterFatMovimentoCapaItemPedido(int empresa, int revenda, string pedido, int itemEstoque)
        {
            const string comandoSql = @"SELECT FMC.EMPRESA, 
                                       FMC.REVENDA, 
                                       FMC.NUMERO_NOTA_FISCAL, 
                                       FMC.SERIE_NOTA_FISCAL,  
                                       FMC.TIPO_TRANSACAO,     
                                       FMC.CONTADOR            
                                FROM FAT_MOVIMENTO_CAPA FMC  
                                INNER JOIN FAT_MOVIMENTO_ITEM FMI 
                                ON (FMI.EMPRESA = FMC.EMPRESA and 
                                   FMI.REVENDA = FMC.REVENDA and 
                                   FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and 
                                   FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and 
                                   FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and 
                                   FMI.CONTADOR = FMC.CONTADOR) 
                                WHERE FMC.EMPRESA = :empresa 
                                AND FMC.REVENDA = :revenda 
                                AND FMI.ITEM_ESTOQUE = :itemEstoque 
                                AND FMI.PEDIDO = :pedido 
                                AND FMC.STATUS = 'F'";

            return DbContext.Obter<FatMovimentoCapaModel>(comandoSql, new { empresa, revenda, pedido, itemEstoque });
        }

        /// <summary>
        /// Returns the contact of an invoice by number and series. Transaction type and counter are
        /// not filtered, so more than one row can match. The nullable return lets callers tell an
        /// absent contact apart from zero.
        /// </summary>
        public long? ConsultaContatoNotaFiscal(int empresa, int revenda, long numeroNfEntrada, string serieNotaFiscal)
        {
            const string comandoSql = @"select CONTATO
                               from FAT_MOVIMENTO_CAPA
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and NUMERO_NOTA_FISCAL = :numeroNfEntrada
                                and SERIE_NOTA_FISCAL = :serieNotaFiscal ";

            return DbContext.ObterScalar<long?>(comandoSql, new { empresa, revenda, numeroNfEntrada, serieNotaFiscal });
        }

        /// <summary>
        /// Reads one full header by its complete key: company, branch, number, series, transaction
        /// type and counter. Passing the caller's transaction lets the read see changes made
        /// earlier in that transaction. The two columns without AS are still aliased, because
        /// Oracle accepts an alias that directly follows the expression.
        /// </summary>
        public FatMovimentoCapaDadosModel RetornaFatMovimentoCapa(int empresa, int revenda, long numeroNotaFiscal,
            string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            const string comandoSql = @"SELECT 
                        EMPRESA AS Empresa,
                        REVENDA AS Revenda,
                        NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
                        SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                        TIPO_TRANSACAO AS TipoTransacao,
                        CONTADOR AS Contador,
                        DTA_DOCUMENTO AS DtaDocumento,
                        DTA_ENTRADA_SAIDA AS DtaEntradaSaida,
                        MODALIDADE AS Modalidade,
                        VIA_TRANSPORTE AS ViaTransporte,
                        CLIENTE AS Cliente,
                        DEPARTAMENTO AS Departamento,
                        TOT_MERCADORIA AS TotMercadoria,
                        TOT_NOTA_FISCAL AS TotNotaFiscal,
                        VAL_ICMS AS ValIcms,
                        TOT_IPI AS TotIpi,
                        VAL_BASE_IPI AS ValBaseIpi,
                        VAL_SEGURO AS ValSeguro,
                        VALDESCONTO AS ValDesconto,
                        VAL_BASE_ICMS AS ValBaseIcms,
                        VAL_BASE_ICM_RETIDO AS ValBaseIcmRetido,
                        VAL_ICMS_RETIDO AS ValIcmsRetido,
                        STATUS AS Status,
                        OPERACAO AS Operacao,
                        USUARIO AS Usuario,
                        VAL_HOLDBACK AS ValHoldback,
                        VAL_CONTRIBUICAO AS ValContribuicao,
                        REVENDA_COMPROMISSO AS RevendaCompromisso,
                        FATOPERACAO AS FatOperacao,
                        PREVISAO AS Previsao,
                        NFE_CHAVE_ACESSO AS NfeChaveAcesso,
                        TIPO_NF AS TipoNf,
                        ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota,
                        ICMS_DESONERADO ICMSDesonerado
                        FROM FAT_MOVIMENTO_CAPA 
                        WHERE 
                        EMPRESA = :empresa 
                        AND REVENDA = :revenda 
                        AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                        AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                        AND TIPO_TRANSACAO = :tipoTransacao 
                        AND CONTADOR = :contador";

            return DbContext.Obter<FatMovimentoCapaDadosModel>(comandoSql,
                new
                {
                    empresa,
                    revenda,
                    numeroNotaFiscal,
                    serieNotaFiscal,
                    tipoTransacao,
                    contador
                }, transaction);
        }
    }
}
