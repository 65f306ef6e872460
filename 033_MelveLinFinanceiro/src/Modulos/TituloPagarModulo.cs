/*
 * Creates payable bills and card receivable bills in FIN_TITULO. Each entry point first takes the
 * next operation number from GER_OPERACAO and records it through FinanceiroModulo, before any
 * transaction opens. It then inserts rows built with CNPComponentes.Insert on the module's
 * Conexao. A payable bill is a single insert in its own transaction. A card bill splits a total
 * into instalments, inserts them in one transaction and commits, then posts accounting per
 * instalment; if posting fails, it deletes the accounting rows and the bills with separate
 * statements. Every insert is refused when the definitive accounting journal for its date is
 * already issued.
 */
using System;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Financeiro.Responses;
using System.Linq;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Responses;

namespace MelveLin.Financeiro.Modulos
{
    public class TituloPagarModulo : BaseModulo
    {
        /// <summary>
        /// Its transaction is opened, committed and rolled back here. The inserts run through
        /// ManipulasiData on this same connection, so they fall inside that transaction.
        /// </summary>
        readonly Conexao con;
        /// <summary>
        /// Used only to ask whether the definitive journal covering a date is already issued.
        /// </summary>
        readonly IntegracaoContabilModulo integracaoContabil;

        public TituloPagarModulo()
        {
            con = new Conexao();
            integracaoContabil = new();
        }

        /// <summary>
        /// Drops the 0 that IncluiTituloPagar returns. Failures still reach the caller as
        /// BeltaroException.
        /// </summary>
        public void PostTituloPagar(TituloPagarModel tituloPagar)
        {
            IncluiTituloPagar(tituloPagar);
        }

        /// <summary>
        /// Allocates and records an operation number before the transaction opens. A rollback
        /// removes the bill but keeps that operation. Returns 0 on success and throws
        /// BeltaroException on failure.
        /// </summary>
        public int IncluiTituloPagar(TituloPagarModel tituloPagar)
        {
            FuncoesGerais g = new();
            var financeiroModulo = new FinanceiroModulo();
            int operacao = g.BuscaProximoNumero(tituloPagar.Empresa, tituloPagar.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);
            financeiroModulo.GravaNovaOperacao(tituloPagar.Empresa, tituloPagar.Revenda, operacao, tituloPagar.Usuario);
            
            con.IniciaTransacao();

            try
            {
                // The operation number allocated above is stamped on the bill, linking the row to
                // its GER_OPERACAO entry.
                IncluiNovoTituloPagar(tituloPagar, operacao);
                con.FazCommit();
                return 0;
            }
            catch (Exception e)
            {
                con.FazRollback();
                // Only the message is carried over. The original exception type and stack trace
                // are not kept.
                throw new BeltaroException(e.Message);
            }   
        }

        /// <summary>
        /// Writes one FIN_TITULO row of type CP with PAGAR_RECEBER "P", AUTORIZACAO and ACEITE "S",
        /// PREVISAO and IMPRESSAO "N", and status EM. It runs on con, so the caller's transaction
        /// covers it.
        /// </summary>
        private void IncluiNovoTituloPagar(TituloPagarModel tituloPagar, int operacao)
        {
            // Refuses bills whose accounting date falls in a period whose definitive journal is
            // already issued.
            if (integracaoContabil.DiarioEmitido(tituloPagar.Empresa, tituloPagar.Revenda, tituloPagar.DataContabil ?? tituloPagar.DataEmissao))
            {
                throw new BeltaroException("Livro Diário definitivo da contabilidade já emitido");
            }

            // Each AddCampo pairs a column with a value. MontaSQLInsert turns the collected pairs
            // into one insert statement, which ManipulasiData runs on con.
            CNPComponentes.Insert client = new("FIN_TITULO", con.BancoDeDados);
            try
            {
                client.AddCampo("EMPRESA", tituloPagar.Empresa);
                client.AddCampo("REVENDA", tituloPagar.Revenda);
                client.AddCampo("TITULO", tituloPagar.Titulo);
                client.AddCampo("DUPLICATA", tituloPagar.Duplicata);
                client.AddCampo("CLIENTE", tituloPagar.Cliente);
                client.AddCampo("TIPO", "CP");
                client.AddCampo("TIPO_COBRANCA", tituloPagar.TipoCobranca);
                // Nullable inputs such as CAIXA, BANCO, GRUPO, TRANSACAO, ORIGEM and LOCALIZACAO
                // are added only when set. Otherwise the column is left out of the insert.
                if (tituloPagar.Caixa != null)
                {
                    client.AddCampo("CAIXA", (int)tituloPagar.Caixa);
                }
                client.AddCampo("DEPARTAMENTO", tituloPagar.Departamento);
                if (tituloPagar.Banco != null)
                {
                    client.AddCampo("BANCO", (int)tituloPagar.Banco);
                }
                client.AddCampo("USUARIO", tituloPagar.Usuario);
                client.AddCampo("OPERACAO", operacao);
                if (tituloPagar.Grupo != null)
                {
                    client.AddCampo("GRUPO", (int)tituloPagar.Grupo);
                }
                if (tituloPagar.Transacao != null)
                {
                    client.AddCampo("TRANSACAO", (int)tituloPagar.Transacao);
                }
                if (tituloPagar.Origem != null)
                {
                    client.AddCampo("ORIGEM", (int)tituloPagar.Origem);
                }
                client.AddCampo("DTA_EMISSAO", tituloPagar.DataEmissao);
                client.AddCampo("DTA_VENCIMENTO", tituloPagar.DataVencimento);

                // Falls back to the issue date when no accounting date is given. This is the same
                // date the journal check above tested, so the check and the stored value agree.
                if (tituloPagar.DataContabil.HasValue)
                    client.AddCampo("DTA_CONTABIL", tituloPagar.DataContabil.Value);
                else
                    client.AddCampo("DTA_CONTABIL", tituloPagar.DataEmissao);

                client.AddCampo("HISTORICO", tituloPagar.Historico);
                client.AddCampo("VAL_TITULO", tituloPagar.ValorTitulo);
                client.AddCampo("PAGAR_RECEBER", "P");
                client.AddCampo("AUTORIZACAO", "S");
                client.AddCampo("PREVISAO", "N");
                client.AddCampo("IMPRESSAO", "N");
                client.AddCampo("ACEITE", "S");
                client.AddCampo("STATUS", "EM");
                client.AddCampo("NOSSONUMERO", tituloPagar.NossoNumero);
                client.AddCampo("DV_NOSSO_NUMERO", "");
                // Stamped with the server's local clock, not with any date from the model.
                client.AddCampo("DTA_ULTIMA_ALTERACAO", DateTime.Now);

                if (tituloPagar.TaxaCobranca != null)
                {
                    client.AddCampo("TAXA_COBRANCA", (double)tituloPagar.TaxaCobranca);
                }
                client.AddCampo("PLANO_CONTRATO", tituloPagar.PlanoProposta);
                if (tituloPagar.Localizacao != null)
                {
                    client.AddCampo("LOCALIZACAO", (int)tituloPagar.Localizacao);
                }

                // The retained ISS and the instalment, fine and discount values are written only
                // when present. Absent ones are left out of the insert.
                if (tituloPagar.ValorISSRetido != null)
                {
                    client.AddCampo("VAL_ISS_RETIDO", (double)tituloPagar.ValorISSRetido);
                }
                if (tituloPagar.ValorParcela != null)
                {
                    client.AddCampo("VAL_PAGTO_NG", (double)tituloPagar.ValorParcela);
                }
                if (tituloPagar.ValorMulta != null)
                {
                    client.AddCampo("VAL_MULTA_NG", (double)tituloPagar.ValorMulta);
                }
                if (tituloPagar.ValorDesconto != null)
                {
                    client.AddCampo("VAL_DESCONTO_NG", (double)tituloPagar.ValorDesconto);
                }

                con.ManipulasiData(CNPUtils.MontaSQLInsert(client));
            }
            catch (Exception e)
            {
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Uses the same operation-first steps as IncluiTituloPagar but opens no transaction here,
        /// because CriarTituloCartao opens and commits its own. If creation fails, the operation
        /// recorded above is not undone.
        /// </summary>
        public int IncluiTituloCartao(FinCriarTituloCartaoModel criarTitulo)
        {
            FuncoesGerais g = new();
            var financeiroModulo = new FinanceiroModulo();
            int operacao = g.BuscaProximoNumero(criarTitulo.Empresa, criarTitulo.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);
            financeiroModulo.GravaNovaOperacao(criarTitulo.Empresa, criarTitulo.Revenda, operacao, criarTitulo.Usuario);

            try
            {
                CriarTituloCartao(criarTitulo, operacao);
                return 0;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Creates NrParcelas card bills that share one TITULO number and differ by DUPLICATA, then
        /// posts one accounting entry per instalment. The issue date must be today and the due date
        /// must be later than the issue date; otherwise it throws before touching the database.
        /// </summary>
        public void CriarTituloCartao(FinCriarTituloCartaoModel criarTitulo, int Operacao)
        {
            ContabilidadeModulo contabilidade = new();

            // The issue date is compared by date part only. The due date is compared with the full
            // issue value, time included, so a due time later on the same day still passes.
            if (criarTitulo.DataEmissao.Date == DateTime.Today && criarTitulo.DataVencimento > criarTitulo.DataEmissao)
            {
                // Card bills are stored under client 0 with type CT and are marked receivable (R),
                // authorized, status EM and not forecast. The cleanup deletes below rely on these
                // same values.
                int cliente = 0;
                string duplicata = "00";
                string tipo = "CT";
                string autorizacao = "S";
                string tipoCobranca = "S";
                string status = "EM";
                string pagarReceber = "R";
                string previsao = "N";

                // The next title number is one past the highest CT title for client 0 in this
                // company and branch. With no such rows, MAX returns null, and the check below
                // turns that into "1".
                string sql = "select MAX(coalesce(TITULO, 0)) + 1\n" +
                    "                    from FIN_TITULO\n" +
                    "                    where EMPRESA = :Empresa\n" +
                    "                    and REVENDA = :Revenda\n" +
                    "                    and CLIENTE = :Cliente\n" +
                    "                    and TIPO = 'CT' ";
                var titulo = DbContext.Obter<string>(sql, new { Empresa = criarTitulo.Empresa, Revenda = criarTitulo.Revenda, Cliente = cliente });
                if (titulo == null)
                    titulo = "1";

                // Looks up the cross-reference for this cash, bank and origin, using document kind
                // LC. A null result and a refCruzada of -1 both leave refCruzada and
                // revendaIntegracao at -1. Only a real reference copies both values.
                BuscaRefCruzadaResponse? cruzada = contabilidade.BuscaCruzada(criarTitulo.Empresa, criarTitulo.Revenda, criarTitulo.Caixa, criarTitulo.Banco, criarTitulo.Origem, tipo, "LC", tipoCobranca, pagarReceber, criarTitulo.Usuario);
                int revendaIntegracao = -1;
                long refCruzada = -1;
                if (cruzada == null)
                {
                    refCruzada = -1;
                }
                else if (cruzada.refCruzada != -1)
                {
                    refCruzada = cruzada.refCruzada;
                    revendaIntegracao = cruzada.revendaIntegracao;
                }
                else
                {
                    refCruzada = -1;
                }

                double diferenca = 0;
                // Each instalment is the total divided by the count, rounded to cents. For
                // example, 100 over 3 gives 33.33; 3 x 33.33 = 99.99, so diferenca becomes 0.01.
                double valtitulo = Math.Round(criarTitulo.ValTotal / criarTitulo.NrParcelas, 2);

                // The product is compared with IsEqual, and only a mismatch sets a non-zero
                // diferenca. With an even split, every instalment carries the same value.
                if (!(valtitulo * criarTitulo.NrParcelas).IsEqual(criarTitulo.ValTotal))
                {
                    diferenca = criarTitulo.ValTotal - (valtitulo * criarTitulo.NrParcelas);
                }

                // Only the instalment inserts sit inside this transaction. The accounting posting
                // runs after the commit, which is why its failure path deletes the rows with
                // explicit statements.
                con.IniciaTransacao();
                try
                {
                    for (int i = 1; i <= criarTitulo.NrParcelas; i++)
                    {
                        // DUPLICATA is zero-padded to two digits for 1 to 9 ("01" to "09"). From
                        // 10 on it is the plain number, for example "12".
                        if (i <= 9)
                        {
                            duplicata = "0" + i.ToString();
                        }
                        else
                        {
                            duplicata = i.ToString();
                        }

                        // Checked on every loop pass, but it uses the same accounting date each time.
                        if (integracaoContabil.DiarioEmitido(criarTitulo.Empresa, criarTitulo.Revenda, criarTitulo.DataContabil ?? criarTitulo.DataEmissao))
                        {
                            throw new BeltaroException("Livro Diário definitivo da contabilidade já emitido");
                        }

                        // A fresh Insert is built on each pass, so no column carries over from the
                        // previous instalment.
                        CNPComponentes.Insert client = new("FIN_TITULO", con.BancoDeDados);
                        client.AddCampo("EMPRESA", criarTitulo.Empresa);
                        client.AddCampo("REVENDA", criarTitulo.Revenda);
                        client.AddCampo("TITULO", titulo);
                        client.AddCampo("DUPLICATA", duplicata);
                        client.AddCampo("CLIENTE", cliente);
                        client.AddCampo("TIPO", tipo);
                        client.AddCampo("TIPO_COBRANCA", tipoCobranca);
                        client.AddCampo("AUTORIZACAO", autorizacao);
                        client.AddCampo("STATUS", status);
                        client.AddCampo("DEPARTAMENTO", criarTitulo.Departamento);
                        client.AddCampo("BANCO", (int)criarTitulo.Banco);
                        client.AddCampo("USUARIO", criarTitulo.Usuario);
                        client.AddCampo("OPERACAO", Operacao);
                        client.AddCampo("NUMERO_LOTE_CARTAO", criarTitulo.NumeroLoteCartao);
                        client.AddCampo("HISTORICO", criarTitulo.Historico);
                        client.AddCampo("PAGAR_RECEBER", pagarReceber);
                        client.AddCampo("PREVISAO", previsao);
                        client.AddCampo("DTA_ULTIMA_ALTERACAO", DateTime.Now);
                        client.AddCampo("REVENDA_REFCRUZADA", revendaIntegracao);

                        // The last instalment absorbs the rounding difference. In the 100-over-3
                        // example it stores 33.34, so the instalments add up to ValTotal.
                        if (i == criarTitulo.NrParcelas)
                        {
                            client.AddCampo("VAL_TITULO", valtitulo + diferenca);
                        }
                        else
                        {
                            client.AddCampo("VAL_TITULO", valtitulo);
                        }

                        client.AddCampo("DTA_EMISSAO", criarTitulo.DataEmissao);
                        client.AddCampo("DTA_VENCIMENTO", criarTitulo.DataVencimento);
                        // Both administrator rate values are written as their ToString text, not
                        // as numbers.
                        client.AddCampo("TAXA_ADMINISTRADORA", criarTitulo.TaxaAdministradora.ToString());
                        client.AddCampo("VAL_TAXA_ADMINISTRATIVA", criarTitulo.ValTaxaAdministradora.ToString());
                        client.AddCampo("REFCRUZADA", refCruzada);
                        client.AddCampo("ORIGEM", (int)criarTitulo.Origem);
                        // DataContabil must be set on this path. It is read through a nullable ??
                        // above, and casting a null value throws, which the catch below turns into
                        // a rollback of every instalment.
                        client.AddCampo("DTA_CONTABIL", (DateTime)criarTitulo.DataContabil);

                        con.ManipulasiData(CNPUtils.MontaSQLInsert(client));
                    }

                    con.FazCommit();

                }
                catch (Exception e)
                {
                    // Undoes every instalment inserted in this pass. The operation recorded before
                    // this method was called stays.
                    con.FazRollback();
                    throw new BeltaroException(e.Message);
                }

                #region Lança Contabilidade

                // Posts one accounting entry per instalment. Each call passes the operation twice,
                // the same zero-padded duplicata used for the bill and the shared title number.
                try
                {
                    for (int i = 1; i <= criarTitulo.NrParcelas; i++)
                    {   
                        if (i <= 9)
                        {
                            contabilidade.LancaContabilidade(criarTitulo.Empresa, criarTitulo.Revenda, criarTitulo.Usuario, Operacao, Operacao, "L", "", 0, "0" + i.ToString(), 0, titulo);
                        }
                        else
                        {
                            contabilidade.LancaContabilidade(criarTitulo.Empresa, criarTitulo.Revenda, criarTitulo.Usuario, Operacao, Operacao, "L", "", 0, i.ToString(), 0, titulo);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The cleanup period is the current year followed by the month padded to two
                    // digits, converted to an integer for ANO_MES. It comes from the clock, not
                    // from DataContabil.
                    string periodo = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00");
     
                    // Split entries are deleted first, because the subquery finds them through the
                    // CTB_LANCAMENTO rows of this operation. Those parent rows are removed by the
                    // next statement.
                    var deleteCtbLancDiv = "delete from CTB_LANCAMENTO_DIVIDIDO\n                                    where EMPRESA = :Empresa\n                                    and REVENDA = :Revenda\n                                    and ANO_MES = :AnoMes\n" +
                                    "                                    and LANCAMENTO in ( select LANCAMENTO\n                                    from CTB_LANCAMENTO\n                                    where EMPRESA = :Empresa\n                                    and ANO_MES = :AnoMes\n                                    and REVENDA_OPERACAO = :Revenda\n                                    and OPERACAO = :Operacao\n                                    and EMPRESA = CTB_LANCAMENTO_DIVIDIDO.EMPRESA\n                                    and REVENDA = CTB_LANCAMENTO_DIVIDIDO.REVENDA\n                                    and ANO_MES = CTB_LANCAMENTO_DIVIDIDO.ANO_MES\n                                    and LANCAMENTO = CTB_LANCAMENTO_DIVIDIDO.LANCAMENTO )";
                    DbContext.Execute(deleteCtbLancDiv, new { Empresa = criarTitulo.Empresa, Revenda = criarTitulo.Revenda, AnoMes = periodo.ToInt(), Operacao = Operacao });

                    // Removes the parent accounting rows for this operation and title number
                    // within that period.
                    var deleteCtbLanc = "delete from CTB_LANCAMENTO where\n                                    OPERACAO = :Operacao and\n" +
                                    "                                    DOCUMENTO = :Documento and\n                                    EMPRESA = :Empresa and\n                                    REVENDA_OPERACAO  = :Revenda and\n                                    ANO_MES = :AnoMes";
                    DbContext.Execute(deleteCtbLanc, new { Operacao = Operacao, Documento = titulo, Empresa = criarTitulo.Empresa, Revenda = criarTitulo.Revenda, AnoMes = periodo.ToInt() });

                    // Removes every instalment of the title (all duplicatas) for client 0 and type
                    // CT. This undoes the inserts that were already committed.
                    var deleteFinTitulo = "delete from FIN_TITULO \n                                    where TITULO = :Titulo and\n                                    EMPRESA = :Empresa and\n                                    REVENDA = :Revenda and\n                                    CLIENTE = :Cliente and\n                                    TIPO = :Tipo";
                    DbContext.Execute(deleteFinTitulo, new { Titulo = titulo, Empresa = criarTitulo.Empresa, Revenda = criarTitulo.Revenda, Cliente = cliente, Tipo = tipo });

                    // Rethrown after cleanup so the caller still sees the posting failure.
                    throw new BeltaroException(e.Message);
                }
                #endregion
            }
            else
            {
                throw new BeltaroException("Data de emissão deve ser igual a data atual e A Data de vencimento não pode ser inferior a data de emissão");
            }
        }
    }
}
