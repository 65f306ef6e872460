/*
 * Copies setup rows keyed by EMPRESA and REVENDA from one origin pair to one or more destination
 * pairs, mostly with INSERT ... SELECT statements whose NOT EXISTS filters skip rows the
 * destination already has. VerificaCheckBox drives a run. It parses the chosen origin into the
 * static EmpresaOrigem/RevendaOrigem and the destinations into the parallel static
 * EmpresaDestino/RevendaDestino lists, then calls each selected copy routine and records a status
 * text in one MensagensConfirmacao. Every routine reads those static lists and writes the current
 * pair into iEmpresa/iRevenda, so parsing must come first. Static helpers ask for confirmation by
 * exception and describe the origin and destination pick lists.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Geral.Modulo
{
    /// <summary>
    /// Inherits from BuscaSelRegistro, which supplies the DbContext used by the account and
    /// reference methods with named :parameters. Every other statement here is assembled as text,
    /// with the numbers concatenated in, and sent through Conexao.GetInstance().
    /// </summary>
    class DuplicacaoCadastrosModulo : BuscaSelRegistro
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Static, so the origin parsed by the latest VerificaCheckBox call is visible to every
        /// instance and to the static SelRegistroRevendaDestino; before the first call it is 0.
        /// Several methods take parameters with these same names, and inside those methods the
        /// parameters shadow the fields.
        /// </summary>
        public static int EmpresaOrigem { get; set; }
        public static int RevendaOrigem { get; set; }
        /// <summary>
        /// Destination pair currently being processed. Every loop over the destination lists
        /// overwrites it, the check methods included, so after any call it holds whatever pair that
        /// call reached last. Nothing may rely on its value surviving a call to another method of
        /// this class.
        /// </summary>
        public int iEmpresa { get; set; }
        public int iRevenda { get; set; }
        /// <summary>
        /// Result of the most recent GetData call. PreparaCampos and the three Verifica checks all
        /// replace it, so it only reflects the last query run.
        /// </summary>
        public DataSet dataSet { get; private set; }
        /// <summary>
        /// Per-routine outcomes stored by VerificaCheckBox after each copy. VerificaObservacao also
        /// sets SucessoObservacao when it copies observations on its own.
        /// </summary>
        bool SucessoAliquota;
        bool SucessoImpressora;
        bool SucessoCodigoFiscal;
        bool SucessoRefCodigoFiscal;
        bool SucessoBanco;
        bool SucessoObservacao;
        bool SucessoOrigem;
        bool SucessoReducaoZ;
        bool SucessoRefAliquota;
        /// <summary>
        /// Outcomes of ParPecas, ParOficina, ParVeiculos and ParMotivos as stored by
        /// VerificaCheckBox.
        /// </summary>
        bool bPvSucessoParPecas;
        bool bPvSucessoParOficina;
        bool bPvSucessoParVeiculos;
        bool bPvSucessoParMotivos;
        /// <summary>
        /// One status object per instance. VerificaCheckBox fills the fields for the selected
        /// options and returns this same object, and VerificaObservacao and VerificaCodigoFiscal
        /// can also write into it in the middle of a run. Texts from an earlier call on the same
        /// instance remain until they are overwritten.
        /// </summary>
        private MensagensConfirmacao Mensagem = new MensagensConfirmacao();
        /// <summary>
        /// Parallel lists in which index i of EmpresaDestino belongs with index i of
        /// RevendaDestino; SeparaEmpresaRevendaDestino adds to both together, so their counts
        /// match. Because they are static, all instances share them and each parse replaces their
        /// contents, so runs on different instances at the same time would see each other's
        /// destinations.
        /// </summary>
        public static List<int> EmpresaDestino = new List<int>();
        public static List<int> RevendaDestino = new List<int>();
        public DuplicacaoCadastrosModulo()
        {

        }

        /// <summary>
        /// Stores the pair in Empresa and Revenda; the parameterless constructor leaves both at 0.
        /// </summary>
        public DuplicacaoCadastrosModulo(int empresa, int revenda)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
        }
        /// <summary>
        /// Returns the column names of every table in the result of sql, joined with commas in
        /// result order. For example, a table with columns EMPRESA, REVENDA, CODFISCAL_OPERACAO is
        /// collected as 'EMPRESA,REVENDA,CODFISCAL_OPERACAO,'. A non-empty list is passed through
        /// CNPUtils.FiltroVirgula before it is returned, while an empty list comes back as "".
        /// CodigoFiscal passes queries filtered on EMPRESA = -1 and uses only these names. The
        /// query result also replaces the dataSet field.
        /// </summary>
        public string PreparaCampos(string sql)
        {
            string SelParametros = "";
            dataSet = Conexao.GetInstance().GetData(sql);

            foreach (DataTable tabela in dataSet.Tables)
            {
                foreach (DataColumn coluna in tabela.Columns)
                {
                    // Each column name is echoed to the console as it is collected.
                    Console.WriteLine(coluna.ColumnName);
                    SelParametros = SelParametros + coluna.ColumnName + ",";
                }
            }
            if (SelParametros != "")
            {
                return CNPUtils.FiltroVirgula(SelParametros);
            }

            return SelParametros;
        }

        /* Conferências */
        public void SeparaEmpresaRevendaDestino(CheckBoxDuplicacaoCadastro CheckBox)
        {
            // Rebuilds the static destination lists from CheckBox.SelecionadosRevendaDestino, a
            // comma-separated list of 'EMPRESA.REVENDA' keys using the same separators that
            // SelRegistroRevendaDestino sets. Clearing first leaves only the current selection.
            // Example: '1.2,3.4,' splits into '1.2' and '3.4', with the empty tail dropped, and
            // gives EmpresaDestino [1, 3] and RevendaDestino [2, 4]. An empty string leaves both
            // lists empty, and most copy routines then do nothing.
            EmpresaDestino.Clear();
            RevendaDestino.Clear();
            var listaStatus = CheckBox.SelecionadosRevendaDestino.Split(",", StringSplitOptions.RemoveEmptyEntries);
            if (listaStatus.Length >= 1)
            {
                for (int i = 0; i < listaStatus.Length; i++)
                {
                    // Text before the first dot becomes the company number and text after it the
                    // branch number, both converted by the ToInt extension. An entry with no dot
                    // makes IndexOf return -1, and Substring(0, -1) then throws
                    // ArgumentOutOfRangeException.
                    EmpresaDestino.Add(listaStatus[i].Substring(0, listaStatus[i].IndexOf(".")).ToInt());
                    var ponto = listaStatus[i].IndexOf(".");
                    RevendaDestino.Add(listaStatus[i].Substring(ponto + 1).ToInt());

                }
            }
        }


        /* VERIFICA CADA CAMPO SELECIONADO NA TELA*/
        public MensagensConfirmacao VerificaCheckBox(CheckBoxDuplicacaoCadastro CheckBox)
        {
            // Destinations are parsed before anything else because every check and copy below
            // reads the static lists. Each option set on CheckBox then runs in the fixed order of
            // the blocks below and sets only its own Mensagem field; options left off keep
            // whatever text their field already had. Later blocks can see the effects of earlier
            // ones. For example, printers inserted by the ImpressorasFiscais block are already
            // present when the ReducaoZ and RefCruzadaAliquota printer checks run.
            SeparaEmpresaRevendaDestino(CheckBox);
            // The origin is a single 'EMPRESA.REVENDA' key, so '5.12' gives EmpresaOrigem 5 and
            // RevendaOrigem 12. A value without a dot yields one element, and indexing [1] throws
            // IndexOutOfRangeException before any copy starts.
            var sRevendaOrigem = CheckBox.SelecionadosRevendaOrigem.Split(".");
            EmpresaOrigem = sRevendaOrigem[0].ToInt();
            RevendaOrigem = sRevendaOrigem[1].ToInt();

            if (CheckBox.Aliquotas == true)
            {

                // Rates are copied only when both checks return true. Because && stops at the
                // first false, VerificaCodigoFiscal, which may itself copy default observations,
                // is not reached when the printer check fails.
                if (VerificaImpressora("FAT_IMP_FISCAL_ALIQUOTA") == true && VerificaCodigoFiscal() == true)
                {
                    SucessoAliquota = Aliquota();
                    Mensagem.MensagemAliquotas = SucessoAliquota
                        ? string.Format("Cadastro de Alíquotas Duplicado com Sucesso.")
                        : string.Format("[Erro 2307] Erro durante a duplicação do Cadastro de Alíquotas.");

                }
                else
                {

                    Mensagem.MensagemAliquotas = "Impressora não encontrada.";

                }
            }

            // Banks are copied with no precondition. Banco returns false when no destination was
            // parsed, and that shows the error text.
            if (CheckBox.Bancos == true)
            {

                SucessoBanco = Banco();
                Mensagem.MensagemBancos = SucessoBanco
                    ? string.Format("Cadastro de Bancos Duplicado com Sucesso.")
                    : string.Format("[Erro 2306] Erro durante a duplicação do Cadastro de Bancos.");
            }


            // VerificaObservacao runs first and may insert missing default observations into the
            // destinations. The fiscal operation codes are copied only when it returns true;
            // otherwise the 'Observação padrão não encontrada.' text is set and nothing is copied.
            if (CheckBox.CodigoFiscalOperacao == true)
            {
                if (VerificaObservacao())
                {

                    SucessoCodigoFiscal = CodigoFiscal();
                    Mensagem.MensagemCodigoFiscalOperacao = SucessoCodigoFiscal
                        ? string.Format("Cadastro de Código Fiscal de Operação Duplicado com Sucesso.")
                        : string.Format("[Erro 2310] Erro durante a duplicação do Cadastro de Referência Cruzada de Alíquota.");
                }
                else
                {

                    Mensagem.MensagemCodigoFiscalOperacao = "Observação padrão não encontrada.";
                }
            }

            // Printers inserted here are what the printer checks in the later ReducaoZ and
            // RefCruzadaAliquota blocks look for. The Aliquotas block above runs before this one
            // and does not see them.
            if (CheckBox.ImpressorasFiscais == true)
            {

                SucessoImpressora = Impressora();
                Mensagem.MensagemImpressorasFiscais = SucessoImpressora
                    ? string.Format("Cadastro de Impressoras Duplicado com Sucesso.")
                    : string.Format("[Erro 2304] Erro durante a duplicação do Cadastro de Observação Padrão.");

            }

            // Observacao skips observations already present, so if VerificaObservacao has already
            // copied them, this call adds only what is still missing.
            if (CheckBox.ObservacaoPadrao == true)
            {

                SucessoObservacao = Observacao();
                Mensagem.MensagemObservacaoPadrao = SucessoObservacao
                    ? string.Format("Cadastro de Observação Padrão Duplicado com Sucesso.")
                    : string.Format("[Erro 2308] Erro durante a duplicação do Cadastro de Impressoras.");

            }

            // Skipped when GerRevendaModulo.NaoUsaContabilidade returns true for the origin pair.
            // In that case the FIN_ORIGEM copy does not run and MensagemOrigemPagamento keeps its
            // previous value.
            if (CheckBox.OrigemPagamento == true && new MelveLin.Geral.Modulos.GerRevendaModulo().NaoUsaContabilidade(EmpresaOrigem, RevendaOrigem) == false)
            {

                SucessoOrigem = Origem();
                Mensagem.MensagemOrigemPagamento = SucessoOrigem
                    ? string.Format("Cadastro de Origem de Pagamento Duplicado com Sucesso.")
                    : string.Format("[Erro 2305] Erro durante a duplicação do Cadastro de Origem de Pagamento.");

            }

            // Unlike the other options, Redução Z is driven per destination from here. Each pair
            // is checked against the printers in the origin's FAT_IMP_FISCAL_REDUCAOZ rows and,
            // when the check passes, copied with ReducaoZ, which takes the pair as arguments.
            // MensagemReducaoZ is rewritten on each pass, so it ends with the text of the last
            // destination.
            if (CheckBox.ReducaoZ == true)
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        if (VerificaImpressora("FAT_IMP_FISCAL_REDUCAOZ") == true)
                        {

                            SucessoReducaoZ = ReducaoZ(this.iEmpresa, this.iRevenda);
                            Mensagem.MensagemReducaoZ = SucessoReducaoZ
                                ? string.Format("Cadastro de Redução Z Duplicado com Sucesso.")
                                : string.Format("[Erro 2309] Erro durante a duplicação do Cadastro de Redução Z.");

                        }
                        else
                        {
                            Mensagem.MensagemReducaoZ = "Impressora não encontrada.";
                        }
                    }
                }
            }


            // References for fiscal codes are copied only if VerificaCodigoFiscal returns true.
            // Otherwise 'Não encontrado código fiscal' is reported and nothing is inserted.
            if (CheckBox.RefCodFiscalOperacao == true)
            {
                if (VerificaCodigoFiscal() == true)
                {
                    SucessoRefCodigoFiscal = RefCodigoFiscal();
                    Mensagem.MensagemRefCodFiscalOperacao = SucessoRefCodigoFiscal
                        ? string.Format("Cadastro de Referência Código Fiscal de Operação Duplicado com Sucesso.")
                        : string.Format("[Erro 2303] Erro durante a duplicação do Cadastro de Referência Código Fiscal de Operação.");
                }
                else
                {
                    Mensagem.MensagemRefCodFiscalOperacao = "Não encontrado código fiscal";
                }
            }

            // The cross-reference copy is gated by the printer check on FAT_IMP_FISCAL_REFERENCIA,
            // the same table RefAliquota reads.
            if (CheckBox.RefCruzadaAliquota == true)
            {
                if (VerificaImpressora("FAT_IMP_FISCAL_REFERENCIA") == true)
                {

                    SucessoRefAliquota = RefAliquota();
                    Mensagem.MensagemRefCruzadaAliquota = SucessoRefAliquota
                        ? string.Format("Cadastro de Referência Cruzada de Alíquota Duplicado com Sucesso.")
                        : string.Format("[Erro 2310] Erro durante a duplicação do Cadastro de Referência Cruzada de Alíquota.");

                }
                else
                {

                    Mensagem.MensagemRefCruzadaAliquota = "Impressora não encontrada.";

                }

            }

            // ParPecas has no precondition. It inserts PEC_PARAMETRO only into destination pairs
            // that have no row yet.
            if (CheckBox.ParametrosPecas == true)
            {
                bPvSucessoParPecas = ParPecas();
                Mensagem.MensagemParametrosPecas = bPvSucessoParPecas
                    ? string.Format("Parâmetros de Peças Duplicado com Sucesso.")
                    : string.Format("[Erro 2411] Erro durante a duplicação dos Parâmetros de Peças.");

            }

            // Same accounting gate as the OrigemPagamento block: ParOficina runs only when
            // NaoUsaContabilidade returns false for the origin. ParOficina also inserts into
            // FIN_ORIGEM.
            if (CheckBox.ParametrosOficina == true && new MelveLin.Geral.Modulos.GerRevendaModulo().NaoUsaContabilidade(EmpresaOrigem, RevendaOrigem) == false)
            {
                bPvSucessoParOficina = ParOficina();
                Mensagem.MensagemParametrosOficina = bPvSucessoParOficina
                    ? string.Format("Parâmetros da Oficina Duplicado com Sucesso.")
                    : string.Format("[Erro 2412] Erro durante a duplicação dos Parâmetros da Oficina.");

            }

            // ParVeiculos has no precondition and returns true even when no destination was
            // parsed.
            if (CheckBox.ParametrosVeiculos == true)
            {
                bPvSucessoParVeiculos = ParVeiculos();
                Mensagem.MensagemParametrosVeiculos = bPvSucessoParVeiculos
                    ? string.Format("Parâmetros de Veículos Duplicado com Sucesso.")
                    : string.Format("[Erro 2413] Erro durante a duplicação dos Parâmetros de Veículos.");
            }

            if (CheckBox.Motivos == true)
            {
                // The Motivos texts are built from the Veículos ones with Replace. On success the
                // text becomes 'Parâmetros de Motivos Duplicado com Sucesso.'. On failure it
                // becomes '[Erro 2413] Erro durante a duplicação dos Cadastro de Motivos.'.
                bPvSucessoParMotivos = ParMotivos();
                Mensagem.MensagemMotivos = bPvSucessoParMotivos
                    ? string.Format("Parâmetros de Veículos Duplicado com Sucesso.".Replace("Veículos", "Motivos"))
                    : string.Format("[Erro 2413] Erro durante a duplicação dos Parâmetros de Veículos.".Replace("Parâmetros de Veículos", "Cadastro de Motivos"));
            }

            if (CheckBox.ContasContabeis == true)
            {
                var retornoDuplicacao = ContaContabil();
                // When ContaContabil returns Duplicacao true, its per-destination paragraphs are
                // shown after a heading with the origin pair, e.g. 'Contas Contábeis Empresa e
                // Revenda Origem 1.2:' followed by one paragraph per destination. When it returns
                // false, only the fixed error text is shown.
                Mensagem.MensagemContas = retornoDuplicacao.Duplicacao ? @$"Contas Contábeis Empresa e Revenda Origem {EmpresaOrigem}.{RevendaOrigem}:{retornoDuplicacao.Mensagem}" : @"Erro durante a duplicação das Contas Contábeis.";
            }

            if (CheckBox.ReferenciaContabil == true)
            {
                var retornoDuplicacao = this.ReferenciaContabil(CheckBox.CaixaReferenciaContabil, CheckBox.BancoReferenciaContabil);
                // The reference copy's per-destination lines are shown under a heading with the
                // origin pair whatever the outcome. Inconsistencies found by
                // ValidaDuplicacaoReferenciaContabil go to LogReferenciaContabil under their own
                // heading, and that field is set to "" when no destination logged any.
                Mensagem.MensagemReferenciaContabil = $@"Duplicação das Referências Contábeis da Empresa e Revenda {EmpresaOrigem}.{RevendaOrigem}:{retornoDuplicacao.Mensagem}";
                Mensagem.LogReferenciaContabil = retornoDuplicacao.Log != "" ? $@"Erros ao realizar a duplicação das Referências Contábeis da Empresa e Revenda {EmpresaOrigem}.{RevendaOrigem}:{retornoDuplicacao.Log}" : "";
            }
            // Returns the instance field, so repeated calls on one instance return the same
            // object, still holding texts from earlier calls for options not selected this time.
            return Mensagem;
        }

        /// <summary>
        /// When the flag is on, this always throws BeltaroException with code 208, carrying the
        /// yes/no question built by PerguntaSimNao. The question travels back as an exception
        /// rather than as a return value. False means there is nothing to confirm.
        /// </summary>
        public static bool ConfirmaDuplicacaoContaContabil(CheckBoxDuplicacaoCadastro CheckBox)
        {
            if (CheckBox.ContasContabeis == true)
            {
                var mensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao("As Contas Contábeis inexistentes na(s) empresa(s) e revenda(s) destino serão incluídas.");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", mensagem);
            }

            return false;
        }

        /// <summary>
        /// Counts origin CTB_CONTA rows whose CONTA is absent at the destination pair, using the
        /// same NOT IN filter as InserirContasContabeis, so the number equals the rows that insert
        /// would add if nothing changes in between. The four parameters shadow the static fields
        /// and lists of the same names. The anonymous object therefore binds these arguments to the
        /// :EmpresaOrigem, :RevendaOrigem, :EmpresaDestino and :RevendaDestino placeholders.
        /// </summary>
        public int TotalRegistrosParaDuplicacaoContaContabil(int EmpresaOrigem, int RevendaOrigem, int EmpresaDestino, int RevendaDestino)
        {
            var sql = $@"select count(*) TOTAL
                              from CTB_CONTA
                             where EMPRESA = :EmpresaOrigem
                               and REVENDA = :RevendaOrigem
                               and CONTA not in (select CONTA
                                                   from CTB_CONTA
                                                  where EMPRESA = :EmpresaDestino
                                                    and REVENDA = :RevendaDestino)";

            var TotalRegistros = this.DbContext.ObterScalar<int>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            return TotalRegistros;
        }

        /// <summary>
        /// Copies missing accounts from the origin to each destination in list order and builds one
        /// message paragraph per destination. Duplicacao ends true when the loop completes,
        /// including when nothing needed copying and when no destination was selected. It stays
        /// false only when an exception is caught; Mensagem then holds only the exception text,
        /// replacing any lines already built for earlier destinations.
        /// </summary>
        public RetornoDuplicacaoContabil ContaContabil()
        {
            RetornoDuplicacaoContabil retorno = new RetornoDuplicacaoContabil();
            // Duplicacao starts false, so only the empty-destination case or a finished loop sets
            // it true.
            retorno.Duplicacao = false;
            retorno.Mensagem = "";
            try
            {
                // Verificar se há destinos na lista
                if (EmpresaDestino.Count == 0 || RevendaDestino.Count == 0)
                {
                    // Having no destination counts as success here. The notice is returned with
                    // Duplicacao true, so VerificaCheckBox shows it under the success heading.
                    retorno.Mensagem = Environment.NewLine + "Nenhuma Empresa e Revenda destino selecionada.";
                    retorno.Duplicacao = true;
                    return retorno;
                }

                for (int i = 0; i < EmpresaDestino.Count; i++)
                {
                    // Index i of the two parallel lists gives this destination pair; local
                    // variables are used here instead of iEmpresa/iRevenda.
                    int empresaDestino = EmpresaDestino[i];
                    int revendaDestino = RevendaDestino[i];

                    // Verificar se há registros a serem duplicados
                    int quantidadeParaDuplicar = TotalRegistrosParaDuplicacaoContaContabil(EmpresaOrigem, RevendaOrigem, empresaDestino, revendaDestino);

                    // Counting first does two things: it skips the INSERT for a destination that
                    // already has every account, and it supplies the number shown in the message.
                    // For example, 3 gives '3 Contas Contábeis incluídas com sucesso.' and 1 gives
                    // the singular 'Conta Contábil incluída com sucesso'. The number is the count
                    // taken before the insert, not a rows-affected value.
                    if (quantidadeParaDuplicar > 0)
                    {
                        InserirContasContabeis(EmpresaOrigem, RevendaOrigem, empresaDestino, revendaDestino);

                        retorno.Mensagem += $"{Environment.NewLine}{Environment.NewLine}Empresa e Revenda Destino {empresaDestino}.{revendaDestino}: {quantidadeParaDuplicar} {(quantidadeParaDuplicar > 1 ? "Contas Contábeis incluídas com sucesso." : "Conta Contábil incluída com sucesso")}";
                    }
                    else
                    {
                        retorno.Mensagem += $"{Environment.NewLine}{Environment.NewLine}Empresa e Revenda Destino {empresaDestino}.{revendaDestino}: Nenhuma Conta Contábil encontrada para inclusão.";
                    }
                }

                retorno.Duplicacao = true;
                return retorno;
            }
            catch (System.Exception ex)
            {
                retorno.Mensagem = ex.Message;
                return retorno;
            }
        }

        /// <summary>
        /// Inserts every origin account whose CONTA is missing at the destination. It copies the
        /// listed columns unchanged except EMPRESA and REVENDA, which come from the parameters, and
        /// REDUZIDO, which is renumbered. Each new REDUZIDO is the destination's current maximum
        /// plus a running row number, and COALESCE turns a missing maximum into 0. Example: a
        /// destination maximum of 120 and three accounts to copy give 121, 122 and 123; an empty
        /// destination starts at 1.
        /// </summary>
        private void InserirContasContabeis(int EmpresaOrigem, int RevendaOrigem, int EmpresaDestino, int RevendaDestino)
        {
            // The running number depends on the database. SQL Server uses ROW_NUMBER() ordered by
            // the origin REDUZIDO; any other BancoDeDados value uses ROWNUM. Only this fragment is
            // interpolated into the SQL text, and the pair values go in as :named parameters.
            var bancoDeDados = Conexao.GetInstance().BancoDeDados == "SQLSERVER" ? "ROW_NUMBER() OVER(ORDER BY REDUZIDO ASC)" : "ROWNUM";

            var sql = @$"INSERT INTO CTB_CONTA
                      (EMPRESA, REVENDA, CONTA, CONTA_SUPERIORA, CONTA_EDITADA, COSIF, DES_CONTA, NATUREZA, NIVEL,
                       REDUZIDO,
                       RELATORIOS, LANCAMENTO_DIVIDIDO, ACEITA_SUMARIZACAO, CODIGO, OPERACAO, CONTA_REFERENCIAL,
                       COD_AGLUTINADORA, NATUREZA_GRUPO, NIVEL_DIVISAO, CONTA_HARLEY, CONTA_REFERENCIAL_FCONT,
                       INATIVO_CONSULTAS, DTA_INCLUSAO, CONTA_TRANSFERENCIA, ANOMES_TRANSFERENCIA, COD_CENTRO_CUSTO_ECF)

                      SELECT :EmpresaDestino EMPRESA, :RevendaDestino REVENDA, CONTA, CONTA_SUPERIORA, CONTA_EDITADA, COSIF, DES_CONTA, NATUREZA, NIVEL,

                             COALESCE((SELECT MAX(REDUZIDO)
                                       FROM CTB_CONTA
                                       WHERE EMPRESA = :EmpresaDestino
                                       AND REVENDA = :RevendaDestino), 0) + {bancoDeDados} REDUZIDO,

                             RELATORIOS, LANCAMENTO_DIVIDIDO, ACEITA_SUMARIZACAO, CODIGO, OPERACAO, CONTA_REFERENCIAL,
                             COD_AGLUTINADORA, NATUREZA_GRUPO, NIVEL_DIVISAO, CONTA_HARLEY, CONTA_REFERENCIAL_FCONT,
                             INATIVO_CONSULTAS, DTA_INCLUSAO, CONTA_TRANSFERENCIA, ANOMES_TRANSFERENCIA, COD_CENTRO_CUSTO_ECF
                      FROM CTB_CONTA
                      WHERE EMPRESA = :EmpresaOrigem
                      AND REVENDA = :RevendaOrigem
                      AND CONTA NOT IN (SELECT CONTA
                                        FROM CTB_CONTA
                                        WHERE EMPRESA = :EmpresaDestino
                                        AND REVENDA = :RevendaDestino)
                      ORDER BY REDUZIDO";

            this.DbContext.Execute(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });
        }

        /// <summary>
        /// With ReferenciaContabil set, it throws the same code-208 confirmation exception as
        /// ConfirmaDuplicacaoContaContabil, here asking whether the destination references may be
        /// overwritten. That matches ReferenciaContabil, which deletes the destination rows of the
        /// chosen kind before inserting. Without the flag it returns false.
        /// </summary>
        public static bool ConfirmaDuplicacaoReferenciaContabil(CheckBoxDuplicacaoCadastro CheckBox)
        {
            if (CheckBox.ReferenciaContabil == true)
            {
                var mensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao("As Referências Contábeis serão sobrepostas na(s) filial(ais) destino.");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", mensagem);
            }

            return false;
        }

        /// <summary>
        /// Read-only check run for each destination before its references are replaced. Each query
        /// lists codes used by the origin's GER_REFERENCIA_FATOS rows that the destination pair
        /// lacks in the matching table: CONTA_PATRIMONIAL, CENTRO_CUSTO, CONTA and CONTRA_PARTIDA,
        /// RATEIO, ORIGEM, CATEGORIA_OS and HISTORICO_PADRAO. BANCO and CAIXA are checked only when
        /// their flags are set. Every non-empty list adds a titled section to Log, and Duplicacao
        /// is true only when Log stays empty. The parameters shadow the static fields of the same
        /// names.
        /// </summary>
        public RetornoDuplicacaoContabil ValidaDuplicacaoReferenciaContabil(int EmpresaOrigem, int RevendaOrigem, int EmpresaDestino, int RevendaDestino, bool CaixaReferenciaContabil, bool BancoReferenciaContabil)
        {
            var retorno = new RetornoDuplicacaoContabil();
            retorno.Duplicacao = false;
            retorno.Mensagem = "";
            // Log must start as "" because the final Duplicacao test compares it with the empty
            // string.
            retorno.Log = "";

            // NULL codes are left out because they reference nothing, and NOT IN against the
            // destination table keeps only codes the destination does not have.
            var sql = @$"select distinct (CONTA_PATRIMONIAL) NaoExisteRevendaDestino
                              from GER_REFERENCIA_FATOS
                             where EMPRESA = :EmpresaOrigem
                               and REVENDA = :RevendaOrigem
                               and CONTA_PATRIMONIAL is not null
                               and CONTA_PATRIMONIAL not in (select CONTA_PATRIMONIAL
                                                               from AFX_CONTA_PATRIMONIAL
                                                              where EMPRESA = :EmpresaDestino
                                                                and REVENDA = :RevendaDestino)";

            // Codes come back as strings and are used only for listing in the log.
            var contaPatrimonialNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (contaPatrimonialNaoExisteNaRevendaDestino.Count > 0)
            {
                // Example: missing codes 10 and 20 append two line breaks, the heading '> Contas
                // Patrimoniais não cadastradas:', a line break and '10, 20'. The checks below add
                // their sections the same way, in this fixed order.
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Contas Patrimoniais não cadastradas:{Environment.NewLine}" + string.Join(", ", contaPatrimonialNaoExisteNaRevendaDestino.Select(contaPatrimonial => contaPatrimonial));
            }

            sql = @$"select distinct (CENTRO_CUSTO) NaoExisteRevendaDestino
                       from GER_REFERENCIA_FATOS
                      where EMPRESA = :EmpresaOrigem
                        and REVENDA = :RevendaOrigem
                        and CENTRO_CUSTO is not null
                        and CENTRO_CUSTO not in (select CENTRO_CUSTO
                                                   from CTB_CENTRO_CUSTO
                                                  where EMPRESA = :EmpresaDestino
                                                    and REVENDA = :RevendaDestino)";

            var centroCustoNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (centroCustoNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Centros de Custo não cadastrados:{Environment.NewLine}" + string.Join(", ", centroCustoNaoExisteNaRevendaDestino.Select(centroCusto => centroCusto));
            }

            // CONTA and CONTRA_PARTIDA both reference CTB_CONTA, so one query checks them. The
            // union merges the two lists, and the outer distinct lists a code that is missing in
            // both roles only once, ordered by code.
            sql = @$"select distinct (CONTA) NaoExisteRevendaDestino
                       from ((select distinct (CONTA) CONTA
                                from GER_REFERENCIA_FATOS
                               where EMPRESA = :EmpresaOrigem
                                 and REVENDA = :RevendaOrigem
                                 and CONTA is not null
                                 and CONTA not in (select CONTA
                                                     from CTB_CONTA
                                                    where EMPRESA = :EmpresaDestino
                                                      and REVENDA = :RevendaDestino))
                             union
                             (select distinct (CONTRA_PARTIDA) CONTA
                                from GER_REFERENCIA_FATOS
                               where EMPRESA = :EmpresaOrigem
                                 and REVENDA = :RevendaOrigem
                                 and CONTRA_PARTIDA is not null
                                 and CONTRA_PARTIDA not in (select CONTA
                                                              from CTB_CONTA
                                                             where EMPRESA = :EmpresaDestino
                                                               and REVENDA = :RevendaDestino))) CONSULTA
                      order by CONTA";

            var contaNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (contaNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Contas Contábeis não cadastradas:{Environment.NewLine}" + string.Join(", ", contaNaoExisteNaRevendaDestino.Select(conta => conta));
            }

            sql = @$"select distinct(RATEIO) NaoExisteRevendaDestino
                       from GER_REFERENCIA_FATOS
                      where EMPRESA = :EmpresaOrigem
                        and REVENDA = :RevendaOrigem
                        and RATEIO is not null
                        and RATEIO not in (select RATEIO
                                 	         from CTB_RATEIO
                                 		    where EMPRESA = :EmpresaDestino
                                 			  and REVENDA = :RevendaDestino)";

            var rateioNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (rateioNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Rateios não cadastrados:{Environment.NewLine}" + string.Join(", ", rateioNaoExisteNaRevendaDestino.Select(rateio => rateio));
            }

            sql = @$"select distinct(ORIGEM) NaoExisteRevendaDestino
                       from GER_REFERENCIA_FATOS
                      where EMPRESA = :EmpresaOrigem
                        and REVENDA = :RevendaOrigem
                        and ORIGEM is not null
                        and ORIGEM not in (select ORIGEM
                                 	         from FIN_ORIGEM
                                 		    where EMPRESA = :EmpresaDestino
                                 			  and REVENDA = :RevendaDestino)";

            var origemNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (origemNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Origens não cadastradas:{Environment.NewLine}" + string.Join(", ", origemNaoExisteNaRevendaDestino.Select(origem => origem));
            }

            sql = @$"select distinct(CATEGORIA_OS) NaoExisteRevendaDestino
                       from GER_REFERENCIA_FATOS
                      where EMPRESA = :EmpresaOrigem
                        and REVENDA = :RevendaOrigem
                        and CATEGORIA_OS is not null
                        and CATEGORIA_OS not in (select CATEGORIA_OS
                                 	               from OFI_CATEGORIA_OS
                                 				  where EMPRESA = :EmpresaDestino
                                 				    and REVENDA = :RevendaDestino)";

            var categoriaNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (categoriaNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Categorias de O.S. não cadastradas:{Environment.NewLine}" + string.Join(", ", categoriaNaoExisteNaRevendaDestino.Select(categoriaOS => categoriaOS));
            }

            sql = @$"select distinct(HISTORICO_PADRAO) NaoExisteRevendaDestino
                       from GER_REFERENCIA_FATOS
                      where EMPRESA = :EmpresaOrigem
                        and REVENDA = :RevendaOrigem
                        and HISTORICO_PADRAO is not null
                        and HISTORICO_PADRAO not in (select HISTORICO_PADRAO
                                    	               from CTB_HISTORICO_PADRAO
                                 	       			  where EMPRESA = :EmpresaDestino
                                 					    and REVENDA = :RevendaDestino)";

            var historicoPadraoNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

            if (historicoPadraoNaoExisteNaRevendaDestino.Count > 0)
            {
                retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Históricos Padrão não cadastrados:{Environment.NewLine}" + string.Join(", ", historicoPadraoNaoExisteNaRevendaDestino.Select(historicoPadrao => historicoPadrao));
            }

            // BANCO and CAIXA are checked only when those kinds of reference are being copied.
            // These are the same flags that choose the CAIXA/BANCO filters in the count, delete
            // and insert statements.
            if (BancoReferenciaContabil == true)
            {
                sql = @$"select distinct(BANCO) NaoExisteRevendaDestino
                           from GER_REFERENCIA_FATOS
                          where EMPRESA = :EmpresaOrigem
                            and REVENDA = :RevendaOrigem
                            and BANCO is not null
                            and BANCO not in (select BANCO
                                     	        from FIN_BANCO
                                     		   where EMPRESA = :EmpresaDestino
                                     			 and REVENDA = :RevendaDestino)";

                var bancoNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

                if (bancoNaoExisteNaRevendaDestino.Count > 0)
                {
                    retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Bancos não cadastrados:{Environment.NewLine}" + string.Join(", ", bancoNaoExisteNaRevendaDestino.Select(banco => banco));
                }
            }

            if (CaixaReferenciaContabil == true)
            {
                sql = @$"select distinct(CAIXA) NaoExisteRevendaDestino
                           from GER_REFERENCIA_FATOS
                          where EMPRESA = :EmpresaOrigem
                            and REVENDA = :RevendaOrigem
                            and CAIXA is not null
                            and CAIXA not in (select CAIXA
                                     	        from FIN_CAIXA
                                     	  	   where EMPRESA = :EmpresaDestino
                                     		     and REVENDA = :RevendaDestino)";

                var caixaNaoExisteNaRevendaDestino = this.DbContext.Query<string>(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });

                if (caixaNaoExisteNaRevendaDestino.Count > 0)
                {
                    retorno.Log += $"{Environment.NewLine}{Environment.NewLine}> Caixas não cadastrados:{Environment.NewLine}" + string.Join(", ", caixaNaoExisteNaRevendaDestino.Select(caixa => caixa));
                }
            }

            // Any non-empty section marks this destination as not ready for the copy.
            retorno.Duplicacao = retorno.Log == "";
            // The header names this destination pair; EmpresaDestino and RevendaDestino here are
            // the int parameters, not the static lists. Example: missing codes at 3.4 produce
            // 'Inconsistências na Empresa e Revenda Destino 3.4:' followed by the sections.
            retorno.Log = retorno.Log == "" ? "" : $"{Environment.NewLine}{Environment.NewLine}Inconsistências na Empresa e Revenda Destino {EmpresaDestino}.{RevendaDestino}:{retorno.Log}";
            return retorno;
        }

        /// <summary>
        /// For each destination, it validates dependencies and, if none are missing, replaces the
        /// destination's references of the selected kind with the origin's. A destination that
        /// fails validation is skipped with a failure line and its log appended, while the others
        /// still proceed. Duplicacao becomes true once any destination has had rows replaced. With
        /// no destinations it returns false with a notice. A caught exception replaces Mensagem
        /// with the exception text, dropping the lines built so far.
        /// </summary>
        public RetornoDuplicacaoContabil ReferenciaContabil(bool caixaReferenciaContabil, bool bancoReferenciaContabil)
        {
            RetornoDuplicacaoContabil retorno = new RetornoDuplicacaoContabil();
            retorno.Duplicacao = false;
            retorno.Mensagem = "";
            retorno.Log = "";
            try
            {
                // Unlike ContaContabil, having no destination is not a success here: Duplicacao
                // stays false.
                if (EmpresaDestino.Count == 0 || RevendaDestino.Count == 0)
                {
                    retorno.Mensagem = Environment.NewLine + "Nenhuma Empresa e Revenda destino selecionada.";
                    return retorno;
                }

                for (int i = 0; i < EmpresaDestino.Count; i++)
                {
                    int empresaDestino = EmpresaDestino[i];
                    int revendaDestino = RevendaDestino[i];

                    // Validation compares the static origin pair with this destination pair, and
                    // nothing is written for a destination that fails it.
                    var retornoValidacaoDuplicacao = ValidaDuplicacaoReferenciaContabil(EmpresaOrigem, RevendaOrigem, empresaDestino, revendaDestino, caixaReferenciaContabil, bancoReferenciaContabil);

                    if (retornoValidacaoDuplicacao.Duplicacao)
                    {
                        // Destination rows are deleted only when the origin has rows of the
                        // selected kind. A zero count therefore leaves the destination's
                        // references untouched and reports '0 Referências encontradas na revenda
                        // origem.'.
                        var qtdeRegistros = ObterReferenciasContabeisIncluir(EmpresaOrigem, RevendaOrigem, caixaReferenciaContabil, bancoReferenciaContabil);

                        if (qtdeRegistros > 0)
                        {
                            // Delete, then insert, both with the same CAIXA/BANCO filter, so the
                            // selected kind is replaced as a whole and rows of other kinds remain.
                            // Example: caixa true and banco false touch only rows with CAIXA set
                            // and BANCO NULL, both at the destination and in the origin. The
                            // insert has no NOT EXISTS guard, so it relies on this delete running
                            // first.
                            ExcluirReferenciasFatos(empresaDestino, revendaDestino, caixaReferenciaContabil, bancoReferenciaContabil);

                            InserirReferenciasFatos(EmpresaOrigem, RevendaOrigem, empresaDestino, revendaDestino, caixaReferenciaContabil, bancoReferenciaContabil);

                            // Set only when rows were actually replaced. A destination that passed
                            // validation but had nothing to copy does not mark the run as a
                            // success.
                            retorno.Duplicacao = true;
                        }

                        string mensagem = $"{qtdeRegistros} {(qtdeRegistros > 0 ? "Referência(s) Contábil(eis) incluída(s) com sucesso." : "Referências encontradas na revenda origem.")}";

                        // Example for destination 3.4 with 5 rows: two line breaks, 'Empresa e
                        // Revenda Destino 3.4:', a line break and '5 Referência(s) Contábil(eis)
                        // incluída(s) com sucesso.'.
                        retorno.Mensagem += $"{Environment.NewLine}{Environment.NewLine}Empresa e Revenda Destino {empresaDestino}.{revendaDestino}:{Environment.NewLine}{mensagem}";

                    }
                    else
                    {
                        retorno.Mensagem += $"{Environment.NewLine}{Environment.NewLine}Empresa e Revenda Destino {empresaDestino}.{revendaDestino}:{Environment.NewLine}Não foi possível realizar a duplicação das Referências Contábeis.";
                        // Each failing destination appends its own headed section, so the final
                        // log lists inconsistencies per destination in list order.
                        retorno.Log += retornoValidacaoDuplicacao.Log;
                    }
                }

                return retorno;
            }
            catch (System.Exception ex)
            {
                retorno.Mensagem = ex.Message;
                return retorno;
            }
        }

        /// <summary>
        /// The two flags are exact filters, not optional ones: true requires the column to be set
        /// and false requires it to be NULL. So both false counts only rows with neither CAIXA nor
        /// BANCO, and both true counts only rows with both. ExcluirReferenciasFatos and
        /// InserirReferenciasFatos build the same two conditions, so the count, the delete and the
        /// insert all cover the same subset.
        /// </summary>
        private int ObterReferenciasContabeisIncluir(int empresaOrigem, int revendaOrigem, bool caixaReferenciaContabil, bool bancoReferenciaContabil)
        {
            var sql = $@"SELECT COUNT(*)
                                            FROM GER_REFERENCIA_FATOS
                                           WHERE EMPRESA = :EmpresaOrigem
                                             AND REVENDA = :RevendaOrigem
                                             {(caixaReferenciaContabil == true ? "AND CAIXA IS NOT NULL" : "AND CAIXA IS NULL")}
                                             {(bancoReferenciaContabil == true ? "AND BANCO IS NOT NULL" : "AND BANCO IS NULL")}";

            return this.DbContext.ObterScalar<int>(sql, new { empresaOrigem, revendaOrigem });
        }

        /// <summary>
        /// Removes the destination's reference rows of the selected kind, using the same
        /// CAIXA/BANCO conditions as the count and the insert.
        /// </summary>
        private void ExcluirReferenciasFatos(int empresaDestino, int revendaDestino, bool caixaReferenciaContabil, bool bancoReferenciaContabil)
        {
            var sql = $@"DELETE GER_REFERENCIA_FATOS
                                   WHERE EMPRESA = :EmpresaDestino
                                     AND REVENDA = :RevendaDestino
                                     {(caixaReferenciaContabil == true ? "AND CAIXA IS NOT NULL" : "AND CAIXA IS NULL")}
                                     {(bancoReferenciaContabil == true ? "AND BANCO IS NOT NULL" : "AND BANCO IS NULL")}";

            this.DbContext.Execute(sql, new { empresaDestino, revendaDestino });
        }

        /// <summary>
        /// Copies the origin's reference rows of the selected kind column for column, replacing
        /// only EMPRESA and REVENDA with the destination pair. ValidaDuplicacaoReferenciaContabil
        /// has already checked that the codes in these columns exist at the destination before
        /// ReferenciaContabil calls this.
        /// </summary>
        private void InserirReferenciasFatos(int EmpresaOrigem, int RevendaOrigem, int EmpresaDestino, int RevendaDestino, bool caixaReferenciaContabil, bool bancoReferenciaContabil)
        {
            var sql = $@"INSERT INTO GER_REFERENCIA_FATOS
                              (EMPRESA, REVENDA, REFFATO, CONTA, OPERACAO, CAMPO_ORIGEM, TIPO_TRANSACAO, TIPO_VALOR, ORIGEM, TIPO_TITULO, OPERACAO_TITULO, CAIXA, BANCO,
                               CATEGORIA_OS, CONTRA_PARTIDA, RATEIO, NATUREZA, CONTA_PATRIMONIAL, CENTRO_CUSTO, TIPO_VAL_ATIVO, HISTORICO_PADRAO, PERMITE_INCLUSAO_MANUAL)
                              SELECT :EmpresaDestino,
                                     :RevendaDestino,
                                     REFFATO,
                                     CONTA,
                                     OPERACAO,
                                     CAMPO_ORIGEM,
                                     TIPO_TRANSACAO,
                                     TIPO_VALOR,
                                     ORIGEM,
                                     TIPO_TITULO,
                                     OPERACAO_TITULO,
                                     CAIXA,
                                     BANCO,
                                     CATEGORIA_OS,
                                     CONTRA_PARTIDA,
                                     RATEIO,
                                     NATUREZA,
                                     CONTA_PATRIMONIAL,
                                     CENTRO_CUSTO,
                                     TIPO_VAL_ATIVO,
                                     HISTORICO_PADRAO,
                                     PERMITE_INCLUSAO_MANUAL
                                FROM GER_REFERENCIA_FATOS
                               WHERE EMPRESA = :EmpresaOrigem
                                 AND REVENDA = :RevendaOrigem
                                 {(caixaReferenciaContabil == true ? "AND CAIXA IS NOT NULL" : "AND CAIXA IS NULL")}
                                 {(bancoReferenciaContabil == true ? "AND BANCO IS NOT NULL" : "AND BANCO IS NULL")}";

            this.DbContext.Execute(sql, new { EmpresaOrigem, RevendaOrigem, EmpresaDestino, RevendaDestino });
        }

        /// <summary>
        /// For each destination, looks for OBS_PADRAO values used by the origin's
        /// FAT_CODFISCAL_OPERACAO rows that are missing from that destination's
        /// GER_OBSERVACAO_PADRAO. At the first destination with none missing it returns true at
        /// once. When some are missing, it runs Observacao, which copies for every destination, and
        /// returns true if that succeeds; otherwise it moves to the next destination. Empty
        /// destination lists or a caught exception give false.
        /// </summary>
        public bool VerificaObservacao()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {

                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];
                        // The origin and destination numbers are concatenated into the SQL as
                        // digits. NOT EXISTS looks for a GER_OBSERVACAO_PADRAO row of the current
                        // destination whose OBSERVACAO_PADRAO equals the operation's OBS_PADRAO.
                        string sql = " SELECT FCO.OBS_PADRAO " +
                                    " FROM FAT_CODFISCAL_OPERACAO FCO " +
                                    " WHERE  FCO.EMPRESA = " + EmpresaOrigem.ToString() +
                                    " AND FCO.REVENDA = " + RevendaOrigem.ToString() +
                                    " AND NOT EXISTS (SELECT GOP.OBSERVACAO_PADRAO " +
                                    "                 FROM GER_OBSERVACAO_PADRAO GOP " +
                                    "                 WHERE GOP.EMPRESA = " + this.iEmpresa.ToString() +
                                    "                 AND   GOP.REVENDA    = " + this.iRevenda.ToString() +
                                    "                 AND GOP.OBSERVACAO_PADRAO = FCO.OBS_PADRAO) ";

                        // The first table of the returned DataSet holds this check's rows, and the
                        // result also replaces the dataSet field.
                        dataSet = Conexao.GetInstance().GetData(sql);
                        string nroRegistros = dataSet.Tables[0].Rows.Count.ToString();
                        // Any returned row means at least one observation is missing; zero rows
                        // means this destination already has all of them.
                        if (nroRegistros == null || nroRegistros == "0")
                        {
                            return true;
                        }

                        this.SucessoObservacao = Observacao();
                        if (this.SucessoObservacao == true)
                        {
                            return true;
                        }

                        Mensagem.MensagemImpressorasFiscais = string.Format("[Erro 2308] Erro durante a duplicação do Cadastro de Impressoras.");
                    }

                    return true;

                }
                // Empty destination lists give false, which makes VerificaCheckBox report the
                // missing default observation.
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Lists printers used by the origin's rows in the given table that are not in
        /// FAT_IMPRESSORA_FISCAL for the destination; the callers pass FAT_IMP_FISCAL_ALIQUOTA,
        /// FAT_IMP_FISCAL_REDUCAOZ and FAT_IMP_FISCAL_REFERENCIA. It returns true at the first
        /// destination with none missing, and false when every destination lacks some or none was
        /// parsed. The table name is concatenated into the SQL, so it must name a table with
        /// EMPRESA, REVENDA and IMPRESSORA columns. With no try/catch here, a database error
        /// propagates to the caller.
        /// </summary>
        public bool VerificaImpressora(string tabela)
        {
            if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
            {
                for (int i = 0; i < EmpresaDestino.Count; i++)
                {

                    iEmpresa = EmpresaDestino[i];
                    iRevenda = RevendaDestino[i];
                    // The subquery matches the current destination's FAT_IMPRESSORA_FISCAL rows by
                    // IMPRESSORA, so a row comes back for each origin row whose printer the
                    // destination does not have.
                    string sql = " SELECT IMPRESSORA " +
                                " FROM " + tabela + " FIA " +
                                " WHERE  FIA.EMPRESA = " + EmpresaOrigem.ToString() +
                                " AND FIA.REVENDA = " + RevendaOrigem.ToString() +
                                " AND NOT EXISTS (SELECT FIF.IMPRESSORA " +
                                "                 FROM FAT_IMPRESSORA_FISCAL FIF " +
                                "                 WHERE FIF.EMPRESA = " + this.iEmpresa.ToString() +
                                "                 AND   FIF.REVENDA = " + this.iRevenda.ToString() +
                                "                 AND FIF.IMPRESSORA = FIA.IMPRESSORA) ";

                    dataSet = Conexao.GetInstance().GetData(sql);
                    string nroRegistros = dataSet.Tables[0].Rows.Count.ToString();
                    // Zero rows for this destination means every printer the origin uses is
                    // registered there.
                    if (nroRegistros == null || nroRegistros == "0")
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// For each destination, it first copies missing GER_CODIGO_TRIBUTACAO rows, keyed by
        /// EMPRESA and CODIGO_TRIBUTACAO only, and then the printer rate rows for the pair. The tax
        /// codes are therefore present at the destination company before the rates that carry them
        /// are inserted. With no destinations nothing runs and it still returns true. A caught
        /// exception stops the remaining destinations and returns false.
        /// </summary>
        public bool Aliquota()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        // Destinations that share a company share these tax codes: the second pair
                        // with the same EMPRESA finds them present and inserts nothing.
                        string sql = "insert into GER_CODIGO_TRIBUTACAO " +
                                    " (EMPRESA, CODIGO_TRIBUTACAO, DES_CODIGO_TRIBUTACAO, BASE_ICM, SUBSTITUICAO, CODIGO_NF, " +
                                    "  OPERACAO_FISCAL, CODIGO_ECF_DE, CODIGO_ECF_FE, CODIGO_ECF_EX, ALIQUOTA_ISSQN, " +
                                    "  BCRED_ISEN_OUT, CODIGO_CST) select " + iEmpresa.ToString() + ", CODIGO_TRIBUTACAO, " +
                                    "  DES_CODIGO_TRIBUTACAO, BASE_ICM, SUBSTITUICAO, CODIGO_NF, OPERACAO_FISCAL, " +
                                    "  CODIGO_ECF_DE, CODIGO_ECF_FE, CODIGO_ECF_EX, ALIQUOTA_ISSQN, BCRED_ISEN_OUT, " +
                                    "  CODIGO_CST " +
                                    "  from GER_CODIGO_TRIBUTACAO FOP " +
                                    "  where FOP.EMPRESA = " + EmpresaOrigem.ToString() + " " +
                                    "  and not exists (select * " +
                                    "  from GER_CODIGO_TRIBUTACAO FOP1 " +
                                    "  where FOP1.EMPRESA = " + iEmpresa.ToString() + " " +
                                    "  and FOP1.CODIGO_TRIBUTACAO = FOP.CODIGO_TRIBUTACAO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        // A rate row is skipped when the destination pair already has one with the
                        // same IMPRESSORA, POSICAO_IMPRESSORA and CODIGO_TRIBUTACAO. Other columns
                        // of existing rows are not updated.
                        string sql2 = "insert into FAT_IMP_FISCAL_ALIQUOTA " +
                                      "(EMPRESA, REVENDA, IMPRESSORA, POSICAO_IMPRESSORA, CODIGO_TRIBUTACAO, " +
                                      "PERCENTUAL, VINCULACAO, CODFISCAL_OPERACAO) " +
                                      "select " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", " +
                                      "IMPRESSORA, POSICAO_IMPRESSORA, CODIGO_TRIBUTACAO, " +
                                      "PERCENTUAL, VINCULACAO, CODFISCAL_OPERACAO " +
                                      " from FAT_IMP_FISCAL_ALIQUOTA FIA " +
                                      " where FIA.EMPRESA = " + EmpresaOrigem.ToString() +
                                      " and FIA.REVENDA = " + RevendaOrigem.ToString() + " " +
                                      "  and not exists (select * " +
                                      "  from FAT_IMP_FISCAL_ALIQUOTA FIA1 " +
                                      "  where FIA1.EMPRESA = " + iEmpresa.ToString() +
                                      " and FIA1.REVENDA = " + iRevenda.ToString() + " " +
                                      " and FIA1.IMPRESSORA = FIA.IMPRESSORA " +
                                      " and FIA1.POSICAO_IMPRESSORA  = FIA.POSICAO_IMPRESSORA " +
                                      "  and FIA1.CODIGO_TRIBUTACAO = FIA.CODIGO_TRIBUTACAO) ";

                        Conexao.GetInstance().ManipulasiData(sql2);

                    }

                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies FIN_BANCO rows whose BANCO code is missing at each destination pair, carrying
        /// every other listed column over unchanged. Banks already at the destination are not
        /// updated here. Returns false when no destination was parsed or when an exception is
        /// caught.
        /// </summary>
        public bool Banco()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into FIN_BANCO " +
                                    "(EMPRESA, REVENDA, BANCO , NRO_BANCO ,AGENCIA ,CONTA ,DES_BANCO ,DES_AGENCIA ,CONVENIO, ANO_CHEQUE " +
                                    ",NRO_BORDERO , PRAZO_COMPENSACAO , NRO_SEQ_REMESSA, NRO_SEQ_RETORNO, VAL_CQ_ESPECIAL, NOSSO_NUMERO, " +
                                    "MODELO_CHEQUE, TAXA_ADMINISTRADORA, CARTEIRA, DIGITO_BANCO, DIGITO_AGENCIA, CODIGO_CEDENTE, " +
                                    "TIPO_COBRANCA, JUROS, EMISSAO, " +
                                    "INSTRUCAO ,INSTRUCAO1 ,INSTRUCAO2 ,CONSIDERAR_VENDAS ,IDENTIFICACAO_PAGTO, CONVENIO_PAGTO, " +
                                    "REMESSA_PAGTO, RETORNO_PAGTO, CLIENTE, NRO_DIAS_VENCTO_VENDOR, ORIGEM, CONVENIO_VENDOR, " +
                                    "BANCO_CREDITO, NUMERO_DIAS_CARTAO " +
                                    ",USO_BANCO ,CIP, LOCAL_PAGAMENTO " +
                                    ",PRAZO_MAX_PAGTO_VEIC_GARANTIA " +
                                    ",DIAS_VECTO_GARANTIA_APOS_VENDA " +
                                    ", TAXA_COBRANCA " +
                                    ",DIGITO_CONTA " +
                                    ",GARANTIA_BANCARIA " +
                                    ",CODIGO_CEDENTE_ALFA " +
                                    ",CONVENIO_LIDER " +
                                    ",INDICE, VENCIMENTO_FIXO) " +
                                    "SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", BANCO ," +
                                    "NRO_BANCO ,AGENCIA ,CONTA ,DES_BANCO ,DES_AGENCIA ,CONVENIO, ANO_CHEQUE ,NRO_BORDERO ," +
                                    "PRAZO_COMPENSACAO ,NRO_SEQ_REMESSA ,NRO_SEQ_RETORNO,  VAL_CQ_ESPECIAL ,NOSSO_NUMERO ," +
                                    "MODELO_CHEQUE ,TAXA_ADMINISTRADORA ,CARTEIRA, DIGITO_BANCO ,DIGITO_AGENCIA ,CODIGO_CEDENTE ," +
                                    "TIPO_COBRANCA ,JUROS ,EMISSAO, " +
                                    "INSTRUCAO ,INSTRUCAO1 ,INSTRUCAO2 ,CONSIDERAR_VENDAS ,IDENTIFICACAO_PAGTO,  CONVENIO_PAGTO ," +
                                    "REMESSA_PAGTO ,RETORNO_PAGTO ,CLIENTE ,NRO_DIAS_VENCTO_VENDOR, ORIGEM ,CONVENIO_VENDOR ," +
                                    "BANCO_CREDITO ,NUMERO_DIAS_CARTAO " +
                                    ",USO_BANCO ,CIP, LOCAL_PAGAMENTO " +
                                    ",PRAZO_MAX_PAGTO_VEIC_GARANTIA " +
                                    ",DIAS_VECTO_GARANTIA_APOS_VENDA " +
                                    ", TAXA_COBRANCA " +
                                    ",DIGITO_CONTA " +
                                    ",GARANTIA_BANCARIA " +
                                    ",CODIGO_CEDENTE_ALFA " +
                                    ",CONVENIO_LIDER " +
                                    ",INDICE, VENCIMENTO_FIXO " +
                                    "FROM FIN_BANCO FBA " +
                                    "WHERE  FBA.EMPRESA = " + EmpresaOrigem.ToString() +
                                    "  AND    FBA.REVENDA = " + RevendaOrigem.ToString() +
                                "  AND    NOT EXISTS (SELECT * " +
                                "                     FROM FIN_BANCO FBA1 " +
                                "                     WHERE FBA1.EMPRESA = " + iEmpresa.ToString() +
                                "                     AND   FBA1.REVENDA = " + iRevenda.ToString() +
                                "                     AND FBA1.BANCO = FBA.BANCO)  ";

                        Conexao.GetInstance().ManipulasiData(sql);

                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies fiscal operation codes using column lists read from the live schema instead of
        /// fixed names. PreparaCampos on an EMPRESA = -1 query returns the columns of
        /// FAT_CODFISCAL_OPERACAO and FAT_CFOP_UF, so any column present in the table is copied.
        /// For each destination, the insert uses the list as is, and the select uses the same text
        /// with 'EMPRESA,' and 'REVENDA,' replaced by the destination numbers. The order per
        /// destination is: insert missing operations, update CODFISCAL_SERVICO, insert missing
        /// CFOP/UF rows.
        /// </summary>
        public bool CodigoFiscal()
        {

            // These schema reads run before the try block, so a failure here reaches the caller as
            // an exception instead of a false return.
            string selectCampos = PreparaCampos("select * from FAT_CODFISCAL_OPERACAO where EMPRESA = -1");
            selectCampos.Replace(selectCampos, "CODFISCAL_SERVICO,");
            string selectCampos2 = PreparaCampos("select * from FAT_CFOP_UF where EMPRESA = -1");
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        // Example: a list starting 'EMPRESA,REVENDA,CODFISCAL_OPERACAO' with
                        // destination 3.4 becomes '3, 4, CODFISCAL_OPERACAO', so the select puts
                        // the destination pair in the first two columns. Replace acts on every
                        // occurrence of the text, not only the first.
                        string selectCampos1 = selectCampos.Replace("EMPRESA,", iEmpresa.ToString() + ", ");
                        selectCampos1 = selectCampos1.Replace("REVENDA,", iRevenda.ToString() + ", ");

                        // An origin operation is skipped when the destination pair already has the
                        // same CODFISCAL_OPERACAO.
                        string sql = "insert into FAT_CODFISCAL_OPERACAO (" + selectCampos + ") " +
                                " SELECT " + selectCampos1 + "  FROM FAT_CODFISCAL_OPERACAO FCO " +
                                "  WHERE  FCO.EMPRESA = " + EmpresaOrigem.ToString() +
                                "  AND    FCO.REVENDA = " + RevendaOrigem.ToString() +
                                "  AND    NOT EXISTS (SELECT * " +
                                "  FROM FAT_CODFISCAL_OPERACAO FCO1 " +
                                "  WHERE FCO1.EMPRESA = " + iEmpresa.ToString() +
                                "  AND   FCO1.REVENDA = " + iRevenda.ToString() +
                                "  AND   FCO1.CODFISCAL_OPERACAO = FCO.CODFISCAL_OPERACAO) ";

                        Conexao.GetInstance().ManipulasiData(sql);

                        // Sets CODFISCAL_SERVICO at the destination to the origin's value for
                        // every operation code whose origin row has one, including rows that
                        // existed before this run. Rows whose origin value is NULL keep their own
                        // value.
                        string sql2 = "UPDATE FAT_CODFISCAL_OPERACAO " +
                                    "SET CODFISCAL_SERVICO = (SELECT FC2.CODFISCAL_SERVICO " +
                                    "from FAT_CODFISCAL_OPERACAO FC2 " +
                                    "WHERE FC2.EMPRESA   = " + EmpresaOrigem.ToString() +
                                    " AND FC2.REVENDA = " + RevendaOrigem.ToString() +
                                    "  AND FC2.CODFISCAL_SERVICO IS NOT NULL " +
                                    "  AND FC2.CODFISCAL_OPERACAO = FAT_CODFISCAL_OPERACAO.CODFISCAL_OPERACAO) " +
                                    "WHERE FAT_CODFISCAL_OPERACAO.EMPRESA = " + iEmpresa.ToString() + " " +
                                    "AND FAT_CODFISCAL_OPERACAO.REVENDA = " + iRevenda.ToString() + " " +
                                    "AND FAT_CODFISCAL_OPERACAO.CODFISCAL_OPERACAO IN " +
                                    "(SELECT FC3.CODFISCAL_OPERACAO " +
                                    "FROM FAT_CODFISCAL_OPERACAO FC3 " +
                                    "WHERE FC3.EMPRESA = " + EmpresaOrigem.ToString() +
                                    " AND FC3.REVENDA = " + RevendaOrigem.ToString() +
                                    " AND FC3.CODFISCAL_SERVICO IS NOT NULL " +
                                    "AND FC3.CODFISCAL_OPERACAO = FAT_CODFISCAL_OPERACAO.CODFISCAL_OPERACAO)";

                        Conexao.GetInstance().ManipulasiData(sql2);

                        // FAT CFOP_UF

                        string selectCampos21 = selectCampos2.Replace("EMPRESA,", iEmpresa.ToString() + ",");
                        selectCampos21 = selectCampos21.Replace("REVENDA,", iRevenda.ToString() + ",");

                        // CFOP/UF rows are matched on CODFISCAL_OPERACAO and UF together, so one
                        // operation can bring several rows, one per UF.
                        string sql21 = "insert into FAT_CFOP_UF (" + selectCampos2 + ") " +
                                " SELECT " + selectCampos21 + "  FROM FAT_CFOP_UF FCO " +
                                "  WHERE  FCO.EMPRESA = " + EmpresaOrigem.ToString() +
                                "  AND    FCO.REVENDA = " + RevendaOrigem.ToString() +
                                "  AND    NOT EXISTS (SELECT * " +
                                "  FROM FAT_CFOP_UF FCO1 " +
                                "  WHERE FCO1.EMPRESA = " + iEmpresa.ToString() +
                                "  AND   FCO1.REVENDA = " + iRevenda.ToString() +
                                "  AND   FCO1.CODFISCAL_OPERACAO = FCO.CODFISCAL_OPERACAO" +
                                "  AND   FCO1.UF = FCO.UF)";

                        Conexao.GetInstance().ManipulasiData(sql21);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies FAT_IMPRESSORA_FISCAL rows whose IMPRESSORA is missing at each destination pair;
        /// these are the rows VerificaImpressora looks for. Returns false when no destination was
        /// parsed or when an exception is caught.
        /// </summary>
        public bool Impressora()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into FAT_IMPRESSORA_FISCAL (EMPRESA, REVENDA, IMPRESSORA, DES_IMPRESSORA " +
                                ", LOJA, NUMERO_SERIE, CODFISCAL_OPERACAO_ISENTO, CODFISCAL_OPERACAO_SUBTRIB) " +
                                " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ",  IMPRESSORA, DES_IMPRESSORA " +
                                ", LOJA, NUMERO_SERIE, CODFISCAL_OPERACAO_ISENTO, CODFISCAL_OPERACAO_SUBTRIB " +
                                " FROM FAT_IMPRESSORA_FISCAL FIF" +
                                " WHERE  FIF.EMPRESA = " + EmpresaOrigem.ToString() +
                                " AND FIF.REVENDA = " + RevendaOrigem.ToString() +
                                " AND    NOT EXISTS (SELECT * " +
                                " FROM FAT_IMPRESSORA_FISCAL FIF1 " +
                                " WHERE FIF1.EMPRESA = " + iEmpresa.ToString() +
                                " AND FIF1.REVENDA = " + iRevenda.ToString() +
                                " AND FIF1.IMPRESSORA  = FIF.IMPRESSORA) ";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Copies GER_OBSERVACAO_PADRAO rows whose OBSERVACAO_PADRAO is missing at each destination
        /// pair. It is called both from VerificaCheckBox and from VerificaObservacao, and the NOT
        /// EXISTS filter keeps a second call from inserting the same observation twice.
        /// </summary>
        public bool Observacao()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into GER_OBSERVACAO_PADRAO (EMPRESA, REVENDA, " +
                            " OBSERVACAO_PADRAO, ABREVIADA, OBSERVACAO) " +
                            " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", " +
                            " OBSERVACAO_PADRAO, ABREVIADA, OBSERVACAO  " +
                            " FROM GER_OBSERVACAO_PADRAO FOP  " +
                            "    WHERE  FOP.EMPRESA = " + EmpresaOrigem.ToString() +
                            "  AND    FOP.REVENDA = " + RevendaOrigem.ToString() +
                            "  AND    NOT EXISTS (SELECT *  " +
                            "                                 FROM GER_OBSERVACAO_PADRAO FOP1  " +
                            "                                 WHERE FOP1.EMPRESA = " + iEmpresa.ToString() +
                            "                   AND   FOP1.REVENDA = " + iRevenda.ToString() +
                            "                   AND   FOP1.OBSERVACAO_PADRAO  = FOP.OBSERVACAO_PADRAO)  ";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies FIN_ORIGEM rows with their full set of account columns, only for ORIGEM codes
        /// missing at the destination pair. In VerificaCheckBox this runs before ParOficina, which
        /// inserts only ORIGEM, DES_ORIGEM and TIPO_ORIGEM into the same table and so skips codes
        /// already copied here.
        /// </summary>
        public bool Origem()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into FIN_ORIGEM (EMPRESA, REVENDA, ORIGEM,DES_ORIGEM,TIPO_ORIGEM, " +
                               " REVENDA_INTEGRACAO, CONTA_VALOR, CONTA_HOLD_BACK, " +
                               " CONTA_CONTRIBUICAO, CONTA_BONUS, CONTA_FLOOR_PLAN, CONTA_DESCONTO, CONTA_ACRESCIMO, CONTA_MULTA, CONTA_DESPESA, " +
                               " UTILIZACAO, CONTA_IRRF, CONTA_PIS_RETIDO, CONTA_COFINS_RETIDO, CONTA_CSLL, CONTA_INSS_RETIDO, CONTA_ICMS_REDUZIDO, " +
                               " CONTA_ICMS_REDUZIDO_CR, CONTA_ICMS_RETIDO, CONTA_ISSQN_RETIDO, INTEGRA_PGTO_REV_ORIGEM, CONTA_TRANSITORIA_FILIAL) " +
                               " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", ORIGEM, DES_ORIGEM, TIPO_ORIGEM, " +
                               " REVENDA_INTEGRACAO, CONTA_VALOR, CONTA_HOLD_BACK, " +
                               " CONTA_CONTRIBUICAO, CONTA_BONUS, CONTA_FLOOR_PLAN, CONTA_DESCONTO, CONTA_ACRESCIMO, CONTA_MULTA, CONTA_DESPESA, UTILIZACAO, " +
                               " CONTA_IRRF, CONTA_PIS_RETIDO, CONTA_COFINS_RETIDO, CONTA_CSLL, CONTA_INSS_RETIDO, CONTA_ICMS_REDUZIDO, CONTA_ICMS_REDUZIDO_CR, " +
                               "  CONTA_ICMS_RETIDO, CONTA_ISSQN_RETIDO, INTEGRA_PGTO_REV_ORIGEM, CONTA_TRANSITORIA_FILIAL " +
                               "FROM FIN_ORIGEM FOP" +
                               "  WHERE  FOP.EMPRESA = " + EmpresaOrigem.ToString() +
                               " AND FOP.REVENDA = " + RevendaOrigem.ToString() + " " +
                               " AND NOT EXISTS (SELECT *" +
                               " FROM FIN_ORIGEM FOP1 WHERE FOP1.EMPRESA = " + iEmpresa.ToString() +
                               " AND FOP1.REVENDA = " + iRevenda.ToString() +
                               " AND FOP1.ORIGEM = FOP.ORIGEM) ";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Copies Redução Z records to the single pair given as arguments; the parameters shadow
        /// the iEmpresa/iRevenda properties. A record is skipped when the destination already has
        /// one for the same IMPRESSORA and DTA_REDUCAO, so repeated runs add only new dates. The
        /// caller handles the per-destination loop and the printer check. Returns false only when
        /// an exception is caught.
        /// </summary>
        public bool ReducaoZ(int iEmpresa, int iRevenda)
        {
            try
            {
                string sql = "insert into FAT_IMP_FISCAL_REDUCAOZ (EMPRESA, REVENDA, IMPRESSORA, " +
                "DTA_REDUCAO,NUM_COO,CREDUCOES_Z,NUM_CRO, " +
                " VENDA_BRUTA,CANCELAMENTOS,DESCONTOS,VENDA_LIQUIDA, " +
                " SUBST_TRIBUTARIA,ISENCAO,NAO_INCIDENCIA,ICMS_DEBITADO, GRANDE_TOTAL_GER) " +
                " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", IMPRESSORA, " +
                " DTA_REDUCAO,NUM_COO,CREDUCOES_Z,NUM_CRO, " +
                " VENDA_BRUTA,CANCELAMENTOS,DESCONTOS,VENDA_LIQUIDA, " +
                " SUBST_TRIBUTARIA,ISENCAO,NAO_INCIDENCIA,ICMS_DEBITADO, GRANDE_TOTAL_GER " +
                " FROM FAT_IMP_FISCAL_REDUCAOZ FRZ  " +
                " WHERE  FRZ.EMPRESA = " + EmpresaOrigem.ToString() +
                "  AND    FRZ.REVENDA = " + RevendaOrigem.ToString() +
                " AND NOT EXISTS (SELECT * " +
                " FROM FAT_IMP_FISCAL_REDUCAOZ FRZ1 " +
                "  WHERE FRZ1.EMPRESA = " + iEmpresa.ToString() +
                " AND FRZ1.REVENDA = " + iRevenda.ToString() +
                " AND FRZ1.IMPRESSORA  = FRZ.IMPRESSORA " +
                "   AND   FRZ1.DTA_REDUCAO = FRZ.DTA_REDUCAO) ";

                Conexao.GetInstance().ManipulasiData(sql);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// For each destination, looks for CODFISCAL_OPERACAO values used by the origin's
        /// FAT_IMP_FISCAL_ALIQUOTA rows that are missing from that destination's
        /// FAT_CODFISCAL_OPERACAO. It returns true at the first destination with none missing.
        /// Otherwise it calls VerificaObservacao and returns true if that does; when both fail, it
        /// writes a text into MensagemObservacaoPadrao and moves on. False means every destination
        /// failed, no destination was parsed, or an exception was caught.
        /// </summary>
        public bool VerificaCodigoFiscal()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {

                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];
                        // Only operation codes referenced by the origin's printer rate rows are
                        // checked, not every code in the origin's FAT_CODFISCAL_OPERACAO.
                        string sql = "SELECT FIA.CODFISCAL_OPERACAO " +
                            "FROM FAT_IMP_FISCAL_ALIQUOTA FIA WHERE  FIA.EMPRESA = " + EmpresaOrigem.ToString() +
                            " AND FIA.REVENDA = " + RevendaOrigem.ToString() +
                            " AND NOT EXISTS (SELECT FCO.CODFISCAL_OPERACAO FROM FAT_CODFISCAL_OPERACAO FCO WHERE FCO.EMPRESA    = " + iEmpresa.ToString() +
                          " AND FCO.REVENDA    = " + this.iRevenda.ToString() +
                          " AND FCO.CODFISCAL_OPERACAO = FIA.CODFISCAL_OPERACAO) ";

                        dataSet = Conexao.GetInstance().GetData(sql);
                        string nroRegistros = dataSet.Tables[0].Rows.Count.ToString();
                        if (nroRegistros == null || nroRegistros == "0")
                        {
                            return true;
                        }

                        if (VerificaObservacao() == true)
                        {
                            return true;
                        }

                        this.Mensagem.MensagemObservacaoPadrao = VerificaObservacao()
                    ? string.Format("Cadastro de Observação Padrão Duplicado com Sucesso.")
                    : string.Format("[Erro 2308] Erro durante a duplicação do Cadastro de Impressoras.");
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// For each destination, it first copies VEI_SITUACAO rows missing at the destination
        /// company, keyed by EMPRESA and SITUACAO only, and then FAT_REF_CODIGO_FISCAL rows for the
        /// pair. The SITUACAO codes the references carry are therefore present at the destination
        /// company before the references arrive. Returns false when no destination was parsed or
        /// when an exception is caught.
        /// </summary>
        public bool RefCodigoFiscal()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        // Because VEI_SITUACAO is matched without REVENDA, destinations in the
                        // same company share these rows, and the second such pair inserts nothing.
                        string sql = "Insert into VEI_SITUACAO (EMPRESA, SITUACAO, DES_SITUACAO, LOCALIZACAO, DISP_VENDA, DISP_GARANTIA, DISP_OUTRA_SAIDA, " +
                          "  ACEITA_LANCAMENTO, AUTORIZAR_ABRIR_OS_EXT, AUTORIZAR_ABRIR_OS_INT, AUTORIZAR_ABRIR_OS_REV, " +
                          "  AUTORIZAR_ABRIR_OS_GAR, PRAZO_CONSIDERA_VD) select " + iEmpresa.ToString() + ", SITUACAO, DES_SITUACAO, " +
                          "  LOCALIZACAO, DISP_VENDA, DISP_GARANTIA, DISP_OUTRA_SAIDA, ACEITA_LANCAMENTO, AUTORIZAR_ABRIR_OS_EXT, " +
                          "  AUTORIZAR_ABRIR_OS_INT, AUTORIZAR_ABRIR_OS_REV, AUTORIZAR_ABRIR_OS_GAR, PRAZO_CONSIDERA_VD " +
                          "  from  VEI_SITUACAO FRC " +
                          "  where FRC.EMPRESA = " + EmpresaOrigem.ToString() +
                          " and not exists " +
                          "  (select * from VEI_SITUACAO FRC1  where FRC1.EMPRESA  = " + iEmpresa.ToString() +
                          " and FRC1.SITUACAO = FRC.SITUACAO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        // A reference is skipped when the destination pair has one with the same
                        // TIPO_TRANSACAO, UF, CATEGORIA and CODIGO_TRIBUTACAO_ORI; the other
                        // columns of existing rows are left unchanged.
                        string sql1 = "insert into FAT_REF_CODIGO_FISCAL (EMPRESA, REVENDA, TIPO_TRANSACAO, UF, CATEGORIA, " +
                          "  CODFISCAL_OPERACAO, SITUACAO, PCT_MARGEM_LUCRO_CFOP, CODIGO_TRIBUTACAO_ORI, " +
                          "  CODIGO_TRIBUTACAO, COD_BENEF_FISCAL, PCT_ACRES_CARGATRIB) select " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", " +
                          "  TIPO_TRANSACAO, UF, CATEGORIA ,CODFISCAL_OPERACAO, SITUACAO, PCT_MARGEM_LUCRO_CFOP , " +
                          "  CODIGO_TRIBUTACAO_ORI, CODIGO_TRIBUTACAO, COD_BENEF_FISCAL, PCT_ACRES_CARGATRIB " +
                          "from FAT_REF_CODIGO_FISCAL FRC where FRC.EMPRESA = " + EmpresaOrigem.ToString() + " " +
                          " and FRC.REVENDA = " + RevendaOrigem.ToString() + " " +
                          "and not exists (select * " +
                          "  from FAT_REF_CODIGO_FISCAL FRC1 " +
                          "  where FRC1.EMPRESA = " + iEmpresa.ToString() + " " +
                          "                     and FRC1.REVENDA = " + iRevenda.ToString() + " " +
                          "  and FRC1.TIPO_TRANSACAO = FRC.TIPO_TRANSACAO and FRC1.UF = FRC.UF " +
                          "  and FRC1.CATEGORIA  = FRC.CATEGORIA and FRC1.CODIGO_TRIBUTACAO_ORI  = FRC.CODIGO_TRIBUTACAO_ORI) ";

                        Conexao.GetInstance().ManipulasiData(sql1);

                    }
                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Copies FAT_IMP_FISCAL_REFERENCIA rows, skipping those whose printer and both position
        /// columns already match a destination row. With no destinations nothing runs and it
        /// returns true.
        /// </summary>
        public bool RefAliquota()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into FAT_IMP_FISCAL_REFERENCIA (EMPRESA, REVENDA, IMPRESSORA," +
                                "POSICAO_IMPRESSORA,POSICAO_APOLLO) " +
                                " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", IMPRESSORA," +
                                "POSICAO_IMPRESSORA,POSICAO_APOLLO " +
                                " FROM FAT_IMP_FISCAL_REFERENCIA FIF " +
                                "    WHERE  FIF.EMPRESA = " + EmpresaOrigem.ToString() +
                                "  AND FIF.REVENDA = " + RevendaOrigem.ToString() +
                                "  AND NOT EXISTS (SELECT * " +
                                "  FROM FAT_IMP_FISCAL_REFERENCIA FIF1 " +
                                "  WHERE FIF1.EMPRESA = " + iEmpresa.ToString() +
                                " AND  FIF1.REVENDA = " + iRevenda.ToString() +
                                " AND FIF1.IMPRESSORA  = FIF.IMPRESSORA " +
                                " AND   FIF1.POSICAO_IMPRESSORA = FIF.POSICAO_IMPRESSORA" +
                                " AND FIF1.POSICAO_APOLLO = FIF.POSICAO_APOLLO )  ";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// PEC_PARAMETRO is handled as one row per pair. NOT EXISTS checks only EMPRESA and
        /// REVENDA, so a destination that already has any parameter row gets nothing, and its
        /// values are not overwritten here. Returns false when no destination was parsed.
        /// </summary>
        public bool ParPecas()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        // The destination numbers are the only values concatenated into the column
                        // list; all other columns are copied from the origin row as they are.
                        string sql = @"insert into PEC_PARAMETRO (EMPRESA, REVENDA, VENDA_PERDIDA, AGRUPAMENTO, TIPO_TRANSACAO, VAL_PECA_1, VAL_PECA_3, FRACAO_0_1,
                                                                  FRACAO_1_2, CONTROLA_ROMANEIO, OBS_ORCAMENTO,  RENTABILIDADE, RENTABILIDADE_ATACADO, ICMS_CUSTO_REPOSICAO, PEDE_CODTRIBUTACAO,
                                                                  VALOR_MEIO_TURNO, TIPO_CONTATO, SUB_TIPO_CONTATO, ORIGEM_TRAFEGO, FORMA_CONTATO, PCT_POLITICA_1, PCT_POLITICA_2,
                                                                  PCT_POLITICA_3, PCT_POLITICA_4, HIFEN_CODIGO_BARRAS, PARA_BASE_ICMS_RETIDO, CATEGORIA_PECAS_ST, CONTROLE_RECEBIMENTO_COMPRA, VLR_TOLERANCIA_COMPRA,
                                                                  VALORIZACAO_PEDIDO, INFORMAR_MOTIVO_NFENTRADA, MOSTRAR_PERCENTUAL_DESCONTO, TIPO_VISUALIZACAO_DESCONTO, ZEROS_ESQUERDA, TIPO_AVISO_RECEBIMENTO,
                                                                  COMPROMETE_ITEM_PENDENTE, VALIDA_FORNECEDOR_PEDIDO, DIAS_VALIDADE_ATENDIMENTO, BLOQUEAR_TELA_ATENDIMENTO, TRANSACOES_NAO_MOVIMENTA,
                                                                  USA_POLITICA_PADRAO, CONSISTE_DESC_LOTE, OBRIGAR_ANO_KIT , OBRIGAR_NFORIGEM, CONSIDERAR_FRETE_DEST_RENT, CONSIDERAR_FRETE_EMIT_RENT,
                                                                  BLOQUEAR_CLIENTE_CAD_APROVADO, BLOQ_ATEND_VENCIDO_CLIENTE, CLIENTE_VENDA_PERDIDA ) SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + @",
                                                                  VENDA_PERDIDA , AGRUPAMENTO, TIPO_TRANSACAO, VAL_PECA_1, VAL_PECA_3, FRACAO_0_1, FRACAO_1_2, CONTROLA_ROMANEIO, OBS_ORCAMENTO,  RENTABILIDADE ,
                                                                  RENTABILIDADE_ATACADO , ICMS_CUSTO_REPOSICAO  , PEDE_CODTRIBUTACAO , VALOR_MEIO_TURNO, TIPO_CONTATO, SUB_TIPO_CONTATO, ORIGEM_TRAFEGO ,
                                                                  FORMA_CONTATO , PCT_POLITICA_1 , PCT_POLITICA_2 , PCT_POLITICA_3, PCT_POLITICA_4, HIFEN_CODIGO_BARRAS, PARA_BASE_ICMS_RETIDO, CATEGORIA_PECAS_ST ,
                                                                  CONTROLE_RECEBIMENTO_COMPRA , VLR_TOLERANCIA_COMPRA ,  VALORIZACAO_PEDIDO , INFORMAR_MOTIVO_NFENTRADA , MOSTRAR_PERCENTUAL_DESCONTO ,
                                                                  TIPO_VISUALIZACAO_DESCONTO , ZEROS_ESQUERDA , TIPO_AVISO_RECEBIMENTO , COMPROMETE_ITEM_PENDENTE , VALIDA_FORNECEDOR_PEDIDO , DIAS_VALIDADE_ATENDIMENTO ,
                                                                  BLOQUEAR_TELA_ATENDIMENTO , TRANSACOES_NAO_MOVIMENTA  , USA_POLITICA_PADRAO ,  CONSISTE_DESC_LOTE ,  OBRIGAR_ANO_KIT , OBRIGAR_NFORIGEM ,
                                                                  CONSIDERAR_FRETE_DEST_RENT, CONSIDERAR_FRETE_EMIT_RENT, BLOQUEAR_CLIENTE_CAD_APROVADO , BLOQ_ATEND_VENCIDO_CLIENTE, CLIENTE_VENDA_PERDIDA
                                                                   FROM PEC_PARAMETRO PPA
                                                                   WHERE  PPA.EMPRESA = " + EmpresaOrigem.ToString() +
                                                                "  AND    PPA.REVENDA = " + RevendaOrigem.ToString() +
                                                                "  AND    NOT EXISTS (SELECT * FROM PEC_PARAMETRO PPA1 WHERE PPA1.EMPRESA = " + iEmpresa.ToString() +
                                                                " AND  PPA1.REVENDA = " + iRevenda.ToString() + ")";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// For each destination, copies the lookup tables and then the OFI_PARAMETRO row:
        /// FIN_ORIGEM (insert plus description refresh), FAT_CONDICAO_PAGAMENTO, OFI_TIPO_SERVICO,
        /// OFI_CATEGORIA_SERVICO, OFI_MODELO_SERVICO, OFI_CATEGORIA_OS, OFI_POLITICA_PRECO,
        /// OFI_MAODEOBRA and OFI_SERVICO. Tables filtered by EMPRESA alone are copied at company
        /// level, so a second destination in the same company finds them present. Returns true even
        /// when no destination was parsed. A caught exception stops the loop and returns false.
        /// </summary>
        public bool ParOficina()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    string sql;

                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        // Set once per pass and read by every statement of the pass below.
                        this.iEmpresa = EmpresaDestino[i];
                        this.iRevenda = RevendaDestino[i];

                        //FIN_ORIGEM
                        sql = " insert into FIN_ORIGEM (EMPRESA, REVENDA, ORIGEM, DES_ORIGEM, TIPO_ORIGEM) " +
                              " select  " + this.iEmpresa.ToString() + "," + this.iRevenda.ToString() + ", ORIGEM, DES_ORIGEM, TIPO_ORIGEM " +
                              " from FIN_ORIGEM FO  " +
                              " where FO.EMPRESA = " + EmpresaOrigem.ToString() +
                              "    and FO.REVENDA = " + RevendaOrigem.ToString() +
                                "  and not exists (select * from FIN_ORIGEM FO1 where FO1.EMPRESA = " + this.iEmpresa.ToString() +
                                "  and FO1.REVENDA = " + this.iRevenda.ToString() + " and FO1.ORIGEM  = FO.ORIGEM )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        // After the insert, DES_ORIGEM at the destination is overwritten with the
                        // origin's text for every ORIGEM the origin has, including codes that
                        // existed before. This is the only statement in this method that changes
                        // existing rows.
                        sql = " update FIN_ORIGEM set DES_ORIGEM = (select DES_ORIGEM from FIN_ORIGEM FO2  where FO2.EMPRESA = " + EmpresaOrigem.ToString() +
                                    " and FO2.REVENDA = " + RevendaOrigem.ToString() + " and FO2.ORIGEM  = FIN_ORIGEM.ORIGEM ) " +
                                    " where FIN_ORIGEM.EMPRESA = " + this.iEmpresa.ToString() + " and FIN_ORIGEM.REVENDA = " + this.iRevenda.ToString() + " and FIN_ORIGEM.ORIGEM in (select ORIGEM FROM FIN_ORIGEM FO3  where FO3.EMPRESA = " + EmpresaOrigem.ToString() + " and FO3.REVENDA = " + RevendaOrigem.ToString() + ")";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //FAT_CONDICAO_PAGAMENTO
                        sql = "insert into FAT_CONDICAO_PAGAMENTO (EMPRESA, CONDICAO, DES_CONDICAO, NROPAGAMENTOS, PERACRESCIMO, PERDESCONTO, PERDES_ENCARGO, TIPO_PAGTO, CODIGO_ECF, ORIGEM, REVENDA_ORIGEM, GRUPO_PAGTO, VAL_MINIMO_FATURAMENTO, BLOQUEIA_CREDITO, DIAS_MINIMO, DIAS_MAXIMO, SOLICITA_APROVACAO, POSICAO_PAGAMENTO_ECF) " +
                               " select  " + this.iEmpresa.ToString() + ", CONDICAO, DES_CONDICAO, NROPAGAMENTOS, PERACRESCIMO, PERDESCONTO, PERDES_ENCARGO, TIPO_PAGTO, CODIGO_ECF, ORIGEM, REVENDA_ORIGEM, GRUPO_PAGTO, VAL_MINIMO_FATURAMENTO, BLOQUEIA_CREDITO, DIAS_MINIMO, DIAS_MAXIMO, SOLICITA_APROVACAO, POSICAO_PAGAMENTO_ECF " +
                               " from FAT_CONDICAO_PAGAMENTO FCP " +
                               " where FCP.EMPRESA = " + EmpresaOrigem.ToString() +
                               " and not exists (select * from FAT_CONDICAO_PAGAMENTO FCP1 where FCP1.EMPRESA = " + this.iEmpresa.ToString() + " and FCP1.CONDICAO = FCP.CONDICAO )";

                        Conexao.GetInstance().ManipulasiData(sql);


                        //OFI TIPO SERVIÇO
                        sql = "insert into OFI_TIPO_SERVICO (EMPRESA, REVENDA, TIPO_SERVICO, DES_TIPO_SERVICO, PRODUTIVO, TIPO_SERVICO_OS, PERMITIR_APONTAMENTO, PERMITIR_CCC) " +
                               " select " + this.iEmpresa.ToString() + "," + this.iRevenda.ToString() + ", TIPO_SERVICO, DES_TIPO_SERVICO, PRODUTIVO, TIPO_SERVICO_OS, PERMITIR_APONTAMENTO, PERMITIR_CCC from OFI_TIPO_SERVICO OTS " +
                               " where OTS.EMPRESA = " + EmpresaOrigem.ToString() +
                               " and OTS.REVENDA = " + RevendaOrigem.ToString() +
                               " and not exists (select * from OFI_TIPO_SERVICO OTS1 where OTS1.EMPRESA = " + this.iEmpresa.ToString() + " and OTS1.REVENDA = " + this.iRevenda.ToString() + " and OTS1.TIPO_SERVICO = OTS.TIPO_SERVICO )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //OFI CATEGORIA SERVIÇO
                        sql = "insert into OFI_CATEGORIA_SERVICO (EMPRESA, CATEGORIA_SERVICO, DES_CATEGORIA, IDENTIFICACAO) " +
                              " select " + this.iEmpresa.ToString() + ",	CATEGORIA_SERVICO, DES_CATEGORIA, IDENTIFICACAO from OFI_CATEGORIA_SERVICO OCS " +
                        " where OCS.EMPRESA = " + EmpresaOrigem.ToString() +
                        " and not exists (select * from OFI_CATEGORIA_SERVICO OCS1 where OCS1.EMPRESA = " + this.iEmpresa.ToString() + " and OCS1.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //OFI_MODELO_SERVIÇO
                        sql = "insert into OFI_MODELO_SERVICO (EMPRESA, MODELO_SERVICO, DES_MODELO_SERVICO) " +
                            " select " + this.iEmpresa.ToString() + ", MODELO_SERVICO, DES_MODELO_SERVICO from OFI_MODELO_SERVICO OMS " +
                            " where OMS.EMPRESA = " + EmpresaOrigem.ToString() +
                            " and not exists (select *  from OFI_MODELO_SERVICO OMS1 where OMS1.EMPRESA = " + this.iEmpresa.ToString() + " and OMS1.MODELO_SERVICO = OMS.MODELO_SERVICO )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //OFI_CATEGORIA_OS
                        sql = "insert into OFI_CATEGORIA_OS  (EMPRESA,	REVENDA,	CATEGORIA_OS,	DES_CATEGORIA,	VLR_AUTORIZACAO,	CONTRATO_REC_DES) " +
                              " select " + this.iEmpresa.ToString() + "," + this.iRevenda.ToString() + ",	CATEGORIA_OS,	DES_CATEGORIA,	VLR_AUTORIZACAO,	CONTRATO_REC_DES " +
                              "  from OFI_CATEGORIA_OS OCO " +
                              " where OCO.EMPRESA = " + EmpresaOrigem.ToString() +
                              "   and OCO.REVENDA = " + RevendaOrigem.ToString() +
                                    "   and not exists (select * " +
                                    " from OFI_CATEGORIA_OS OCO1 " +
                                    " where OCO1.EMPRESA = " + this.iEmpresa.ToString() + " and OCO1.REVENDA = " + this.iRevenda.ToString() + " and OCO1.CATEGORIA_OS = OCO.CATEGORIA_OS )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //OFI_POLITICA_PRECO
                        sql = "insert into OFI_POLITICA_PRECO  (EMPRESA,	REVENDA,	POLITICA_PRECO,	DES_POLITICA,	PRC_PUBLICO,	PRC_GARANTIA,	PRC_INTERNO,	PRC_REVISAO) " +
                              " select " + this.iEmpresa.ToString() + "," + this.iRevenda.ToString() + ",	POLITICA_PRECO,	DES_POLITICA,	PRC_PUBLICO,	PRC_GARANTIA,	PRC_INTERNO,	PRC_REVISAO " +
                              "  from OFI_POLITICA_PRECO OPP " +
                              " where OPP.EMPRESA = " + EmpresaOrigem.ToString() +
                              "   and OPP.REVENDA = " + RevendaOrigem.ToString() +
                                    "   and not exists (select * " +
                              "   from OFI_POLITICA_PRECO OPP1 " +
                                    "   where OPP1.EMPRESA = " + this.iEmpresa.ToString() + "   and OPP1.REVENDA = " + this.iRevenda.ToString() +
                                    "   and OPP1.POLITICA_PRECO = OPP.POLITICA_PRECO )";

                        Conexao.GetInstance().ManipulasiData(sql);

                        // OFI_MAODEOBRA is copied before OFI_SERVICO, whose rows carry MAODEOBRA
                        // codes; both are keyed by EMPRESA only.
                        sql = "insert into OFI_MAODEOBRA  (EMPRESA,	MAODEOBRA,	DES_RESUMIDA,	DES_MAODEOBRA,	AUTORIZACAO,	SITUACAO,	DTA_SITUACAO) " +
                            " select " + this.iEmpresa.ToString() + ",	MAODEOBRA,	DES_RESUMIDA,	DES_MAODEOBRA,	AUTORIZACAO,	SITUACAO,	DTA_SITUACAO " +
                            "  from OFI_MAODEOBRA OMO " +
                            " where OMO.EMPRESA = " + EmpresaOrigem.ToString() +
                            "  and not exists (select * " +
                            "  from OFI_MAODEOBRA OMO1 " +
                            "   where OMO1.EMPRESA = " + this.iEmpresa.ToString() +
                            "   and OMO1.MAODEOBRA = OMO.MAODEOBRA )";

                        Conexao.GetInstance().ManipulasiData(sql);


                        // Services are matched by EMPRESA and SERVICO alone. The MODELO_SERVICO,
                        // MAODEOBRA and CATEGORIA_SERVICO values they carry were inserted by the
                        // statements above in this same pass.
                        sql = "insert into OFI_SERVICO  (EMPRESA,	MODELO_SERVICO,	MAODEOBRA,	CATEGORIA_SERVICO,	CODIGO_TRIBUTACAO,	UNIDADE_TEMPO,	COD_MUNICIPAL,	ACRESCIMO_DESCONTO,	TIPO_REQUISICAO,	SERVICO,	ADICIONAL_SERVICO,	DETALHAMENTO_ENGENHARIA,	MODELO_ENGENHARIA,	SITUACAO,	DTA_SITUACAO,	MONTADORA,	VAL_SERVICO_UNITARIO,	ATIVO) " +
                            " select " + this.iEmpresa.ToString() + ",	MODELO_SERVICO,	MAODEOBRA,	CATEGORIA_SERVICO,	CODIGO_TRIBUTACAO,	UNIDADE_TEMPO,	COD_MUNICIPAL,	ACRESCIMO_DESCONTO,	TIPO_REQUISICAO,	SERVICO,	ADICIONAL_SERVICO,	DETALHAMENTO_ENGENHARIA,	MODELO_ENGENHARIA,	SITUACAO,	DTA_SITUACAO,	MONTADORA,	VAL_SERVICO_UNITARIO,	ATIVO " +
                            "  from OFI_SERVICO OS " +
                            " where OS.EMPRESA = " + EmpresaOrigem.ToString() +
                            "  and not exists (select * " +
                            "   from OFI_SERVICO OS1 " +
                            "  where OS1.EMPRESA = " + this.iEmpresa.ToString() +
                            "  and OS1.SERVICO = OS.SERVICO )";

                        Conexao.GetInstance().ManipulasiData(sql);


                        // As with PEC_PARAMETRO, OFI_PARAMETRO is inserted only when the
                        // destination pair has no row at all; existing rows are not updated here.
                        sql = "insert into OFI_PARAMETRO  (EMPRESA ,                           REVENDA ,                           TIPO_OS ,                           SERVICO_INTERNO ,                   HORA_EMISSAO ,                      GRAVA_NRO_ROMANEIO ,                IMPRIME_CUPOM ,                     POLITICA_PADRAO ,                   FABRICANTE ,                        FAB_DEBITO_REVISAO_LORNEREN ,          FAB_GARANTIA ,                      CLIENTE_OS_INTERNA ,                OBS_ORCAMENTO  ,                    TIPO_TRANSACAO_INT  ,               TIPO_TRANSACAO_EXT  ,               TIPO_TRANSACAO_GAR  ,               TIPO_TRANSACAO_REC_GAR  ,           TIPO_TRANSACAO_ENV_GAR  ,           NRO_DIAS_ORCAMENTO ,                PERMITE_NEGOCIAR_INT ,              PERMITE_NEGOCIAR_EXT ,              PERMITE_NEGOCIAR_GAR ,              PERMITE_NEGOCIAR_REV ,              CONDICAO_NAO_NEGOCIAVEL ,           TIPO_IMPRESSAO_ORC,                 FORMA_CONTATO,                      TIPO_CONTATO ,                      SUB_TIPO_CONTATO ,                  SEPARAR_ITENS_REVISAO ,             ORIGEM_TRAFEGO ,                    BASE_PRECO_GAR ,                    PER_PRECO_GAR  ,                    TIPO_AGENDAMENTO ,                  APONTAMENTO_MECANICO ,              LANCAR_ITEM_OS ,                    SERVICO_QTD_ZERADA ,                IMPRIME_COD_PECA ,                  IMPRIME_COD_MAODEOBRA  ,            QTD_TEMPOS ,                        VAL_TEMPOS ,                        TIPO_SERVICO_AR ,                   POLITICA_PADRAO_AR ,                NRO_AUTOMATICO_OS ,                 DESCONTO_CFE_GRUPO  ,               TIPO_SERVICO_UNICO ,                TRANSACAO_REM_CAMPO  ,              IMPRIME_NF_SEPARADA  ,              CUSTO_MAODEOBRA ,                   BLOQUEAR_REQ_PECA_GAR ,             IMP_ICMS_NFGARANTIA ,               MULTIPLO_AGENDAMENTO  ,             CATEGORIA_OS_SERVRAPIDO ,           DESCRICAO_NF_FRANQUIA ,             AUTORIZAR_OS_GARANTIA ,             USUARIO_NOTIFICACAO ,               APONTAR_SERVICO_QTD_ZERADA ,        CATEGORIA_PADRAO_OS_EXT,            CATEGORIA_PADRAO_OS_INT ,           CATEGORIA_PADRAO_OS_GAR ,           CATEGORIA_PADRAO_OS_REV ,           SERVICO_DESPESA ,                   CALCULAR_FRANQUIA_DESCONTO ,        NF_SEGURO_CLIENTE ,                 SERVICO_NF_FRANQUIA ,               IMP_NFPRESTSERV ,                   IMP_NFENTSERV   ,                   EMITIR_NFDESCLIVR_GARANTIA ,        TIPO_TRANSACAO_NFDESCLGAR  ,        CONDPAG_NFDESCLGAR ,                BLOQUEAR_OS_MECANICO ,              DIAS_VALIDADE_ATENDIMENTO ,         BLOQUEAR_TELA_ATENDIMENTO ,         BLOQUEAR_CLIENTE_SEM_CREDITO ,      BLOQUEAR_PF_SEM_PASSAGEM ,          BLOQUEAR_PJ_SEM_PASSAGEM ,          AUTORIZAR_ORCAMENTO ,               AUTORIZAR_ABRIR_OS_EXT,             AUTORIZAR_ABRIR_OS_INT ,            AUTORIZAR_ABRIR_OS_GAR ,            AUTORIZAR_ABRIR_OS_REV ,            CONSISTE_DEPTO_DEBITO_INTERNO  ,    DEVOLUCAO_PECAS_MEC_DIF,            USA_OS_ESPECIAL      ,              CONTROLA_NFDESPESA   ,              SERVICO_TERCEIROS   ,               SERVICO_DESLOCAMENTO ,              SERVICO_KM_RODADO   ,               BLOQUEAR_CLIENTE_CAD_APROVADO ,     NF_GARANTIA_SEPARADA )              SELECT " + this.iEmpresa.ToString() + ", " + this.iRevenda.ToString() + ",  TIPO_OS ,                           SERVICO_INTERNO ,                   HORA_EMISSAO ,                      GRAVA_NRO_ROMANEIO ,                IMPRIME_CUPOM ,                     POLITICA_PADRAO ,                   FABRICANTE ,                        FAB_DEBITO_REVISAO_LORNEREN ,          FAB_GARANTIA ,                      CLIENTE_OS_INTERNA ,                OBS_ORCAMENTO  ,                    TIPO_TRANSACAO_INT  ,               TIPO_TRANSACAO_EXT  ,               TIPO_TRANSACAO_GAR  ,               TIPO_TRANSACAO_REC_GAR  ,           TIPO_TRANSACAO_ENV_GAR  ,           NRO_DIAS_ORCAMENTO ,                PERMITE_NEGOCIAR_INT ,              PERMITE_NEGOCIAR_EXT ,              PERMITE_NEGOCIAR_GAR ,              PERMITE_NEGOCIAR_REV ,              CONDICAO_NAO_NEGOCIAVEL ,           TIPO_IMPRESSAO_ORC,                 FORMA_CONTATO,                      TIPO_CONTATO ,                      SUB_TIPO_CONTATO ,                  SEPARAR_ITENS_REVISAO ,             ORIGEM_TRAFEGO ,                    BASE_PRECO_GAR ,                    PER_PRECO_GAR  ,                    TIPO_AGENDAMENTO ,                  APONTAMENTO_MECANICO ,              LANCAR_ITEM_OS ,                    SERVICO_QTD_ZERADA ,                IMPRIME_COD_PECA ,                  IMPRIME_COD_MAODEOBRA  ,            QTD_TEMPOS ,                        VAL_TEMPOS ,                        TIPO_SERVICO_AR ,                   POLITICA_PADRAO_AR ,                NRO_AUTOMATICO_OS ,                 DESCONTO_CFE_GRUPO  ,               TIPO_SERVICO_UNICO ,                TRANSACAO_REM_CAMPO  ,              IMPRIME_NF_SEPARADA  ,              CUSTO_MAODEOBRA ,                   BLOQUEAR_REQ_PECA_GAR ,             IMP_ICMS_NFGARANTIA ,               MULTIPLO_AGENDAMENTO  ,             CATEGORIA_OS_SERVRAPIDO ,           DESCRICAO_NF_FRANQUIA ,             AUTORIZAR_OS_GARANTIA ,             USUARIO_NOTIFICACAO ,               APONTAR_SERVICO_QTD_ZERADA ,        CATEGORIA_PADRAO_OS_EXT,            CATEGORIA_PADRAO_OS_INT ,           CATEGORIA_PADRAO_OS_GAR ,           CATEGORIA_PADRAO_OS_REV ,           SERVICO_DESPESA ,                   CALCULAR_FRANQUIA_DESCONTO ,        NF_SEGURO_CLIENTE ,                 SERVICO_NF_FRANQUIA ,               IMP_NFPRESTSERV ,                   IMP_NFENTSERV   ,                   EMITIR_NFDESCLIVR_GARANTIA ,        TIPO_TRANSACAO_NFDESCLGAR  ,        CONDPAG_NFDESCLGAR ,                BLOQUEAR_OS_MECANICO ,              DIAS_VALIDADE_ATENDIMENTO ,         BLOQUEAR_TELA_ATENDIMENTO ,         BLOQUEAR_CLIENTE_SEM_CREDITO ,      BLOQUEAR_PF_SEM_PASSAGEM ,          BLOQUEAR_PJ_SEM_PASSAGEM ,          AUTORIZAR_ORCAMENTO ,               AUTORIZAR_ABRIR_OS_EXT,             AUTORIZAR_ABRIR_OS_INT ,            AUTORIZAR_ABRIR_OS_GAR ,            AUTORIZAR_ABRIR_OS_REV ,            CONSISTE_DEPTO_DEBITO_INTERNO  ,    DEVOLUCAO_PECAS_MEC_DIF,            USA_OS_ESPECIAL      ,              CONTROLA_NFDESPESA   ,              SERVICO_TERCEIROS   ,               SERVICO_DESLOCAMENTO ,              SERVICO_KM_RODADO   ,               BLOQUEAR_CLIENTE_CAD_APROVADO , NF_GARANTIA_SEPARADA " +
                               "  FROM OFI_PARAMETRO OPA " +
                           " WHERE  OPA.EMPRESA = " + EmpresaOrigem.ToString() +
                           "  AND    OPA.REVENDA = " + RevendaOrigem.ToString() +
                                    "  AND    NOT EXISTS (SELECT * " +
                                    "   FROM OFI_PARAMETRO OPA1 " +
                                    "   WHERE OPA1.EMPRESA = " + this.iEmpresa.ToString() +
                                    "   AND   OPA1.REVENDA = " + this.iRevenda.ToString() + ")";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For each destination, copies CAC_TIPO_CONTATO, CAC_SUB_TIPO_CONTATO, CAC_ORIGEM_TRAFEGO,
        /// CAC_FORMA_CONTATO, FIN_INDICE_FINANCEIRO, VEI_CATEGORIA_VEICULO, VEI_TIPO_RETORNO,
        /// VEI_FORMULA_CUSTEIO, VEI_TIPO_COMERCIALIZACAO, FAT_CONDICAO_PAGAMENTO and VEI_DESPESA,
        /// and then VEI_PARAMETRO. All tables except VEI_PARAMETRO are filtered by EMPRESA alone,
        /// so destinations in one company share them. Returns true even with no destinations; a
        /// caught exception returns false.
        /// </summary>
        public bool ParVeiculos()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    string sql;

                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        this.iEmpresa = EmpresaDestino[i];
                        this.iRevenda = RevendaDestino[i];

                        //CAC_TIPO_CONTATO
                        sql = "insert into CAC_TIPO_CONTATO (EMPRESA, TIPO_CONTATO, DES_TIPO_CONTATO) " +
                               " select " + this.iEmpresa.ToString() + ",  TIPO_CONTATO, DES_TIPO_CONTATO " +
                               " from CAC_TIPO_CONTATO CTC " +
                               " where CTC.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "  from CAC_TIPO_CONTATO CTC1 " +
                               "  where CTC1.EMPRESA = " + this.iEmpresa.ToString() +
                               "  and CTC1.TIPO_CONTATO = CTC.TIPO_CONTATO)";

                        // Contact types are inserted before sub-types, and sub-types are matched
                        // on TIPO_CONTATO and SUB_TIPO_CONTATO together.
                        Conexao.GetInstance().ManipulasiData(sql);

                        //CAC_SUB_TIPO_CONTATO
                        sql = "insert into CAC_SUB_TIPO_CONTATO (EMPRESA, TIPO_CONTATO, SUB_TIPO_CONTATO, DES_SUB_TIPO_CONTATO) " +
                               " select " + this.iEmpresa.ToString() + ",  TIPO_CONTATO, SUB_TIPO_CONTATO, DES_SUB_TIPO_CONTATO " +
                               " from CAC_SUB_TIPO_CONTATO CSTC " +
                               " where CSTC.EMPRESA = " + EmpresaOrigem.ToString() +
                               " and not exists (select *  " +
                               " from CAC_SUB_TIPO_CONTATO CSTC1 " +
                               " where CSTC1.EMPRESA = " + this.iEmpresa.ToString() +
                               " and CSTC1.TIPO_CONTATO = CSTC.TIPO_CONTATO " +
                               " and CSTC1.SUB_TIPO_CONTATO = CSTC.SUB_TIPO_CONTATO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //CAC_ORIGEM_TRAFEGO
                        sql = "insert into CAC_ORIGEM_TRAFEGO (EMPRESA, ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO) " +
                               " select " + this.iEmpresa.ToString() + ",  ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO " +
                               " from CAC_ORIGEM_TRAFEGO COT " +
                               " where COT.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "  from CAC_ORIGEM_TRAFEGO COT1 " +
                               "  where COT1.EMPRESA = " + this.iEmpresa.ToString() +
                               "  and COT1.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //CAC_FORMA_CONTATO
                        sql = "insert into CAC_FORMA_CONTATO (EMPRESA, FORMA_CONTATO, DES_FORMA_CONTATO) " +
                               " select " + this.iEmpresa.ToString() + ",  FORMA_CONTATO, DES_FORMA_CONTATO " +
                               " from CAC_FORMA_CONTATO CFC " +
                               " where CFC.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "  from CAC_FORMA_CONTATO CFC1 " +
                               "  where CFC1.EMPRESA = " + this.iEmpresa.ToString() +
                               "  and CFC1.FORMA_CONTATO = CFC.FORMA_CONTATO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //FIN_INDICE_FINANCEIRO
                        sql = "insert into FIN_INDICE_FINANCEIRO (EMPRESA, INDICE, DES_INDICE, PERIODO, INDEXADOR_FORD) " +
                               " select " + this.iEmpresa.ToString() + ",  INDICE, DES_INDICE, PERIODO, INDEXADOR_FORD " +
                               " from FIN_INDICE_FINANCEIRO FIF " +
                               " where FIF.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "  from FIN_INDICE_FINANCEIRO FIF1 " +
                               "  where FIF1.EMPRESA = " + this.iEmpresa.ToString() +
                               "  and FIF1.INDICE = FIF.INDICE)";

                        // FIN_INDICE_FINANCEIRO is inserted before VEI_TIPO_COMERCIALIZACAO, whose
                        // rows carry an INDICE column.
                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI CATEGORIA VEICULO
                        sql = "insert into VEI_CATEGORIA_VEICULO (EMPRESA, CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO) " +
                               " select " + this.iEmpresa.ToString() + ",  CATEGORIA_VEICULO, DES_CATEGORIA_VEICULO " +
                               " from VEI_CATEGORIA_VEICULO VCV " +
                               " where VCV.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "  from VEI_CATEGORIA_VEICULO VCV1 " +
                               "  where VCV1.EMPRESA = " + this.iEmpresa.ToString() +
                               "  and VCV1.CATEGORIA_VEICULO = VCV.CATEGORIA_VEICULO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI TIPO RETORNO
                        sql = "insert into VEI_TIPO_RETORNO (EMPRESA, TIPO_RETORNO, DES_TIPO_RETORNO, OBRIGATORIO) " +
                               " select " + this.iEmpresa.ToString() + ",  TIPO_RETORNO, DES_TIPO_RETORNO, OBRIGATORIO " +
                               " from VEI_TIPO_RETORNO VTR " +
                               " where VTR.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "   from VEI_TIPO_RETORNO VTR1 " +
                               "   where VTR1.EMPRESA = " + this.iEmpresa.ToString() +
                               "   and VTR1.TIPO_RETORNO = VTR.TIPO_RETORNO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI FORMULA CUSTEIO
                        sql = "insert into VEI_FORMULA_CUSTEIO (EMPRESA,	FORMULA,	DES_FORMULA) " +
                               " select " + this.iEmpresa.ToString() + ", 	FORMULA,	DES_FORMULA " +
                               " from VEI_FORMULA_CUSTEIO VFC " +
                               " where VFC.EMPRESA = " + EmpresaOrigem.ToString() +
                               "   and not exists (select *  " +
                               "   from VEI_FORMULA_CUSTEIO VFC1 " +
                               "   where VFC1.EMPRESA = " + this.iEmpresa.ToString() +
                               "   and VFC1.FORMULA = VFC.FORMULA)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI TIPO COMERCIALIZACAO
                        sql = "insert into VEI_TIPO_COMERCIALIZACAO (EMPRESA, TIPO_COMERCIALIZACAO, DES_COMERCIALIZACAO, DIAS_VENCIMENTO_VEICULO, TIPO_DIAS_VENCIMENTO, CODIGO_FABRICA, DIAS_CARENCIA, INDICE, TIPO_INDICE, POLITICA_COMERCIALIZACAO ) " +
                              " select " + this.iEmpresa.ToString() + ",  TIPO_COMERCIALIZACAO, DES_COMERCIALIZACAO, DIAS_VENCIMENTO_VEICULO, TIPO_DIAS_VENCIMENTO, CODIGO_FABRICA, DIAS_CARENCIA, INDICE, TIPO_INDICE, POLITICA_COMERCIALIZACAO " +
                              " from VEI_TIPO_COMERCIALIZACAO VTC " +
                              " where VTC.EMPRESA = " + EmpresaOrigem.ToString() +
                              "   and not exists (select *  " +
                              "  from VEI_TIPO_COMERCIALIZACAO VTC1 " +
                              "  where VTC1.EMPRESA = " + this.iEmpresa.ToString() +
                              "  and VTC1.TIPO_COMERCIALIZACAO = VTC.TIPO_COMERCIALIZACAO)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //FAT CONDIÇÃO DE PAGAMENTO
                        sql = "insert into FAT_CONDICAO_PAGAMENTO   (EMPRESA, CONDICAO, DES_CONDICAO, NROPAGAMENTOS, PERACRESCIMO, PERDESCONTO, PERDES_ENCARGO, TIPO_PAGTO, CODIGO_ECF, ORIGEM, REVENDA_ORIGEM, GRUPO_PAGTO, VAL_MINIMO_FATURAMENTO, BLOQUEIA_CREDITO, DIAS_MINIMO, DIAS_MAXIMO, SOLICITA_APROVACAO, POSICAO_PAGAMENTO_ECF) " +
                              " select " + this.iEmpresa.ToString() + ", CONDICAO, DES_CONDICAO, NROPAGAMENTOS, PERACRESCIMO, PERDESCONTO, PERDES_ENCARGO, TIPO_PAGTO, CODIGO_ECF, ORIGEM, REVENDA_ORIGEM, GRUPO_PAGTO, VAL_MINIMO_FATURAMENTO, BLOQUEIA_CREDITO, DIAS_MINIMO, DIAS_MAXIMO, SOLICITA_APROVACAO, POSICAO_PAGAMENTO_ECF " +
                              " from FAT_CONDICAO_PAGAMENTO FCP " +
                              " where FCP.EMPRESA = " + EmpresaOrigem.ToString() +
                              "  and not exists (select *  " +
                              "  from FAT_CONDICAO_PAGAMENTO FCP1 " +
                              "  where FCP1.EMPRESA = " + this.iEmpresa.ToString() +
                              "  and FCP1.CONDICAO = FCP.CONDICAO )";

                        // FAT_CONDICAO_PAGAMENTO uses the same columns and key as in ParOficina,
                        // so whichever of the two runs second inserts only conditions still
                        // missing.
                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI DESPESA
                        sql = "insert into VEI_DESPESA (EMPRESA,	DESPESA,	DES_DESPESA,	SINAL) " +
                              " select " + this.iEmpresa.ToString() + ", 	DESPESA,	DES_DESPESA,	SINAL " +
                              " from VEI_DESPESA VD " +
                              " where VD.EMPRESA = " + EmpresaOrigem.ToString() +
                              " and not exists (select *  " +
                              " from VEI_DESPESA VD1 " +
                              " where VD1.EMPRESA = " + this.iEmpresa.ToString() +
                              " and VD1.DESPESA = VD.DESPESA)";

                        Conexao.GetInstance().ManipulasiData(sql);

                        //VEI_PARAMETRO
                        sql = "insert into VEI_PARAMETRO  (EMPRESA ,                            REVENDA ,                            UB_PADRAO ,                          UF_PADRAO ,                          IMPRIME_VALOR_OPCIONAIS  ,           IMPRIME_VALOR_OPCIONAIS_REL ,        IMPRIME_DESCRICAO_OPCIONAIS  ,       IMPRIME_CODIGO_OPCIONAIS ,           VAL_VEICULO_C_R ,                    ORDEM_CLASSIFICACAO ,                PROPOSTA_VEI_RESERVADO  ,            VINCULA_FINANCEIRO ,                 FINANCEIRO_ENTREGA ,                 RESERVA_NEGOCIACAO ,                 TEMPO_MAXIMO_RESERVA ,               DTA_CALCULO_ESTOQUE ,                PREFIXO_NOVO ,                       NUMERO_USADO ,                       PREFIXO_USADO ,                      NUMERO_NOVO ,                        TIPO_CONTATO ,                       SUB_TIPO_CONTATO ,                   FORMA_CONTATO ,                      ORIGEM_TRAFEGO ,                     IMPRIME_INFO_COMPL ,                 TIPO_TRANSACAO ,                     DEPARTAMENTO ,                       VIA_TRANSPORTE ,                     FORNECEDOR  ,                        SITUACAO ,                           CATEGORIA ,                          TIPO_COMERCIALIZACAO ,               TRIBUTA_VEICULO ,                    TRIBUTA_FRETE ,                      TRIBUTA_SEGURO ,                     INTEGRA_OS_INTERNA ,                 TRIBUTA_OPCIONAIS ,                  CODFISCAL_OPERACAO ,                 DESPESA ,                            SITUACAO_AUXILIAR ,                  CATEGORIA_OS ,                       FONTE ,                              BLOQ_ATEND_OUTRO_USUARIO ,           BLOQ_VEICULO_NEGOCIACAO ,            FI_OBRIGATORIO ,                     CONDICAO_FINANCIAMENTO ,             PER_RESULTADO_FINAL ,                PER_QUANTIDADE_ATINGIDA ,            PER_VALOR_ATINGIDO ,                 PER_QUALITATIVO ,                    MINIMO_NOVOS_E_WEB ,                 MINIMO_USADOS ,                      DESPESAS_ADM_NOVOS ,                 DESPESAS_ADM_USADOS ,                PER_COMISSAO_WEB  ,                  DTA_ULT_CALC_CUSTO ,                 TIPO_TRANSACAO_VENDA ,               DTA_ULTIMA_AGENDA ,                  IMPRIME_BONUS_NF ,                   CONCEDER_DESC_BONUS ,                DEPARTAMENTO_USADO ,                 CATEGORIA_USADO ,                    FORMULA_USADO ,                      FONTE_USADO ,                        TIPO_COMERCIALIZACAO_USADO ,         MOTIVO_USADO ,                       OBSERVACAO_PROPOSTA ,                OBSERVACAO_PROPOSTA1 ,               INTERESSE_OBRIGATORIO ,              IMPRIME_HORA_PROPOSTA ,              QUE_CHECKLIST  ,                     FINANCEIRO_PORTARIA ,                CONTA ,                              FATURAMENTO_LEASING ,                UTILIZA_WEBMOTORS ,                  CONTA_RETORNO_TAC ,                  CONTA_RETORNO_PLUS ,                 CONTA_RETORNO_SEGURO ,               CONTA_RETORNO_OUTROS ,               AVALIACAO_OBRIGATORIA ,              GERAR_AGENDA_ENTREGA ,               PRAZO_ENTREGA_VEICULO ,              QTD_ENTREGA_DIA ,                    DTA_LIMITE_VER_PROPOSTA ,            RECEBE_NOTA_VEICNV ,                 SITUACAO_VD  ,                       PEDIDO_OBRIGATORIO ,                 SITUACAO_RECEBERVEIC ,               ATUALIZA_CUSTO ,                     AGENDA_ENTREGA_MULTI_EMP,            KM_MEDIA_PROPOSTA ,                  TRANSACAO_SEM_AVALIACAO ,            CONTA_RETORNO_BONUS ,                TIPO_RETORNO_CORTESIA ,              UTILIZA_PRECO_PACOTE ,               CLIENTE_BONUS )                      SELECT " + this.iEmpresa.ToString() + ", " + this.iRevenda.ToString() + ",  UB_PADRAO ,                          UF_PADRAO ,                          IMPRIME_VALOR_OPCIONAIS  ,           IMPRIME_VALOR_OPCIONAIS_REL ,        IMPRIME_DESCRICAO_OPCIONAIS  ,       IMPRIME_CODIGO_OPCIONAIS ,           VAL_VEICULO_C_R ,                    ORDEM_CLASSIFICACAO ,                PROPOSTA_VEI_RESERVADO  ,            VINCULA_FINANCEIRO ,                 FINANCEIRO_ENTREGA ,                 RESERVA_NEGOCIACAO ,                 TEMPO_MAXIMO_RESERVA ,               DTA_CALCULO_ESTOQUE ,                PREFIXO_NOVO ,                       NUMERO_USADO ,                       PREFIXO_USADO ,                      NUMERO_NOVO ,                        TIPO_CONTATO ,                       SUB_TIPO_CONTATO ,                   FORMA_CONTATO ,                      ORIGEM_TRAFEGO ,                     IMPRIME_INFO_COMPL ,                 TIPO_TRANSACAO ,                     DEPARTAMENTO ,                       VIA_TRANSPORTE ,                     FORNECEDOR  ,                        SITUACAO ,                           CATEGORIA ,                          TIPO_COMERCIALIZACAO ,               TRIBUTA_VEICULO ,                    TRIBUTA_FRETE ,                      TRIBUTA_SEGURO ,                     INTEGRA_OS_INTERNA ,                 TRIBUTA_OPCIONAIS ,                  CODFISCAL_OPERACAO ,                 DESPESA ,                            SITUACAO_AUXILIAR ,                  CATEGORIA_OS ,                       FONTE ,                              BLOQ_ATEND_OUTRO_USUARIO ,           BLOQ_VEICULO_NEGOCIACAO ,            FI_OBRIGATORIO ,                     CONDICAO_FINANCIAMENTO ,             PER_RESULTADO_FINAL ,                PER_QUANTIDADE_ATINGIDA ,            PER_VALOR_ATINGIDO ,                 PER_QUALITATIVO ,                    MINIMO_NOVOS_E_WEB ,                 MINIMO_USADOS ,                      DESPESAS_ADM_NOVOS ,                 DESPESAS_ADM_USADOS ,                PER_COMISSAO_WEB  ,                  DTA_ULT_CALC_CUSTO ,                 TIPO_TRANSACAO_VENDA ,               DTA_ULTIMA_AGENDA ,                  IMPRIME_BONUS_NF ,                   CONCEDER_DESC_BONUS ,                DEPARTAMENTO_USADO ,                 CATEGORIA_USADO ,                    FORMULA_USADO ,                      FONTE_USADO ,                        TIPO_COMERCIALIZACAO_USADO ,         MOTIVO_USADO ,                       OBSERVACAO_PROPOSTA ,                OBSERVACAO_PROPOSTA1 ,               INTERESSE_OBRIGATORIO ,              IMPRIME_HORA_PROPOSTA ,              QUE_CHECKLIST  ,                     FINANCEIRO_PORTARIA ,                CONTA ,                              FATURAMENTO_LEASING ,                UTILIZA_WEBMOTORS ,                  CONTA_RETORNO_TAC ,                  CONTA_RETORNO_PLUS ,                 CONTA_RETORNO_SEGURO ,               CONTA_RETORNO_OUTROS ,               AVALIACAO_OBRIGATORIA ,              GERAR_AGENDA_ENTREGA ,               PRAZO_ENTREGA_VEICULO ,              QTD_ENTREGA_DIA ,                    DTA_LIMITE_VER_PROPOSTA ,            RECEBE_NOTA_VEICNV ,                 SITUACAO_VD  ,                       PEDIDO_OBRIGATORIO ,                 SITUACAO_RECEBERVEIC ,               ATUALIZA_CUSTO ,                     AGENDA_ENTREGA_MULTI_EMP,            KM_MEDIA_PROPOSTA ,                  TRANSACAO_SEM_AVALIACAO ,            CONTA_RETORNO_BONUS ,                TIPO_RETORNO_CORTESIA ,              UTILIZA_PRECO_PACOTE ,               CLIENTE_BONUS                        FROM VEI_PARAMETRO VPA                WHERE  VPA.EMPRESA = " + EmpresaOrigem.ToString() +
                           "  AND    VPA.REVENDA = " + RevendaOrigem.ToString() +
                                    "  AND    NOT EXISTS (SELECT *                      FROM VEI_PARAMETRO VPA1                      WHERE VPA1.EMPRESA = " + this.iEmpresa.ToString() +
                                    "                     AND   VPA1.REVENDA = " + this.iRevenda.ToString() + ")";

                        // VEI_PARAMETRO is executed last and inserted only when the destination
                        // pair has no row; existing rows are not updated here.
                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies GER_MOTIVO rows whose MOTIVO is missing at each destination pair. Returns false
        /// when no destination was parsed or when an exception is caught.
        /// </summary>
        public bool ParMotivos()
        {
            try
            {
                if (EmpresaDestino.Count > 0 && RevendaDestino.Count > 0)
                {
                    for (int i = 0; i < EmpresaDestino.Count; i++)
                    {
                        iEmpresa = EmpresaDestino[i];
                        iRevenda = RevendaDestino[i];

                        string sql = "insert into GER_MOTIVO (EMPRESA, REVENDA, " +
                         " MOTIVO, DES_MOTIVO, TIPO_MOTIVO,REGISTRAR_CONCORRENTE,REGISTRAR_INFO_ADICIONAIS,CODIGO_H3S,INATIVO_CONSULTAS) " +
                         " SELECT " + iEmpresa.ToString() + ", " + iRevenda.ToString() + ", " +
                         " MOTIVO, DES_MOTIVO, TIPO_MOTIVO,REGISTRAR_CONCORRENTE,REGISTRAR_INFO_ADICIONAIS," +
                         " CODIGO_H3S,INATIVO_CONSULTAS FROM GER_MOTIVO FOP " +
                         "    WHERE  FOP.EMPRESA = " + EmpresaOrigem.ToString() +
                         "  AND    FOP.REVENDA = " + RevendaOrigem.ToString() +
                         "  AND    NOT EXISTS (SELECT * " +
                         "  FROM GER_MOTIVO FOP1 " +
                         "  WHERE FOP1.EMPRESA = " + iEmpresa.ToString() +
                         "  AND   FOP1.REVENDA = " + iRevenda.ToString() +
                         "  AND   FOP1.MOTIVO  = FOP.MOTIVO)  ";

                        Conexao.GetInstance().ManipulasiData(sql);
                    }

                    return true;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Describes a pick list of all GER_REVENDA rows for choosing the origin. Each key is the
        /// text 'EMPRESA.REVENDA' built in SQL, which VerificaCheckBox later splits on the dot.
        /// With filtrarSomenteRevendaIntegracao, only rows whose REVENDA equals
        /// REVENDA_INTEGRACAO_CONTABIL are listed.
        /// </summary>
        public static SelRegistro SelRegistroRevendaOrigem(EmpresaRevendaModel pFiltro, bool filtrarSomenteRevendaIntegracao = false)
        {
            SelRegistro Retorno = new SelRegistro();
            Retorno.fChaveTipoString = false;
            Retorno.fCampoChave = "Revenda";
            Retorno.fSeparadorCampo = ".";
            Retorno.fSeparadorRegistro = ",";
            Retorno.Colunas = new string[] { "Revenda", "Razão Social" };
            Retorno.fCommandText = "SELECT EMPRESA || '.' || REVENDA REVENDA, RAZAO_SOCIAL FROM GER_REVENDA " + (filtrarSomenteRevendaIntegracao == true ? "WHERE REVENDA = REVENDA_INTEGRACAO_CONTABIL" : "") + " ORDER BY EMPRESA, REVENDA ";
            Retorno.fIndice = 0;
            // Single choice, matching VerificaCheckBox, which reads exactly one origin key.
            Retorno.fMultiplaEscolha = false;
            Retorno.fSelecionados = "";
            return Retorno;
        }

        /// <summary>
        /// Multiple-choice variant for destinations. Its ',' record separator and '.' field
        /// separator match what SeparaEmpresaRevendaDestino splits on. The WHERE clause reads the
        /// static RevendaOrigem as text, so the listed rows depend on the origin of the latest
        /// VerificaCheckBox call, which is 0 before any call.
        /// </summary>
        public static SelRegistro SelRegistroRevendaDestino(EmpresaRevendaModel pFiltro, bool filtrarSomenteRevendaIntegracao = false)
        {
            SelRegistro Retorno = new SelRegistro();
            Retorno.fChaveTipoString = false;
            Retorno.fCampoChave = "Revenda";
            Retorno.fSeparadorCampo = ".";
            Retorno.fSeparadorRegistro = ",";
            Retorno.Colunas = new string[] { "Revenda", "Razão Social" };
            Retorno.fCommandText = @$"SELECT EMPRESA || '.' || REVENDA REVENDA,
                                                 RAZAO_SOCIAL
                                            FROM GER_REVENDA
                                           WHERE EMPRESA || '.' || REVENDA  <>  '{RevendaOrigem}'
                                                 {(filtrarSomenteRevendaIntegracao == true ? "AND REVENDA = REVENDA_INTEGRACAO_CONTABIL" : "")}
                                           ORDER BY EMPRESA,REVENDA ";
            Retorno.fIndice = 0;
            Retorno.fMultiplaEscolha = true;
            Retorno.fSelecionados = "";
            return Retorno;
        }
    }

}
