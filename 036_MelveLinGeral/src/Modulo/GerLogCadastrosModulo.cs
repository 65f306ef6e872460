/*
 * Writes and reads change-log headers kept in GER_LOG_CADASTROS, whose per-field detail rows are
 * in GER_LOG_CADASTROS_ITENS. PostGerLogCadastros gets a number for a new header and inserts it,
 * either through the Conexao helper or inside a transaction the caller supplies. GetLogCadastros
 * appends optional filters to the fixed SELECT from GetSelectString. TipoAltercao and Cadastros
 * return fixed option lists whose values can be passed back into those filters.
 * ObterUltimasAlteracoesDepartamento reads the DEPARTAMENTO history of one OFI_ATENDIMENTO key and
 * turns stored department codes into readable text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;

namespace MelveLin.Geral.Modulo
{
    /// <summary>
    /// Module built on BaseModulo, which supplies the DbContext used by the transactional insert
    /// and by the department history query. The insert without a transaction and GetLogCadastros go
    /// through Conexao.GetInstance() instead, so those calls do not use this instance's DbContext
    /// at all.
    /// </summary>
    public class GerLogCadastrosModulo : BaseModulo
    {
        /// <summary>
        /// Code stored in TIPO_ALTERACAO for an edited record. ObterUltimasAlteracoesDepartamento
        /// compares against the literal "A" rather than this constant, so changing the value here
        /// would also require changing that comparison.
        /// </summary>
        public const string Alteracao = "A";
        /// <summary>
        /// Code for a deleted record. The department history never tests for it directly: any code
        /// that is neither "I" nor "A" falls into its exclusion branch, so an unexpected code is
        /// also shown as an exclusion.
        /// </summary>
        public const string Exclusao = "E";
        public const string Inclusao = "I";

        /// <summary>
        /// Helper bound to this module's DbContext at construction. Only the transactional branch
        /// of PostGerLogCadastros uses it. The branch without a transaction creates a separate
        /// FuncoesGerais with its parameterless constructor on each call.
        /// </summary>
        readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains to the main constructor with a null context. What DbContext holds afterwards
        /// depends on how BaseModulo treats null, and funcoesGerais is then built from that same
        /// value, so both paths share whatever the base class chose.
        /// </summary>
        public GerLogCadastrosModulo() : this(null) { }

        /// <summary>
        /// The base constructor runs before this body, so DbContext is already assigned when the
        /// helper below is created from it. Any transaction later passed to PostGerLogCadastros is
        /// used with this same DbContext.
        /// </summary>
        public GerLogCadastrosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Created once per module instance. Every transactional log insert made through this
            // instance reuses it rather than building a new helper.
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Inserts one header row and returns the number assigned to it. The number is also written
        /// into Obj.LogCadastros, overwriting any value the caller set. With a null transaction,
        /// numbering and insert use a new FuncoesGerais and the Conexao helper. Otherwise both
        /// steps use this module's helper and DbContext with the given transaction, so the header
        /// becomes part of the caller's unit of work. All other column values come from Obj exactly
        /// as the caller filled them.
        /// </summary>
        public long PostGerLogCadastros(GerLogCadastrosModel Obj, IDbTransaction transaction = null)
        {
            // Any failure in numbering, mapping or execution ends in the single catch below, so
            // callers always receive the same exception type whatever step went wrong.
            try
            {
                // The number must be assigned to Obj before the statement is mapped, because
                // LogCadastros is one of the placeholders filled from Obj. Both branches pass the
                // same arguments. Only the Tran variant also receives the caller's transaction,
                // which keeps the numbering step inside that transaction.
                if (transaction == null)
                    Obj.LogCadastros = new FuncoesGerais().BuscaProximoNumero(1, 1, "GER_LOG_CADASTROS", "LOG_CADASTROS", 1, "", 0);
                else
                    Obj.LogCadastros = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_LOG_CADASTROS", "LOG_CADASTROS", 1, "", 0, transaction);


                // Seven columns, each paired with a :Name placeholder that the mapping call on the
                // next step fills from Obj. Nothing here sets DtaAlteracao or checks
                // TipoAlteracao. Callers decide the date, and keeping TIPO_ALTERACAO within the
                // Alteracao, Exclusao and Inclusao codes depends on them.
                var strsql = @"insert into GER_LOG_CADASTROS 
                            ( LOG_CADASTROS, EMPRESA,  REVENDA,  USUARIO,  DTA_ALTERACAO, TIPO_ALTERACAO, TABELA) values 
                            (:LogCadastros, :Empresa, :Revenda, :Usuario, :DtaAlteracao, :TipoAlteracao, :Tabela)";

                // Produces the final statement text from the template and Obj. Neither execution
                // branch below supplies parameters separately: Execute receives null as its second
                // argument. The values therefore reach the database only through the string
                // returned here.
                strsql = Conexao.GetInstance().MapeiaPropriedadesParaSQL<GerLogCadastrosModel>(strsql, Obj);

                // Without a transaction, the statement runs through the Conexao helper. With one,
                // DbContext.Execute receives the same transaction that produced the number, so
                // numbering and insert happen inside one transaction.
                if (transaction == null)
                    Conexao.GetInstance().ManipulasiData(strsql);
                else
                    DbContext.Execute(strsql, null, transaction, true);

                // This is the value already placed in Obj.LogCadastros. Returning it lets a caller
                // use the new header's number without reading Obj again.
                return Obj.LogCadastros;
            }
            catch (Exception ex)
            {
                // Wraps any failure in a plain Exception whose message is a fixed prefix followed
                // by the original message. The original exception is not attached as the inner
                // exception, so its type and stack trace do not reach callers. Only its text
                // survives.
                throw new Exception("Falha ao gravar Log (GER_LOG_CADASTROS). " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a SELECT by appending one condition for each filter that is set, then reads the
        /// matching rows through Conexao. Empresa and revenda are always applied. Every other
        /// argument is optional and is skipped when null or empty, or, for usuario, when null or
        /// negative. Text values are embedded in the SQL with single quotes doubled rather than
        /// passed as parameters. Rows come back ordered by log number, then by user.
        /// </summary>
        public List<GerLogCadastrosModel> GetLogCadastros(int empresa, int revenda, int? usuario, string tabela, string tipoAlteracao,
                                                          string dataIni, string dataFin, string conteudoChave, string campo)
        {
            // Opens the WHERE clause with the two mandatory filters. They are ints, so they are
            // interpolated without quoting. Every later condition starts with " and", which relies
            // on this clause already being present.
            string strSql = GetSelectString() + $" where GLC.EMPRESA = {empresa} and GLC.REVENDA = {revenda} ";

            // usuario is int?, so the lifted comparison is false for null as well as for negative
            // values. Example: null or -1 returns changes made by all users, while 0 or 7 keeps
            // only that user's rows.
            if (usuario >= 0)
                strSql += $" and GLC.USUARIO = {usuario} ";

            // Doubling quotes keeps a value that contains one inside the SQL literal. Example: O'X
            // is embedded as 'O''X'. The match is plain equality on the stored table name, so the
            // value must be spelled exactly as stored.
            if (!string.IsNullOrEmpty(tabela))
                strSql += " and GLC.TABELA = '" + tabela.Replace("'", "''") + "' ";

            if (!string.IsNullOrEmpty(tipoAlteracao))
                strSql += " and GLC.TIPO_ALTERACAO = '" + tipoAlteracao.Replace("'", "''") + "' ";

            // The date range is applied only when a start date is given. An end date passed
            // without a start date is ignored, and no date filter is added.
            if (!string.IsNullOrEmpty(dataIni))
            {
                // An empty end date falls back to the start date, so a single start value selects
                // that one whole day.
                var dataFim = string.IsNullOrEmpty(dataFin) ? dataIni : dataFin;
                // Slashes become hyphens and quotes are doubled. The order of day, month and year
                // is left as typed, so how the value is read depends on how the database's CAST
                // parses the text.
                dataFim = dataFim.Replace('/', '-').Replace("'", "''");
                // The start date is cleaned the same way as the end date. It is only modified
                // after dataFim has copied it, so the fallback above still sees the original text.
                dataIni = dataIni.Replace('/', '-').Replace("'", "''");

                // A time is appended to each bound, so the range runs from 00:00:00 on the start
                // day to 23:59:59 on the end day, both inclusive. Example: a start date with no
                // end date gives a window covering that whole calendar day.
                strSql += $" and GLC.DTA_ALTERACAO >= CAST('{dataIni} 00:00:00' AS DATETIME) and GLC.DTA_ALTERACAO <= CAST('{dataFim} 23:59:59' AS DATETIME) ";
            }

            // Keeps a header only if at least one of its item rows has exactly this
            // CONTEUDO_CHAVE. The header is still returned once, not once per matching item,
            // because EXISTS does not join the item rows into the result.
            if (!string.IsNullOrEmpty(conteudoChave))
                strSql += " and exists(select LOG_CADASTROS from GER_LOG_CADASTROS_ITENS WHERE LOG_CADASTROS = GLC.LOG_CADASTROS AND CONTEUDO_CHAVE = '" + conteudoChave.Replace("'", "''") + "' ) ";

            // This filter is independent of the key filter above. With both set, one item row may
            // satisfy the key and a different item row of the same header may satisfy the field,
            // because the two EXISTS clauses are not tied to the same row.
            if (!string.IsNullOrEmpty(campo))
                strSql += " and exists(select LOG_CADASTROS from GER_LOG_CADASTROS_ITENS WHERE LOG_CADASTROS = GLC.LOG_CADASTROS AND CAMPO = '" + campo.Replace("'", "''") + "' ) ";


           
            // Sorts by log number, with the user as a tie-break, not by DTA_ALTERACAO. The date
            // filter narrows which rows appear but does not decide their order.
            strSql +=  @" order by GLC.LOG_CADASTROS, GLC.USUARIO";

            // Runs on the Conexao helper, not on this module's DbContext. The column names the
            // rows carry are the aliases set in GetSelectString, such as LogCadastros,
            // DataAlteracao, Login and TabelaAmigavel.
            return Conexao.GetInstance().ObterLista<GerLogCadastrosModel>(strSql);
        }

        /// <summary>
        /// Returns the fixed column list and join used by GetLogCadastros. The text ends right
        /// after the join, with a trailing space and no WHERE, so the caller must add the WHERE
        /// clause before any further condition.
        /// </summary>
        private static string GetSelectString() 
        {
            // The INNER JOIN to GER_USUARIO drops any log header whose USUARIO has no user row,
            // and it adds that user's LOGIN. TabelaAmigavel is not a lookup: it is TABELA cast to
            // varchar(200), the same text as Tabela. The unqualified TABELA resolves to GLC
            // because the derived table USU exposes only LOGIN and USUARIO. Adding a TABELA column
            // to that subquery would make the reference ambiguous.
            return @"  SELECT GLC.LOG_CADASTROS as LogCadastros, 
                              GLC.EMPRESA as Empresa,
                              GLC.REVENDA as Revenda,
                              GLC.USUARIO as Usuario,
                              GLC.DTA_ALTERACAO as DataAlteracao,
                              GLC.TIPO_ALTERACAO as TipoAlteracao,
                              GLC.TABELA as Tabela,
                              USU.LOGIN as Login, 
                              cast(TABELA as varchar(200)) TabelaAmigavel
                              FROM GER_LOG_CADASTROS GLC 
                              INNER JOIN (SELECT LOGIN, USUARIO from GER_USUARIO) as USU ON(GLC.USUARIO = USU.USUARIO) ";
        }

        /// <summary>
        /// Builds the options for a change-type selector, pairing each code constant with a display
        /// label. The codes are the ones GetLogCadastros accepts as tipoAlteracao.
        /// </summary>
        public List<TipoAlteracao> TipoAltercao()
        {
            // The first entry has a null Codigo. When passed to GetLogCadastros, IsNullOrEmpty
            // skips it, so it stands for all types. The other three reuse the Inclusao, Alteracao
            // and Exclusao constants, so changing a constant changes the code offered here as
            // well.
            var tipoAlteracoes = new List<TipoAlteracao>()
            {
                new TipoAlteracao() { Codigo = null, Nome = "<TODOS>"},
                new TipoAlteracao() { Codigo = Inclusao, Nome = "INCLUSÃO"},
                new TipoAlteracao() { Codigo = Alteracao, Nome = "ALTERAÇÃO"},
                new TipoAlteracao() { Codigo = Exclusao, Nome = "EXCLUSÃO"}
            };
            // A new list is built on every call, so a caller may change, filter or reorder it
            // without affecting later calls.
            return tipoAlteracoes;
        }

        /// <summary> Rcupera a lista de cadastros que gravam Log </summary>
        ///<returns>List<Cadastros></returns>
        public List<Cadastros> Cadastros()
        {
            // The list is built fresh on each call. Position in this initializer does not decide
            // output order, because the list is sorted by Tabela before it is returned. Tabela is
            // not unique: GER_NFE_WEBSERVICE and FAT_MOVIMENTO_CAPA each appear twice with
            // different Nome texts, so a lookup by Tabela can match more than one entry.
            var cadastros = new List<Cadastros>
            {
                new Cadastros()
                {
                    // Each entry pairs a table name with display text. Most Nome values end with
                    // the table name in angle brackets, but spacing and closing brackets are not
                    // uniform across entries, so Tabela, not Nome, is the field to use for
                    // recovering the table.
                    Tabela = "FAT_CODFISCAL_OPERACAO",
                    Nome = "Cadastro de Código Fiscal <FAT_CODFISCAL_OPERACAO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_CODIGO_TRIBUTACAO",
                    Nome = "Cadastro de Códigos Tributação <GER_CODIGO_TRIBUTACAO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_CUSTO_RENTABILIDADE",
                    Nome = "Cadastro de Custo de Rentabilidade <GER_CUSTO_RENTABILIDADE>"
                },
                new Cadastros()
                {
                    Tabela = "GER_CUSTO_RENTABILIDADE_LOTE",
                    Nome = "Cadastro de Custo da Rentabilidade de Lote <GER_CUSTO_RENTABILIDADE_LOTE>"
                },
                new Cadastros()
                {
                    Tabela = "GER_DOCUMENTO",
                    Nome = "Cadastro de Documentos <GER_DOCUMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_ESTADO",
                    Nome = "Cadastro de Estados <GER_ESTADO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_INSCR_ESTADUAL_ST",
                    Nome = "Cadastro de Inscr. Estadual Subst. Tribut.<GER_INSCR_ESTADUAL_ST>"
                },
                new Cadastros()
                {
                    Tabela = "GER_IMPRESSORA",
                    Nome = "Cadastro de Impressoras <GER_IMPRESSORA>"
                },
                new Cadastros()
                {
                    Tabela = "GER_FORMULARIO_CAPA",
                    Nome = "Cadastro de Layout Formulario <GER_FORMULARIO_CAPA>"
                },
                new Cadastros()
                {
                    Tabela = "GER_MARCA",
                    Nome = "Cadastro de Marcas <GER_MARCA>"
                },
                new Cadastros()
                {
                    Tabela = "GER_MENU",
                    Nome = "Manutenção de Menus <GER_MENU>"
                },
                new Cadastros()
                {
                    Tabela = "GER_MOTIVO",
                    Nome = "Cadastro de Motivos <GER_MOTIVO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_OBSERVACAO_PADRAO",
                    Nome = "Cadastro de Observação Padrão <GER_OBSERVACAO_PADRAO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_TIPOVIA",
                    Nome = "Cadastro de Tipos de Via<GER_TIPOVIA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MODELO_NF_USOFISCAL",
                    Nome = "Cadastro de Modelo Nfs Uso Livros Fiscais <FAT_MODELO_NF_USOFISCAL>"
                },
                new Cadastros()
                {
                    Tabela = "GER_OBJETIVO_DEPARTAMENTO",
                    Nome = "Cadastro de Objetivos por Departamento <GER_OBJETIVO_DEPARTAMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "GER_NFE_WEBSERVICE",
                    Nome = "Manutenção de WebServices <GER_NFE_WEBSERVICE>"
                },
                new Cadastros()
                {
                    Tabela = "GER_DADOS_PAF_ECF",
                    Nome = "Cadastro de Dados PAF-ECF <GER_DADOS_PAF_ECF>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_CLASS_FISCAL",
                    Nome = "Cadastro de NCM <PEC_CLASS_FISCAL>"
                },
                new Cadastros()
                {
                    Tabela = "GER_NFE_WEBSERVICE",
                    Nome = "Cadastro de Status dos Web Services de NF-e <GER_NFE_WEBSERVICE>"
                },
                new Cadastros()
                {
                    Tabela = "GER_CONFIGURACAO_CMC7",
                    Nome = "Cadastro de Configurações de Cheques CMC7 <GER_CONFIGURACAO_CMC7>"
                },
                new Cadastros()
                {
                    Tabela = "GER_MENSAGEM",
                    Nome = "Configuração Correio <GER_MENSAGEM>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_LINHA_DEMONSTRATIVO",
                    Nome = "Linhas do Demostrativo <CTB_LINHA_DEMONSTRATIVO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CONTATO",
                    Nome = "Contatos e Interesses <CAC_CONTATO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_MOVIMENTO_MARKET_SHARE",
                    Nome = "Market Share - Manutenção do Movimento <CAC_MOVIMENTO_MARKET_SHARE>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_TEXTO_CARTA",
                    Nome = "Cadastro de Carta p/Mala Direta <CAC_TEXTO_CARTA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CATEGORIA_INTERESSE",
                    Nome = "Cadastro de Categoria de Interesse <CAC_CATEGORIA_INTERESSE>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CANAL_ACESSO",
                    Nome = "Cadastro de Canal de Acesso <CAC_CANAL_ACESSO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CAMPANHA",
                    Nome = "Cadastro de Campanhas <CAC_CAMPANHA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CARGO",
                    Nome = "Cadastro de Cargos <CAC_CARGO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_FORMA_CONTATO",
                    Nome = "Cadastro de Formas de Contato <CAC_FORMA_CONTATO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_AGENDA_PESQUISA",
                    Nome = "Cadastro de Gerador de Pesquisa <CAC_AGENDA_PESQUISA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_GRUPO_GRAFICOS",
                    Nome = "Cadastro Grupos para Gráficos do EIS <CAC_GRUPO_GRAFICOS>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_LISTA_EVENTOS",
                    Nome = "Cadastro de Lista de Eventos <CAC_LISTA_EVENTOS>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_ESCOLHA",
                    Nome = "Cadastro de Múltipla Escolha <CAC_ESCOLHA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_ORIGEM_TRAFEGO",
                    Nome = "Cadastro de Origem de Tráfego <CAC_ORIGEM_TRAFEGO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_PASSATEMPO",
                    Nome = "Cadastro de Passatempos <CAC_PASSATEMPO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_PERIODO_TROCA",
                    Nome = "Cadastro de Período de Troca < CAC_PERIODO_TROCA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_PRAZO_INTENCAO_COMPRA",
                    Nome = "Cadastro de Prazo Intenção de Compra <CAC_PRAZO_INTENCAO_COMPRA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_QUESTAO",
                    Nome = "Cadastro de Questões <CAC_QUESTAO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_QUESTIONARIO",
                    Nome = "Cadastro de Questionário <CAC_QUESTIONARIO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_RAMO_ATIVIDADE",
                    Nome = "Cadastro de Ramo de Atividade <CAC_RAMO_ATIVIDADE>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_EXE_AUTOMATICA",
                    Nome = "Cadastro de Seleção para Execução Automática <CAC_EXE_AUTOMATICA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_REVISAO_SERVICO",
                    Nome = "Cadastro de Serviços Periódicos - Aba Tipo Revisão <OFI_REVISAO_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CICLO_TAB_PERIODICOS",
                    Nome = "Cadastro de Serviços Periódicos - Aba Tabela de Revisões <OFI_CICLO_TAB_PERIODICOS>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CICLO_MODELO",
                    Nome = "Cadastro de Serviços Periódicos - Aba Modelos de Veículo <OFI_CICLO_MODELO>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_STATUS_AGENDA",
                    Nome = "Cadastro de Status do Painel de Atendimento <CAC_STATUS_AGENDA>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_STATUS_CONTATO",
                    Nome = "Cadastro de Status do Contato <CAC_STATUS_CONTATO>"
                },
                 new Cadastros()
                {
                    Tabela = "CAC_TIPO_CONTATO",
                    Nome = "Cadastro Tipo de Contato <CAC_TIPO_CONTATO>"
                },
                 new Cadastros()
                {
                    Tabela = "CAC_TIPO_ATENDIMENTO",
                    Nome = "Cadastro Tipo de Atendimentos <CAC_TIPO_ATENDIMENTO>"
                },
                 new Cadastros()
                {
                    Tabela = "CAC_TIPO_TRAFEGO",
                    Nome = "Cadastro de Tipo do Tráfego <CAC_TIPO_TRAFEGO>"
                },
                 new Cadastros()
                {
                    Tabela = "CAC_PARAMETRO",
                    Nome = "CRM Plus > Parámetros > Módulo <CAC_PARAMETRO>"
                },
                 new Cadastros()
                {
                    Tabela = "CTB_FORMULA",
                    Nome = "Cadastro Fórmula <CTB_FORMULA>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_RELATORIO",
                    Nome = "Cadastro Relatório <CTB_RELATORIO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_LANCAMENTO",
                    Nome = "Contabilidade > Lançamentos > Digitação <CTB_LANCAMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_CATEGORIA_CONTABIL",
                    Nome = "Cadastro de Categoria Contábil <CTB_CATEGORIA_CONTABIL>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_CENTRO_CUSTO",
                    Nome = "Cadastro de Centro de Custo <CTB_CENTRO_CUSTO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_CONTA",
                    Nome = "Cadastro de Conta <CTB_CONTA>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_DIVISAO_CONTABIL",
                    Nome = "Cadastro de Divisão Contábil <CTB_DIVISAO_CONTABIL>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_HISTORICO_PADRAO",
                    Nome = "Cadastro de Histórico Padrão <CTB_HISTORICO_PADRAO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_HISTORICO_COMPLEMENTAR",
                    Nome = "Cadastro de Histórico Complementar Automático <CTB_HISTORICO_COMPLEMENTAR>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_SALDO_ANTERIOR",
                    Nome = "Implantação Saldo Anterior <CTB_SALDO_ANTERIOR>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_RATEIO",
                    Nome = "Cadastro de Rateios <CTB_RATEIO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_LANCAMENTO_MENSAL",
                    Nome = "Cadastro de Lançamento Mensais <CTB_LANCAMENTO_MENSAL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_GRUPO_CLIENTE",
                    Nome = "Cadastro de Grupos de Clientes <FAT_GRUPO_CLIENTE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_PROFISSAO",
                    Nome = "Tabela de Profissões <FAT_PROFISSAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_ORIGEM_CADASTRO",
                    Nome = "Origem do Cadastro <FAT_ORIGEM_CADASTRO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_SEGMENTO",
                    Nome = "Tabela de Segmentos <FAT_SEGMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REGIAO",
                    Nome = "Regiões <FAT_REGIAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_CAPA",
                    Nome = "Dados da Capa da Nota <FAT_MOVIMENTO_CAPA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CEP",
                    Nome = "Cadastro de C.E.P <FAT_CEP>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CATEGORIA_CLIENTE",
                    Nome = "Cadastros de Categorias Clientes <FAT_CATEGORIA_CLIENTE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CODIGO_CONTABIL",
                    Nome = "Cadastros de Códigos Contábeis <FAT_CODIGO_CONTABIL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COD_MUNICIPIO",
                    Nome = "Cadastros de Códigos Municípios <FAT_COD_MUNICIPIO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CONDICAO_PAGAMENTO",
                    Nome = "Cadastros de Condições Pagamento <FAT_CONDICAO_PAGAMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CONVENIO",
                    Nome = "Cadastro de Convênios <FAT_CONVENIO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_FINANCEIRA",
                    Nome = "Cadastro de Financeiras <FAT_FINANCEIRA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_FONTE",
                    Nome = "Cadastro de Fonte Fornecedora <FAT_FONTE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMP_FISCAL_ALIQUOTA",
                    Nome = "Cadastro de Alíquotas <FAT_IMP_FISCAL_ALIQUOTA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMPRESSORA_FISCAL",
                    Nome = "Cadastro de Impressoras Fiscais <FAT_IMPRESSORA_FISCAL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMP_FISCAL_REDUCAOZ",
                    Nome = "Cadastro Redução Z <FAT_IMP_FISCAL_REDUCAOZ>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMP_FISCAL_REFERENCIA",
                    Nome = "Referência Cruzada de Aliquotas <FAT_IMP_FISCAL_REFERENCIA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REF_CODIGO_FISCAL",
                    Nome = "Referencia Código Fiscal Operação <FAT_REF_CODIGO_FISCAL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REF_CODIGO_TRIBUTACAO",
                    Nome = "Referência Código de Tributação <FAT_REF_CODIGO_TRIBUTACAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REFERENCIA_CRUZADA",
                    Nome = "Referência Cruzada <FAT_REFERENCIA_CRUZADA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REFCRUZADA_PAGTO",
                    Nome = "Referência Cruzada Pagamento <FAT_REFCRUZADA_PAGTO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REFERENCIA_INTERNA",
                    Nome = "Referência Cruzada O.S. Interna <FAT_REFERENCIA_INTERNA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_TIPO_CONVENIO",
                    Nome = "Tipos de Convênio <FAT_TIPO_CONVENIO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_TIPO_SAIDA",
                    Nome = "Tipos de Saída <FAT_TIPO_SAIDA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_TIPO_TRANSACAO",
                    Nome = "Tipos de Transação <FAT_TIPO_TRANSACAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_VENDEDOR",
                    Nome = "Cadastro Vendedores <FAT_VENDEDOR>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_FORMULA_COMISSAO",
                    Nome = "Fórmula Comissão <FAT_FORMULA_COMISSAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COMISSAO_VENDAS",
                    Nome = "Ref. Cruzada Comissão Vendas <FAT_COMISSAO_VENDAS>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COMISSAO_MECANICO",
                    Nome = "Ref. Cruzada Comissão Mecânico <FAT_COMISSAO_MECANICO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COMISSAO_CHEFIA",
                    Nome = "Ref. Cruzada Comissão Chefia <FAT_COMISSAO_CHEFIA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COMISSAO",
                    Nome = "Cadastro Comissão Variavel <FAT_COMISSAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_TIME_VENDA",
                    Nome = "Time de Vendas <FAT_TIME_VENDA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_VIA_TRANSPORTE",
                    Nome = "Via de Transporte <FAT_VIA_TRANSPORTE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REF_CFPS",
                    Nome = "Refer. Código Fiscal Prestação Serviços <FAT_REF_CFPS>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CST_PIS_COFINS",
                    Nome = "Referência CST PIS / COFINS <FAT_CST_PIS_COFINS>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMPOSTO_NCM_NBS",
                    Nome = "Aliquotas do Imposto por NCM / NBS <FAT_IMPOSTO_NCM_NBS>"
                },
                new Cadastros()
                {
                    Tabela = "GER_NFE_AUTXML",
                    Nome = "Pessoas Autorizadas para Download de Nfe <GER_NFE_AUTXML>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REF_NCM_COD_TRIB",
                    Nome = "Ref. NCM X Cód. Trib. X CFOP <FAT_REF_NCM_COD_TRIB>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_ICMS_SIMPLES_NACIONAL",
                    Nome = "Alíquotas de ICMS Simples Nacional<FAT_ICMS_SIMPLES_NACIONAL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_ENQUADRAMENTO_IPI",
                    Nome = "Códigos de Enquadramento IPI <FAT_ENQUADRAMENTO_IPI>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_SALDO_CAIXA",
                    Nome = "Implantação Saldo Caixa <FIN_SALDO_CAIXA>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_SALDO_BANCO",
                    Nome = "Implantação Saldo Bancos <FIN_SALDO_BANCO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_BANCO",
                    Nome = "Cadastro de Bancos <FIN_BANCO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_CAIXA",
                    Nome = "Cadastro de Caixas <FIN_CAIXA>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_GRUPO",
                    Nome = "Cadastro de Grupos Bancários <FIN_GRUPO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_INDICE_FINANCEIRO",
                    Nome = "Cadastro de índices Financeiros <FIN_INDICE_FINANCEIRO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_LAYOUT_CARTAO",
                    Nome = "Cadastro Layout Cartão de Crédito <FIN_LAYOUT_CARTAO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_PARAMETRO_EXTRATO",
                    Nome = "Parâmetro Conciliação Extrato Bancário <FIN_PARAMETRO_EXTRATO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_ORIGEM",
                    Nome = "Cadastro Origens Pagamentos <FIN_ORIGEM>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_REFCRUZADA",
                    Nome = "Referência Cruzada Financeiro <FIN_REFCRUZADA>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_TRANSACAO",
                    Nome = "Transações Bancárias <FIN_TRANSACAO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_POLITICA_COMERCIALIZACAO",
                    Nome = "Cadastro Politica de Comercialização <FIN_POLITICA_COMERCIALIZACAO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_LOCALIZACAO",
                    Nome = "Cadastro de Localização de Titulos <FIN_LOCALIZACAO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_DEFEITO",
                    Nome = "Cadastro de Código de Defeito <OFI_DEFEITO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_FORNECEDOR",
                    Nome = "Cadastro de Fornecedor <OFI_FORNECEDOR>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TIPO_GARANTIA",
                    Nome = "Cadastro de Tipo de Garantia <OFI_TIPO_GARANTIA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_RELATORIO_VISITA",
                    Nome = "Relatório de Visita <OFI_RELATORIO_VISITA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_FERRAMENTA",
                    Nome = "Cadastro Ferramentas <OFI_FERRAMENTA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_ACESSORIO_VEICULO",
                    Nome = "Cadastro de Acessório do Veiculo <OFI_ACESSORIO_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_MODELO",
                    Nome = "Cadastro Caminhões Modelo <OFI_CAMINHOES_MODELO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_CONFIGURACAO",
                    Nome = "Cadastro Caminhões Configuração <OFI_CAMINHOES_CONFIGURACAO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_CARGA",
                    Nome = "Cadastro Caminhões Carga <OFI_CAMINHOES_CARGA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_PBT",
                    Nome = "Cadastro Caminhões PBT <OFI_CAMINHOES_PBT>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_CARROCERIA",
                    Nome = "Cadastro Caminhões Carroceria <OFI_CAMINHOES_CARROCERIA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CAMINHOES_TIPO_CARROCERIA",
                    Nome = "Cadastro Caminhões Tipo Carroceria <OFI_CAMINHOES_TIPO_CARROCERIA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CATEGORIA_OS",
                    Nome = "Cadastro de Categoria de O.S. <OFI_CATEGORIA_OS>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CATEGORIA_SERVICO",
                    Nome = "Categoria de Serviço <OFI_CATEGORIA_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CLASSIFICACAO_CLIENTE",
                    Nome = "Classificação de Clientes da Oficina <OFI_CLASSIFICACAO_CLIENTE>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_REGISTRO_PROBLEMA",
                    Nome = "Cadastro de Diagnósticos <OFI_REGISTRO_PROBLEMA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_ESPECIALIDADE",
                    Nome = "Cadastro de Especialista <OFI_ESPECIALIDADE>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_EQUIPE_MECANICO",
                    Nome = "Cadastro de Equipe <OFI_EQUIPE_MECANICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TAMANHO_FROTA",
                    Nome = "Cadastro de Frota Tamanho <OFI_TAMANHO_FROTA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TROCA_FROTA",
                    Nome = "Periodicidade de Troca <OFI_TROCA_FROTA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TIPO_FROTA",
                    Nome = "Tipos de Frota <OFI_TIPO_FROTA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_HORARIO_RECEPCAO",
                    Nome = "Atendimento da Recepção <OFI_HORARIO_RECEPCAO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_HORARIO_MECANICO",
                    Nome = "Expediente do Mecânico <OFI_HORARIO_MECANICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CUSTO_INDUSTRIALIZACAO",
                    Nome = "Custo de Industrialização <OFI_CUSTO_INDUSTRIALIZACAO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_LOCALIZACAO_PROBLEMA",
                    Nome = "Localização do Problema <OFI_LOCALIZACAO_PROBLEMA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_MAODEOBRA",
                    Nome = "Cadastro de Mão-de-Obra <OFI_MAODEOBRA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_MECANICO",
                    Nome = "Cadastro de Mecanico <OFI_MECANICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_MODELO_SERVICO",
                    Nome = "Cadastro de Modelo de Veiculo/Serviço (TMA) <OFI_MODELO_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_NECESSIDADE_ESPECIAL",
                    Nome = "Cadastro de Necessidade Especial <OFI_NECESSIDADE_ESPECIAL>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_POLITICA_PRECO",
                    Nome = "Cadastro de Política de Preços <OFI_POLITICA_PRECO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_RECALL",
                    Nome = "Cadastro de Recall <OFI_RECALL>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_SECAO",
                    Nome = "Cadastro de Seção <OFI_SECAO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_SEGUIMENTO",
                    Nome = "Cadastro de Seguimento <OFI_SEGUIMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_SERVICO",
                    Nome = "Cadastro de Serviço <OFI_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_CHECKLIST",
                    Nome = "Cadastro de Check List da Oficina <PEC_CHECKLIST>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TIPO_SEGURO",
                    Nome = "Cadastro de Tipo de Seguro<OFI_TIPO_SEGURO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TIPO_SERVICO",
                    Nome = "Cadastro de Tipo de Serviço <OFI_TIPO_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_TIPO_USO_VEICULO",
                    Nome = "Cadastro de Tipo de Uso do Veículo <OFI_TIPO_USO_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_PARAMETRO_CDT",
                    Nome = "Oficina > Parâmetros > CDT <OFI_PARAMETRO_CDT>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_PARAMETRO",
                    Nome = "Oficina > Parãmetros > Módulo <OFI_PARAMETRO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_COTACAO",
                    Nome = "Gerenciamento do Estoque <PEC_COTACAO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_ORDEM_COMPRA",
                    Nome = "Manutenção de Ordem de Compra <PEC_ORDEM_COMPRA>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_PEDIDO",
                    Nome = "Manutenção do Pedido <PEC_PEDIDO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_PROMOCAO",
                    Nome = "Seleção de Itens para Promoção <PEC_PROMOCAO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_CAPA",
                    Nome = "Notas de Entrada <FAT_MOVIMENTO_CAPA>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_CATEGORIA",
                    Nome = "Categorias de Itens <PEC_CATEGORIA>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_PRECO_MINIMO",
                    Nome = "Fórmula de Preços <PEC_PRECO_MINIMO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_GRUPO_DESCONTO",
                    Nome = "Grupo de Desconto <PEC_GRUPO_DESCONTO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_GRUPO",
                    Nome = "Grupo de Itens <PEC_GRUPO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_KIT",
                    Nome = "Kit de Itens <PEC_KIT>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_LOCAL_ATENDIMENTO",
                    Nome = "Local de Atendimento <PEC_LOCAL_ATENDIMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_LOTE_ECONOMICO",
                    Nome = "Lotes Econômicos <PEC_LOTE_ECONOMICO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_MODELO_FREQUENCIA",
                    Nome = "Modelos de Frequencia <PEC_MODELO_FREQUENCIA>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_MODELO_CONSUMO",
                    Nome = "Modelos de Consumo <PEC_MODELO_CONSUMO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_TABELA_PRECO",
                    Nome = "Tabela de Preços <PEC_TABELA_PRECO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_TIPO_PEDIDO",
                    Nome = "Tipo de Pedido <PEC_TIPO_PEDIDO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_UNIDADE_MEDIDA",
                    Nome = "Unidades de Medida <PEC_UNIDADE_MEDIDA>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_CONFIG_IMP",
                    Nome = "Zonas de Impressão <PEC_CONFIG_IMP>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_REAJUSTE_MARKUP",
                    Nome = "Intervalos de Reajustes preços MarkUp <PEC_REAJUSTE_MARKUP>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_ARREDONDA_MARKUP",
                    Nome = "Intervalos Arredondamentos preços MarkUp <PEC_ARREDONDA_MARKUP>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_PARAMETRO",
                    Nome = "Peças > Parametros <PEC_PARAMETRO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_BOLSA_VEICULO",
                    Nome = "Bolsa de Veiculos <VEI_BOLSA_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_COMPONENTE_AVAL",
                    Nome = "Cadastrar Componente <VEI_COMPONENTE_AVAL>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_OPCIONAL_AVAL",
                    Nome = "Cadastrar Opcionais <VEI_OPCIONAL_AVAL>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_ATESTADO_AVAL",
                    Nome = "Cadastrar Atestados e Consultas <VEI_ATESTADO_AVAL>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_AVALIACAO",
                    Nome = "Ficha de Avaliação <VEI_AVALIACAO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_VALOR_MERCADO",
                    Nome = "Valor de Mercado <VEI_VALOR_MERCADO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_ACABAMENTO",
                    Nome = "Acabamento <VEI_ACABAMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_ACESSORIO",
                    Nome = "Acessórios <VEI_ACESSORIO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_MODELO_ACESSORIO",
                    Nome = "Acessrios por Modelo <VEI_MODELO_ACESSORIO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_CATEGORIA_VEICULO",
                    Nome = "Cadastros de Categoria Veiculos <VEI_CATEGORIA_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_CONTA_FI",
                    Nome = "Contas de Recibos/Despesas de F&I <VEI_CONTA_FI>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_COR",
                    Nome = "Cadastros de Cores Veiculos <VEI_COR>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_DESCRICAO_PADRAO",
                    Nome = "Cadastro de Descrição Padrão Veiculos<VEI_DESCRICAO_PADRAO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_FAMILIA",
                    Nome = "Cadastro de Familias Veiculos <VEI_FAMILIA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_FAMILIA_GRUPO",
                    Nome = "Grupo das Familias <VEI_FAMILIA_GRUPO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_BONUS",
                    Nome = "Bônus <VEI_BONUS>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_FORMULA_CUSTEIO",
                    Nome = "Fórmula de Custeio <VEI_FORMULA_CUSTEIO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_SUBSIDIO",
                    Nome = "Tabel de Subsidios <VEI_SUBSIDIO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_DESPESA_VEICULO",
                    Nome = "Outras Despesas <VEI_DESPESA_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_TAXA_CAPA",
                    Nome = "Taxas de Financiamento <VEI_TAXA_CAPA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_TIPO_COMERCIALIZACAO",
                    Nome = "Tipos de Comercialização <VEI_TIPO_COMERCIALIZACAO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_DESPESA",
                    Nome = "Tipos de Despesas e Receitas <VEI_DESPESA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_CHECK_LIST",
                    Nome = "Item Chek-List <VEI_CHECK_LIST>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_LISTA_VERIFICACAO",
                    Nome = "Check List do Veiculo <VEI_LISTA_VERIFICACAO"
                },
                new Cadastros()
                {
                    Tabela = "VEI_LOCALIZACAO",
                    Nome = "Localização de Veículos <VEI_LOCALIZACAO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_MODELO",
                    Nome = "Cadastro de Modelos Veiculos <VEI_MODELO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_OPCIONAL",
                    Nome = "Cadastro de Opcionais Veiculo <VEI_OPCIONAL>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_CONTEUDO",
                    Nome = "Conteudo dos Opcionais <VEI_CONTEUDO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_OPCIONAL_MODELO",
                    Nome = "Cadastro Opcionais do Modelo Veiculos <VEI_OPCIONAL_MODELO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_PACOTE",
                    Nome = "Cadastro de Pacotes Veiculo <VEI_PACOTE>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_SITUACAO",
                    Nome = "Cadastro de Tipo de Situação Veículo <VEI_SITUACAO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_TIPO_RETORNO",
                    Nome = "Tipo de Retorno FI <VEI_TIPO_RETORNO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_VEICULO",
                    Nome = "Cadastro de Veículos <VEI_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_CLIENTE",
                    Nome = "Cadastro de Clientes <FAT_CLIENTE>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_INTERESSE",
                    Nome = "Inclusão de Interesses do Cliente <CAC_INTERESSE>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_PROVIDENCIA",
                    Nome = "Providências <CAC_PROVIDENCIA>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_LANCAMENTO_DIVIDIDO",
                    Nome = "Divisão Contábil <CTB_LANCAMENTO_DIVIDIDO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_DADO_ADICIONAL",
                    Nome = "Dados Adicionais <FAT_DADO_ADICIONAL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMP_FISCAL_BASE",
                    Nome = "Valor das Alíquotas da Redução Z <FAT_IMP_FISCAL_BASE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_DESC_LIVRE",
                    Nome = "Movimentação Nota Descrição Livre <FAT_MOVIMENTO_DESC_LIVRE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_ITEM",
                    Nome = "Movimento Item <FAT_MOVIMENTO_ITEM>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_SERVICO",
                    Nome = "Movimento Serviço <FAT_MOVIMENTO_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_MOVIMENTO_VEICULO",
                    Nome = "Movimento Veículo <FAT_MOVIMENTO_VEICULO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_OBJETIVO_VENDEDOR",
                    Nome = "Objetivo Mensal do Vendedor <FAT_OBJETIVO_VENDEDOR>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_PESSOA_FISICA",
                    Nome = "Dados Cliente Pessoa Física <FAT_PESSOA_FISICA>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_PESSOA_JURIDICA",
                    Nome = "Dados Cliente Pessoa Jurídica <FAT_PESSOA_JURIDICA>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_ADIANTAMENTO",
                    Nome = "Adiantamento <FIN_ADIANTAMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_CARTAO_CREDITO",
                    Nome = "Cadastro Cartão de Crédito <FIN_CARTAO_CREDITO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_CHEQUE_PRE",
                    Nome = "Cadastro Cheques <FIN_CHEQUE_PRE>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_TITULO",
                    Nome = "Título <FIN_TITULO>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_TITULO_PAGAR",
                    Nome = "Cadastro Titulo a Pagar <FIN_TITULO_PAGAR>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_TITULO_RECEBER",
                    Nome = "Cadastro Titulo a Receber <FIN_TITULO_RECEBER>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_VALOR_INDICE",
                    Nome = "Valores do índice Financeiro <FIN_VALOR_INDICE>"
                },
                new Cadastros()
                {
                    Tabela = "GER_EMPRESA",
                    Nome = "Empresa <GER_EMPRESA>"
                },
                new Cadastros()
                {
                    Tabela = "GER_NUMERADOR",
                    Nome = "Cadastro de Numeradores <GER_NUMERADOR>"
                },
                new Cadastros()
                {
                    Tabela = "GER_REVENDA",
                    Nome = "Cadastro Empresa e Revendas <GER_REVENDA>"
                },
                new Cadastros()
                {
                    Tabela = "GER_USUARIO",
                    Nome = "Cadastro de Usuários e Permissões <GER_USUARIO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_ATENDIMENTO",
                    Nome = "Atendimento <OFI_ATENDIMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_CDT",
                    Nome = "CDT <OFI_CDT>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_FICHA_SEGUIMENTO",
                    Nome = "Ficha Seguimento <OFI_FICHA_SEGUIMENTO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_ORDEM_SERVICO",
                    Nome = "Ordem de Serviço <OFI_ORDEM_SERVICO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_ITEM_ESTOQUE",
                    Nome = "Item Estoque <PEC_ITEM_ESTOQUE>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_ITEM_REVENDA",
                    Nome = "Item Revenda <PEC_ITEM_REVENDA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_AGENDA_ENTREGA",
                    Nome = "Agenda Entrega <VEI_AGENDA_ENTREGA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_PROPOSTA",
                    Nome = "Proposta <VEI_PROPOSTA>"
                },
                new Cadastros()
                {
                    Tabela = "AFX_BEM",
                    Nome = "Bem <AFX_BEM>"
                },
                new Cadastros()
                {
                    Tabela = "CAC_CONTATO_RECEPCAO",
                    Nome = "Contato Recepção <CAC_CONTATO_RECEPCAO>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_FORMULA_DETALHE",
                    Nome = "Detalhes da Fórmula <CTB_FORMULA_DETALHE>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_MASCARA",
                    Nome = "Cadastro de Máscara <CTB_MASCARA>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_RATEIO_ADM",
                    Nome = "Manutenção de Rateio Administrativo <CTB_RATEIO_ADM>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_RATEIO_ADM_CONTA",
                    Nome = "Manutenção de Rateio Administrativo - Grade <CTB_RATEIO_ADM_CONTA>"
                },
                new Cadastros()
                {
                    Tabela = "CTB_RELATORIO_DETALHE",
                    Nome = "Relatório Linhas - Grade <CTB_RELATORIO_DETALHE>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_COMISSAO_VARIAVEL",
                    Nome = "Comissão Variavel - Grade <FAT_COMISSAO_VARIAVEL>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_LINHA_FORMULA_COMIS",
                    Nome = "Linhas da Fórmula Comissão <FAT_LINHA_FORMULA_COMIS>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_REGIAO_VENDEDOR",
                    Nome = "Regiões de Atuação do Vendedor <FAT_REGIAO_VENDEDOR>"
                },
                new Cadastros()
                {
                    Tabela = "FIN_POLITICA_ORIGEM",
                    Nome = "Politica de Comercialização - Aba Origens <FIN_POLITICA_ORIGEM>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_FICHA_OPCIONAL",
                    Nome = "Ficha de Seguimento - Aba Opcionais <OFI_FICHA_OPCIONAL>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_FICHA_PROPRIETARIO",
                    Nome = "Ficha de Seguimento - Aba Proprietários <OFI_FICHA_PROPRIETARIO>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_PECA_SOLICITADA",
                    Nome = "Peça Solicitada <OFI_PECA_SOLICITADA>"
                },
                new Cadastros()
                {
                    Tabela = "OFI_SERVICO_SOLICITADO",
                    Nome = "Serviço Solicitado <OFI_SERVICO_SOLICITADO>"
                },
                new Cadastros()
                {
                    Tabela = "PEC_PECA_ORDEM_COMPRA",
                    Nome = "Peça Ordem de Compra <PEC_PECA_ORDEM_COMPRA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_FORMULA_LINHA",
                    Nome = "Fórmula de Custeio - Linhas de Fórmula <VEI_FORMULA_LINHA>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_ITENS_SERIE",
                    Nome = "Itens Série <VEI_ITENS_SERIE>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_PARAMETRO",
                    Nome = "Veículos > Parámetros <VEI_PARAMETRO>"
                },
                new Cadastros()
                {
                    Tabela = "VEI_PEDIDO",
                    Nome = "Pedido Veiculo <VEI_PEDIDO> "
                },
                new Cadastros()
                {
                    Tabela = "LOC_CONTRATOS",
                    Nome = "Loc. Contratos <LOC_CONTRATOS>"
                },
                new Cadastros()
                {
                    Tabela = "COT_CONTRATO",
                    Nome = "Cot. Contrato <COT_CONTRATO>"
                },
                new Cadastros()
                {
                    Tabela = "FAT_IMP_FISCAL_REDZ_ST",
                    Nome = "Valores Subst. Tributária - Redução Z <FAT_IMP_FISCAL_REDZ_ST>"
                },
                 new Cadastros()
                {
                    Tabela = "FAT_CLIENTE_HISTORICO",
                    Nome = "Cadastro de Histórico do Cliente <FAT_CLIENTE_HISTORICO>"
                },
            };

            // OrderBy is a stable sort, so entries that share a Tabela keep their initializer
            // order relative to each other. For FAT_MOVIMENTO_CAPA, the Dados da Capa da Nota
            // entry stays ahead of the Notas de Entrada entry. Strings are compared with the
            // default comparer, which is culture-sensitive.
            return cadastros.OrderBy(p => p.Tabela).ToList();
        }

        /// <summary>
        /// Returns the change history of the DEPARTAMENTO field for one OFI_ATENDIMENTO record,
        /// newest first, with the user's name and the before and after values. The record is
        /// identified only through the composite key text built from the request. EMPRESA and
        /// REVENDA are returned in each row but are not used as SQL filters. Stored department
        /// codes are then turned into code-plus-name text.
        /// </summary>
        public List<ObterUltimasAlteracoesDepartamentoModel> ObterUltimasAlteracoesDepartamento(ObterUltimasAlteracoesDepartamentoRequest request)
        {
            // Comma-style joins: GLCI links to the header by LOG_CADASTROS and GU by USUARIO.
            // Headers with no matching user, or with no DEPARTAMENTO item for this key, are left
            // out. Unlike GetLogCadastros, the key is bound as the :Chave parameter rather than
            // concatenated into the text.
            var sql = @"select GLC.EMPRESA Empresa,                     
                                  GLC.REVENDA Revenda,                      
                                  GLC.TIPO_ALTERACAO TipoAlteracao,               
                                  GLC.DTA_ALTERACAO DtaAlteracao,                
                                  GU.NOME Nome,                          
                                  GLCI.VALOR_ANTERIOR ValorAnterior,              
                                  GLCI.VALOR_ATUAL ValorAtual                  
                            from GER_LOG_CADASTROS GLC,            
                                  GER_LOG_CADASTROS_ITENS GLCI,     
                                  GER_USUARIO GU                    
                            where GLC.TABELA = 'OFI_ATENDIMENTO' 
                              and GLC.LOG_CADASTROS   = GLCI.LOG_CADASTROS 
                              and GLCI.CONTEUDO_CHAVE = :Chave
                              and GLCI.CAMPO  = 'DEPARTAMENTO'
                              and GLC.USUARIO = GU.USUARIO 
                            order by GLC.DTA_ALTERACAO desc";

            // The key is empresa, revenda and contato joined with hyphens. Example: Empresa 1,
            // Revenda 2 and Contato 345 give 1-2-345, which must equal CONTEUDO_CHAVE exactly.
            // Buffered results are requested. The loop below edits the returned objects, and this
            // same collection is what the method returns.
            var dto = DbContext.ObterLista<ObterUltimasAlteracoesDepartamentoModel>(sql, new { Chave = $"{request.Empresa}-{request.Revenda}-{request.Contato}" }, buffered: true);

            // Rewrites ValorAnterior and ValorAtual of each row in place, so callers receive
            // display texts instead of the raw stored codes.
            foreach (var item in dto)
            {
                // These literals equal the Inclusao and Alteracao constants. An inclusion has no
                // previous department, so its ValorAnterior is replaced by a label instead of
                // being converted.
                if (item.TipoAlteracao == "I")
                {
                    // No conversion is attempted here, so a null or non-numeric ValorAnterior on
                    // an inclusion row does not affect the result.
                    item.ValorAnterior = "INCLUSÃO";
                }
                else if (item.TipoAlteracao == "A")
                {
                    // For an edit, the stored previous code is kept and the department name is
                    // appended. Convert.ToInt32 returns 0 for a null string and throws
                    // FormatException for non-numeric text, which aborts the whole call. Example:
                    // ValorAnterior 12 becomes 12, then " - ", then the text the lookup returns
                    // for department 12 of that empresa and revenda.
                    item.ValorAnterior = item.ValorAnterior + " - " + GerDepartamentoModulo.ObterNomeDepartamento(request.Empresa, request.Revenda, Convert.ToInt32(item.ValorAnterior));
                }
                else
                {
                    // Every other code ends up here, Exclusao as well as any unexpected value, and
                    // is labelled as an exclusion.
                    item.ValorAnterior = "EXCLUSÃO";
                }

                // Runs for every row, including inclusions and exclusions. A null ValorAtual
                // converts to 0, so the lookup is asked for department 0, and the text starts with
                // " - " because null concatenates as empty. Example: ValorAtual 5 becomes 5 -
                // followed by the name returned for department 5.
                item.ValorAtual = item.ValorAtual + " - " + GerDepartamentoModulo.ObterNomeDepartamento(request.Empresa, request.Revenda, Convert.ToInt32(item.ValorAtual));
            }

            // Returns the same list that was read, now carrying the formatted texts in both value
            // columns.
            return dto;
        }
    }
}
