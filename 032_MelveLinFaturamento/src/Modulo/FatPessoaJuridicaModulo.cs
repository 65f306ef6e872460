/*
 * Reads and writes rows of the FAT_PESSOA_JURIDICA table, one row per CLIENTE, and records each
 * insert, update and delete through FuncoesGerais.GravaLogAlteracao with a type letter of I, A or
 * E. There are two families of methods: the "Simplificado" ones work on a reduced DTO and log
 * under company and dealer 1 and 1. The "Registro" ones take a request model that carries Empresa,
 * Revenda and the full row, and they log inside the caller's transaction. When no transaction is
 * given, some methods run on the Conexao singleton; otherwise they run on the injected DbContext.
 * Update and delete paths read the stored row before changing it, so the log gets a before image.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Data-access module for FAT_PESSOA_JURIDICA built on BaseModulo, whose DbContext property
    /// carries the transactional calls used here.
    /// </summary>
    public class FatPessoaJuridicaModulo : BaseModulo
    {
        /// <summary>
        /// Full column list with each column aliased to a FatPessoaJuridicaModel property name, so
        /// a query built from it maps straight onto that model. EH_EMPRESA_DO_GRUPO is aliased to
        /// EmpresaGrupo, not to a name that matches the column. The string ends with the table
        /// alias and a space, so callers can append a WHERE clause directly.
        /// </summary>
        private const string SELECT_FAT_PESSOA_JURIDICA = @" SELECT CLIENTE Cliente
  , RAMO_ATIVIDADE RamoAtividade
  , CGC Cgc
  , REGISTRO_JUNTA RegistroJunta
  , DTA_REGISTRO DtaRegistro
  , INSCRICAO_ESTADUAL InscricaoEstadual
  , INSCRICAO_MUNICIPAL InscricaoMunicipal
  , FATURAMENTO_MENSAL FaturamentoMensal
  , NUMERO_EMPREGADOS NumeroEmpregados
  , NUMERO_FILIAIS NumeroFiliais
  , CAPITAL_REGISTRADO CapitalRegistrado
  , CAPITAL_INTEGRALIZADO CapitalIntegralizado
  , CAPITAL_GIRO CapitalGiro
  , TIPO_SEDE TipoSede
  , LOCADOR Locador
  , DDD_LOCADOR DddLocador
  , TELEFONE_LOCADOR TelefoneLocador
  , VAL_ALUGUEL_PRESTACAO ValAluguelPrestacao
  , VAL_IMOVEL ValImovel
  , VAL_ESTOQUE ValEstoque
  , VAL_INSTALACAO ValInstalacao
  , VAL_SEGURO ValSeguro
  , CIA_SEGURADORA CiaSeguradora
  , DTA_FUNDACAO DtaFundacao
  , DN Dn
  , BC_REDUZ BcReduz
  , INCIDE_PIS_ST IncidePisSt
  , INCIDE_COFINS_ST IncideCofinsSt
  , INCIDE_CSLL IncideCsll
  , RAMO_ATIVIDADE2 RamoAtividade2
  , TROCA_FROTA TrocaFrota
  , TAMANHO_FROTA TamanhoFrota
  , CONTADOR Contador
  , EH_ORGAO_PUBLICO EhOrgaoPublico
  , NUMERO_ALVARA NumeroAlvara
  , INSCRICAO_SUFRAMA InscricaoSuframa
  , SUB_RAMO_ATIVIDADE SubRamoAtividade
  , SUB_RAMO_ATIVIDADE2 SubRamoAtividade2
  , VAL_BASE_PCC ValBasePcc
  , VAL_OBJETIVO_VENDA ValObjetivoVenda
  , VAL_DEVOLUCOES ValDevolucoes
  , VAL_IMPOSTO_PAGO ValImpostoPago
  , CALCULA_PCC_PECAS CalculaPccPecas
  , NUMERO_DN_MATRIZ NumeroDnMatriz
  , REGIAO Regiao
  , SATELITE Satelite
  , RESPONSAVEL Responsavel
  , CODIGO_CNAE CodigoCnae
  , INDICADOR_INSCRICAO_ESTADUAL IndicadorInscricaoEstadual
  , CODIGO_DSH CodigoDsh
  , CALCULA_PCC_VEICULOS CalculaPccVeiculos
  , PRESTADOR_CAD_PREF_GOIANIA PrestadorCadPrefGoiania
  , EH_EMPRESA_DO_GRUPO EmpresaGrupo
  , IND_NAT_RET IndNatRet
  , DEALER_CODE DealerCode
  , DTA_VAL_SUFRAMA DtaValSuframa
  , FAT_AGREGAR_PCC_REINF FatAgregarPccReinf
  , DEDUZIR_IR_PRIMEIRA_PARCELA DeduzirIrPrimeiraParcela
  , TIPO_SERV_PREST_GOIANIA TipoServPrestGoiania  
 FROM FAT_PESSOA_JURIDICA FatPessoaJuridica ";

        /// <summary>
        /// Stored INSCRICAO_ESTADUAL text that InscricaoEstadualIsento treats as exempt, alongside
        /// null or empty values.
        /// </summary>
        public const string ISENTO = "ISENTO";
        /// <summary>
        /// Chains to the context constructor with a null IMelveLinDbContext.
        /// </summary>
        public FatPessoaJuridicaModulo() : this(default(IMelveLinDbContext))
        {

        }
        /// <summary>
        /// Hands the context to BaseModulo, which exposes it as DbContext for the queries below.
        /// </summary>
        public FatPessoaJuridicaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Inserts a row from the reduced DTO with 13 columns, including DTA_FUNDACAO and
        /// INDICADOR_INSCRICAO_ESTADUAL, which the matching read method does not select; other
        /// columns are left to the table's defaults.
        /// </summary>
        public void PostPessoaJuridicaSimplificado(DTO.Models.Faturamento.FatPessoaJuridicaSimplificado PessoaJuridicaSimplificado, IDbTransaction transaction = null)
        {
            try
            {
                // Bind names follow the DTO's own casing, such as :IncidePISST and
                // :CalculaPCCPecas, not the casing used by the full-model queries.
                var query =
                @"INSERT INTO FAT_PESSOA_JURIDICA ( CLIENTE, 
                                                    CGC, 
                                                    INSCRICAO_ESTADUAL, 
                                                    RAMO_ATIVIDADE, 
                                                    CONTADOR, 
                                                    INCIDE_PIS_ST, 
                                                    INCIDE_COFINS_ST, 
                                                    INCIDE_CSLL, 
                                                    CALCULA_PCC_PECAS, 
                                                    VAL_BASE_PCC, 
                                                    INSCRICAO_MUNICIPAL,
                                                    DTA_FUNDACAO, 
                                                    INDICADOR_INSCRICAO_ESTADUAL)
                                                     VALUES (:Cliente, 
                                                    :CGC, 
                                                    :InscricaoEstadual, 
                                                    :RamoAtividade, 
                                                    :Contador, 
                                                    :IncidePISST, 
                                                    :IncideCofinsST, 
                                                    :IncideCSLL, 
                                                    :CalculaPCCPecas, 
                                                    :ValBasePCC, 
                                                    :InscricaoMunicipal,
                                                    :DtaFundacao,
                                                    :IndicadorInscricaoEstadual)";

                // With no transaction the insert runs on the Conexao singleton; with one it runs
                // on DbContext, so it commits or rolls back together with the caller's other work.
                if (transaction == null)
                {
                    Conexao.GetInstance().ManipulasiData(query, PessoaJuridicaSimplificado);
                }
                else
                {
                    this.DbContext.Execute(query, PessoaJuridicaSimplificado, transaction);

                }

                // Logged as "I" with company and dealer fixed at 1, keyed by the client number;
                // the same DTO is passed as both the before and the after image because no prior
                // row exists. No transaction is handed to the logger here.
                new FuncoesGerais().GravaLogAlteracao(1,
                   1,
                   "I",
                    "FAT_PESSOA_JURIDICA",
                   PessoaJuridicaSimplificado.Cliente.ToString(),
                   PessoaJuridicaSimplificado,
                   PessoaJuridicaSimplificado
                   );
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message text; the original exception is not attached as the inner exception.
                // This includes failures from the log call.
                throw new Exception("Falha ao inserir Pessoa Juridica Simplificado. " + ex.Message);
            }

        }

        /// <summary>
        /// Partial update driven by which DTO fields are filled. A stored value can be changed by
        /// this method but not cleared, because empty or null fields are left out of the SET list.
        /// </summary>
        public void UpdatePessoaJuridicaSimplificado(DTO.Models.Faturamento.FatPessoaJuridicaSimplificado PessoaJuridicaSimplificado, IDbTransaction transaction = null)
        {

            // Must run before the UPDATE, inside the same transaction, so the log receives the
            // values as they were before the change.
            var ObjAnterior = this.ObterPessoaJuridicaSimplificado(PessoaJuridicaSimplificado.Cliente, transaction);

            var query = "update FAT_PESSOA_JURIDICA set ";

            // The SET list is built from only the fields that carry a value, so absent fields keep
            // their stored value. CONTADOR must stay first and is the only entry without a leading
            // comma; a negative Contador sets the column to itself, so it keeps its stored value
            // and the list stays valid with or without the fields that follow.
            query += PessoaJuridicaSimplificado.Contador >= 0 ? " CONTADOR = :Contador " : " CONTADOR = CONTADOR ";
            // Example: with Contador = -1, InscricaoEstadual = "123" and every other optional
            // field empty, the final text is "update FAT_PESSOA_JURIDICA set  CONTADOR = CONTADOR
            // , INSCRICAO_ESTADUAL = :InscricaoEstadual  where CLIENTE = :Cliente".
            query += !string.IsNullOrEmpty(PessoaJuridicaSimplificado.InscricaoEstadual) ? ", INSCRICAO_ESTADUAL = :InscricaoEstadual " : "";
            // Whether RamoAtividade counts as filled is decided by CNPUtils.PreenchidoCampoInt,
            // not by a plain comparison here.
            query += CNPUtils.PreenchidoCampoInt(PessoaJuridicaSimplificado.RamoAtividade) ? ", RAMO_ATIVIDADE = :RamoAtividade " : "";
            // For the nullable flags and values, HasValue alone decides whether the column is
            // included; a value of false or zero is still written.
            query += PessoaJuridicaSimplificado.IncidePISST.HasValue ? ", INCIDE_PIS_ST = :IncidePISST " : "";
            query += PessoaJuridicaSimplificado.IncideCofinsST.HasValue ? ", INCIDE_COFINS_ST = :IncideCofinsST " : "";
            query += PessoaJuridicaSimplificado.IncideCSLL.HasValue ? ", INCIDE_CSLL = :IncideCSLL " : "";
            query += PessoaJuridicaSimplificado.CalculaPCCPecas.HasValue ? ", CALCULA_PCC_PECAS = :CalculaPCCPecas " : "";
            query += PessoaJuridicaSimplificado.ValBasePCC.HasValue ? ", VAL_BASE_PCC = :ValBasePCC " : "";
            query += !string.IsNullOrEmpty(PessoaJuridicaSimplificado.InscricaoMunicipal) ? ", INSCRICAO_MUNICIPAL = :InscricaoMunicipal " : "";
            // The leading space keeps the WHERE from running into the last SET entry.
            query += " where CLIENTE = :Cliente";


            // Unlike the insert, this call is not wrapped in a try block, so database errors reach
            // the caller unchanged.
            this.DbContext.Execute(query, PessoaJuridicaSimplificado, transaction);


            // Logged as "A" with the row read before the UPDATE as the old image and the incoming
            // DTO as the new one. That old image holds only the 11 columns that
            // ObterPessoaJuridicaSimplificado selects.
            new FuncoesGerais().GravaLogAlteracao(1,
                   1,
                   "A",
                   "FAT_PESSOA_JURIDICA",
                   PessoaJuridicaSimplificado.Cliente.ToString(),
                   ObjAnterior,
                   PessoaJuridicaSimplificado
                   );
        }
        /// <summary>
        /// Deletes a client's row and logs the full stored row, read beforehand, as both the before
        /// and the after image.
        /// </summary>
        public void DeletePessoaJuridicaSimplificado(int cliente, IDbTransaction transaction = null)
        {
            // When transaction is null, this read goes through the Conexao singleton, while the
            // DELETE below still goes through DbContext.
            var pessoaJuridica = this.ObterPessoaJuridica(cliente, transaction);

            var query = @"DELETE FROM FAT_PESSOA_JURIDICA
                         where CLIENTE = :cliente";

            // The count of affected rows is not checked, so the log entry is written even when no
            // row matched.
            this.DbContext.Execute(query, new { cliente = cliente }, transaction);


            new FuncoesGerais().GravaLogAlteracao(1,
                   1,
                   "E",
                    "FAT_PESSOA_JURIDICA",
                   cliente.ToString(),
                   pessoaJuridica,
                   pessoaJuridica
                   );
        }

        /// <summary>
        /// Reads the 11 columns that UpdatePessoaJuridicaSimplificado can change, plus CGC and
        /// CLIENTE, aliased to the reduced DTO's property names.
        /// </summary>
        public DTO.Models.Faturamento.FatPessoaJuridicaSimplificado ObterPessoaJuridicaSimplificado(int cliente, IDbTransaction transaction = null)
        {
            var sqlQuery = @"select CLIENTE Cliente,
                               CGC CGC, 
                               INSCRICAO_ESTADUAL InscricaoEstadual, 
                               RAMO_ATIVIDADE RamoAtividade, 
                               CONTADOR Contador, 
                               INCIDE_PIS_ST IncidePISST, 
                               INCIDE_COFINS_ST IncideCofinsST, 
                               INCIDE_CSLL IncideCSLL, 
                               CALCULA_PCC_PECAS CalculaPCCPecas,
                               VAL_BASE_PCC ValBasePCC,
                               INSCRICAO_MUNICIPAL InscricaoMunicipal
                          from FAT_PESSOA_JURIDICA
                         where CLIENTE = :cliente";

            return this.DbContext.Obter<DTO.Models.Faturamento.FatPessoaJuridicaSimplificado>(sqlQuery, new { cliente = cliente }, transaction: transaction);

        }


        /// <summary>
        /// Loads the full row for one client using SELECT_FAT_PESSOA_JURIDICA.
        /// </summary>
        public FatPessoaJuridicaModel ObterPessoaJuridica(int cliente, IDbTransaction transaction = null)
        {
            // The client number is placed into the SQL text as digits rather than bound as a
            // parameter; because it is an int, the text holds only digits and possibly a minus
            // sign.
            var sqlQuery = $"{SELECT_FAT_PESSOA_JURIDICA} WHERE CLIENTE = {cliente}";

            // With no transaction the read uses the Conexao singleton, which takes an extra true
            // flag. With a transaction it uses DbContext, so it sees that transaction's
            // uncommitted changes.
            if (transaction == null)
            {
                return Conexao.GetInstance().Obter<FatPessoaJuridicaModel>(sqlQuery, true);
            }

            return this.DbContext.Obter<FatPessoaJuridicaModel>(sqlQuery, transaction: transaction);
        }



        /// <summary>
        /// Looks up the client number by an exact match on the CGC column; the text must match the
        /// stored format character for character.
        /// </summary>
        public int ObterCliente(string cnpj, IDbTransaction transaction = null)
        {
            // CriaRegistroFatPessoaJuridica numbers rows per CGC, so more than one row can share a
            // CGC; this query does not choose among them.
            var sqlQuery = @"SELECT CLIENTE FROM FAT_PESSOA_JURIDICA WHERE CGC = :cnpj";

            return this.DbContext.ObterScalar<int>(sqlQuery, new { cnpj = cnpj }, transaction);
        }

        /// <summary>
        /// True when at least one row exists for the client; count(0) counts rows regardless of
        /// column values.
        /// </summary>
        public bool ExistePessoaJuridica(int cliente)
        {
            var sqlQuery = $@"select count(0) FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = {cliente}";
            // Runs on the Conexao singleton and takes no transaction parameter.
            return Conexao.GetInstance().GetScalar<int>(sqlQuery, null) > 0;
        }


        /// <summary>
        /// Treats the client as exempt from state registration when the stored INSCRICAO_ESTADUAL
        /// is null, empty or exactly ISENTO.
        /// </summary>
        public bool InscricaoEstadualIsento(int cliente)
        {
            var dadosBd = this.DbContext.ObterScalar<string>($"Select INSCRICAO_ESTADUAL From FAT_PESSOA_JURIDICA Where CLIENTE = { cliente }");

            // The comparison with ISENTO is ordinal and case-sensitive: "isento" or " ISENTO" give
            // false, while null or "" give true.
            return dadosBd == ISENTO || string.IsNullOrEmpty(dadosBd);

        }


        /// <summary>
        /// Returns the stored CGC together with Cliente; the query itself applies no formatting to
        /// the value.
        /// </summary>
        public DTO.Models.Faturamento.CGCFormatadoModel RetornaCGCFormatado(int cliente)
        {
            var sqlQuery = @"select CLIENTE Cliente,
                CGC
           from FAT_PESSOA_JURIDICA
          where CLIENTE = :cliente";

            return this.DbContext.Obter<DTO.Models.Faturamento.CGCFormatadoModel>(sqlQuery, new { cliente = cliente });
        }

        /// <summary>
        /// Same row and mapping as ObterPessoaJuridica, but the client is bound as :cliente and the
        /// call always runs on DbContext with no transaction.
        /// </summary>
        public DTO.Models.Faturamento.FatPessoaJuridicaModel RetornaPessoaJuridica(int cliente)
        {
            var query = SELECT_FAT_PESSOA_JURIDICA + @" WHERE CLIENTE = :cliente ";

            return this.DbContext.Obter<DTO.Models.Faturamento.FatPessoaJuridicaModel>(query, new { cliente = cliente });
        }

        /// <summary>
        /// Returns the client's CGC only when a GER_REVENDA row of the given company has that same
        /// value in its CNPJ column, so the join doubles as a check that the client is that
        /// company's dealer.
        /// </summary>
        public string ObterCGCClienteRevenda(int empresa, int cliente)
        {
            var query = @" select FPJ.CGC Cgc
                                from FAT_PESSOA_JURIDICA FPJ, 
                                        GER_REVENDA GR 
                                where FPJ.CLIENTE = :cliente
                                    and GR.CNPJ = FPJ.CGC 
                                    and GR.EMPRESA = :empresa";
            var parameters = new { cliente = cliente, empresa = empresa };

            return this.DbContext.Obter<string>(query, parameters);
        }

        public char? ValidaClienteEhOrgaoPublico(int cliente)
        {
            // The join to FAT_CLIENTE with FISJUR = 'J' means a client not registered as a legal
            // entity returns no value, the same result as a client that does not exist.
            var query = @"SELECT FPJ.EH_ORGAO_PUBLICO 
                  FROM FAT_PESSOA_JURIDICA FPJ, FAT_CLIENTE FC 
                 WHERE FC.CLIENTE = FPJ.CLIENTE 
                   AND FC.FISJUR  = 'J'
                   AND FC.CLIENTE = :cliente ";

            return this.DbContext.ExecuteScalar<char?>(query, new { cliente = cliente });
        }

        /// <summary>
        /// Shared logger for the request-based methods. The key is Empresa-Revenda-Cliente, so
        /// Empresa 1, Revenda 2 and Cliente 345 give "1-2-345". The caller's transaction is passed
        /// along, so the log entry commits or rolls back with the change.
        /// </summary>
        private static void GravaLogFatPessoaJuridica(FatPessoaJuridicaModel objAnterior, FatPessoaJuridicaRequestModel request, string tipo, IDbTransaction transaction)
        {
            var funcoes = new FuncoesGerais();

            funcoes.GravaLogAlteracao(request.Empresa, request.Revenda, tipo, "FAT_PESSOA_JURIDICA", request.Empresa.ToString() + "-" + request.Revenda.ToString() + "-" + request.Registro.Cliente.ToString(), objAnterior, request.Registro, transaction);
        }

        /// <summary>
        /// Inserts a full row from request.Registro. CONTADOR is computed first and written into
        /// that object, then the row is inserted and an "I" log entry is recorded; the method
        /// returns the affected-row count.
        /// </summary>
        public int CriaRegistroFatPessoaJuridica(FatPessoaJuridicaRequestModel request, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO FAT_PESSOA_JURIDICA (
                    CLIENTE,
                    RAMO_ATIVIDADE,
                    CGC,
                    REGISTRO_JUNTA,
                    DTA_REGISTRO,
                    INSCRICAO_ESTADUAL,
                    INSCRICAO_MUNICIPAL,
                    FATURAMENTO_MENSAL,
                    NUMERO_EMPREGADOS,
                    NUMERO_FILIAIS,
                    CAPITAL_REGISTRADO,
                    CAPITAL_INTEGRALIZADO,
                    CAPITAL_GIRO,
                    TIPO_SEDE,
                    LOCADOR,
                    DDD_LOCADOR,
                    TELEFONE_LOCADOR,
                    VAL_ALUGUEL_PRESTACAO,
                    VAL_IMOVEL,
                    VAL_ESTOQUE,
                    VAL_INSTALACAO,
                    VAL_SEGURO,
                    CIA_SEGURADORA,
                    DTA_FUNDACAO,
                    DN,
                    BC_REDUZ,
                    INCIDE_PIS_ST,
                    INCIDE_COFINS_ST,
                    INCIDE_CSLL,
                    RAMO_ATIVIDADE2,
                    TROCA_FROTA,
                    TAMANHO_FROTA,
                    CONTADOR,
                    EH_ORGAO_PUBLICO,
                    NUMERO_ALVARA,
                    INSCRICAO_SUFRAMA,
                    SUB_RAMO_ATIVIDADE,
                    SUB_RAMO_ATIVIDADE2,
                    VAL_BASE_PCC,
                    VAL_OBJETIVO_VENDA,
                    VAL_DEVOLUCOES,
                    VAL_IMPOSTO_PAGO,
                    CALCULA_PCC_PECAS,
                    NUMERO_DN_MATRIZ,
                    REGIAO,
                    SATELITE,
                    RESPONSAVEL,
                    CODIGO_CNAE,
                    INDICADOR_INSCRICAO_ESTADUAL,
                    CODIGO_DSH,
                    CALCULA_PCC_VEICULOS,
                    PRESTADOR_CAD_PREF_GOIANIA,
                    IND_NAT_RET,
                    DEALER_CODE,
                    EH_EMPRESA_DO_GRUPO,
                    DTA_VAL_SUFRAMA,
                    FAT_AGREGAR_PCC_REINF,
                    DEDUZIR_IR_PRIMEIRA_PARCELA,
                    TIPO_SERV_PREST_GOIANIA)
                    VALUES (
                    :Cliente,
                    :RamoAtividade,
                    :Cgc,
                    :RegistroJunta,
                    :DtaRegistro,
                    :InscricaoEstadual,
                    :InscricaoMunicipal,
                    :FaturamentoMensal,
                    :NumeroEmpregados,
                    :NumeroFiliais,
                    :CapitalRegistrado,
                    :CapitalIntegralizado,
                    :CapitalGiro,
                    :TipoSede,
                    :Locador,
                    :DddLocador,
                    :TelefoneLocador,
                    :ValAluguelPrestacao,
                    :ValImovel,
                    :ValEstoque,
                    :ValInstalacao,
                    :ValSeguro,
                    :CiaSeguradora,
                    :DtaFundacao,
                    :Dn,
                    :BcReduz,
                    :IncidePisSt,
                    :IncideCofinsSt,
                    :IncideCsll,
                    :RamoAtividade2,
                    :TrocaFrota,
                    :TamanhoFrota,
                    :Contador,
                    :EhOrgaoPublico,
                    :NumeroAlvara,
                    :InscricaoSuframa,
                    :SubRamoAtividade,
                    :SubRamoAtividade2,
                    :ValBasePcc,
                    :ValObjetivoVenda,
                    :ValDevolucoes,
                    :ValImpostoPago,
                    :CalculaPccPecas,
                    :NumeroDnMatriz,
                    :Regiao,
                    :Satelite,
                    :Responsavel,
                    :CodigoCnae,
                    :IndicadorInscricaoEstadual,
                    :CodigoDsh,
                    :CalculaPccVeiculos,
                    :PrestadorCadPrefGoiania,
                    :IndNatRet,
                    :DealerCode,
                    :EmpresaGrupo,
                    :DtaValSuframa,
                    :FatAgregarPccReinf,
                    :DeduzirIrPrimeiraParcela,
                    :TipoServPrestGoiania)";
            // Replaces any Contador the caller set with the next number for the same Cgc. If
            // stored counters for that CGC are 0 and 1, it becomes 2. With no rows, MAX is NULL,
            // so NULL+1 is NULL and COALESCE yields 0.
            request.Registro.Contador = this.DbContext.ExecuteScalar<int>(@"SELECT	COALESCE(MAX(CONTADOR)+1, 0) CT
																						FROM	FAT_PESSOA_JURIDICA
																						WHERE	CGC = :Cgc", request.Registro, transaction);

            // Runs after the counter query so the inserted row carries the computed CONTADOR.
            var retorno = DbContext.Execute(query, request.Registro, transaction);
            // An empty model stands as the before image because the row did not exist before.
            GravaLogFatPessoaJuridica(new FatPessoaJuridicaModel(), request, "I", transaction);
            return retorno;
        }

        /// <summary>
        /// Rewrites every column, CLIENTE included, of the row found by :OriginalCliente, so the
        /// client key itself can change. The combined FatPessoaJuridicaUpdateModel supplies the new
        /// values and OriginalCliente from identificadorRegistro.
        /// </summary>
        public int AlteraRegistroFatPessoaJuridica(FatPessoaJuridicaRequestModel request, FatPessoaJuridicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE FAT_PESSOA_JURIDICA SET 
                        CLIENTE = :Cliente,
                        RAMO_ATIVIDADE = :RamoAtividade,
                        CGC = :Cgc,
                        REGISTRO_JUNTA = :RegistroJunta,
                        DTA_REGISTRO = :DtaRegistro,
                        INSCRICAO_ESTADUAL = :InscricaoEstadual,
                        INSCRICAO_MUNICIPAL = :InscricaoMunicipal,
                        FATURAMENTO_MENSAL = :FaturamentoMensal,
                        NUMERO_EMPREGADOS = :NumeroEmpregados,
                        NUMERO_FILIAIS = :NumeroFiliais,
                        CAPITAL_REGISTRADO = :CapitalRegistrado,
                        CAPITAL_INTEGRALIZADO = :CapitalIntegralizado,
                        CAPITAL_GIRO = :CapitalGiro,
                        TIPO_SEDE = :TipoSede,
                        LOCADOR = :Locador,
                        DDD_LOCADOR = :DddLocador,
                        TELEFONE_LOCADOR = :TelefoneLocador,
                        VAL_ALUGUEL_PRESTACAO = :ValAluguelPrestacao,
                        VAL_IMOVEL = :ValImovel,
                        VAL_ESTOQUE = :ValEstoque,
                        VAL_INSTALACAO = :ValInstalacao,
                        VAL_SEGURO = :ValSeguro,
                        CIA_SEGURADORA = :CiaSeguradora,
                        DTA_FUNDACAO = :DtaFundacao,
                        DN = :Dn,
                        BC_REDUZ = :BcReduz,
                        INCIDE_PIS_ST = :IncidePisSt,
                        INCIDE_COFINS_ST = :IncideCofinsSt,
                        INCIDE_CSLL = :IncideCsll,
                        RAMO_ATIVIDADE2 = :RamoAtividade2,
                        TROCA_FROTA = :TrocaFrota,
                        TAMANHO_FROTA = :TamanhoFrota,
                        CONTADOR = :Contador,
                        EH_ORGAO_PUBLICO = :EhOrgaoPublico,
                        NUMERO_ALVARA = :NumeroAlvara,
                        INSCRICAO_SUFRAMA = :InscricaoSuframa,
                        SUB_RAMO_ATIVIDADE = :SubRamoAtividade,
                        SUB_RAMO_ATIVIDADE2 = :SubRamoAtividade2,
                        VAL_BASE_PCC = :ValBasePcc,
                        VAL_OBJETIVO_VENDA = :ValObjetivoVenda,
                        VAL_DEVOLUCOES = :ValDevolucoes,
                        VAL_IMPOSTO_PAGO = :ValImpostoPago,
                        CALCULA_PCC_PECAS = :CalculaPccPecas,
                        NUMERO_DN_MATRIZ = :NumeroDnMatriz,
                        REGIAO = :Regiao,
                        SATELITE = :Satelite,
                        RESPONSAVEL = :Responsavel,
                        CODIGO_CNAE = :CodigoCnae,
                        INDICADOR_INSCRICAO_ESTADUAL = :IndicadorInscricaoEstadual,
                        CODIGO_DSH = :CodigoDsh,
                        CALCULA_PCC_VEICULOS = :CalculaPccVeiculos,
                        PRESTADOR_CAD_PREF_GOIANIA = :PrestadorCadPrefGoiania,
                        IND_NAT_RET = :IndNatRet,
                        DEALER_CODE = :DealerCode,
                        EH_EMPRESA_DO_GRUPO = :EmpresaGrupo,
                        DTA_VAL_SUFRAMA = :DtaValSuframa,
                        FAT_AGREGAR_PCC_REINF = :FatAgregarPccReinf,
                        DEDUZIR_IR_PRIMEIRA_PARCELA = :DeduzirIrPrimeiraParcela,
                        TIPO_SERV_PREST_GOIANIA = :TipoServPrestGoiania
                    WHERE
                        CLIENTE = :OriginalCliente";

            try
            {
                // The before image is read by the original key, before the UPDATE and in the same
                // transaction, because a changed CLIENTE would no longer match after the update.
                var objAnterior = this.ObterPessoaJuridica(identificadorRegistro.Cliente, transaction);
                var retorno = DbContext.Execute(query,
                    new FatPessoaJuridicaUpdateModel(request.Registro, identificadorRegistro),
                    transaction);
                // A log entry is written only when the UPDATE changed a row; when no row matches,
                // the method returns 0 and logs nothing.
                if (retorno > 0)
                {
                    GravaLogFatPessoaJuridica(objAnterior, request, "A", transaction);
                }

                return retorno;
            }
            catch (Exception ex)
            {
                // Wraps any failure in a BeltaroException with code 412; the full text of the
                // original exception, including its stack trace, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'FAT_PESSOA_JURIDICA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", default, 412, "", default);
            }
        }

        /// <summary>
        /// Deletes by request.Registro.Cliente and returns a status message rather than a count: "1
        /// registro(s) excluído(s) com sucesso" when one row goes, a fixed text when none does.
        /// </summary>
        public string ExcluiRegistroFatPessoaJuridica(FatPessoaJuridicaRequestModel request, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = :Cliente";

            try
            {
                // A missing Registro is reported through the return value instead of an exception.
                if (request.Registro == null)
                {
                    return $"Pessoa Jurídica não informada";
                }

                var retorno = DbContext.Execute(query, new { request.Registro.Cliente }, transaction);
                if (retorno > 0)
                {
                    // The before image is the caller's Registro object, not a row re-read from the
                    // database, so the log shows whatever fields the caller filled.
                    GravaLogFatPessoaJuridica(request.Registro, request, "E", transaction);

                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Failures from the DELETE or the log call are rethrown as BeltaroException with
                // code 412, with the full original exception text appended to the message.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'FAT_PESSOA_JURIDICA'." + ex.ToString(), default, 412, "", default);
            }
        }

        /// <summary>
        /// Maps CGC, INSCRICAO_ESTADUAL and DTA_FUNDACAO onto DadosIdentidadeClienteModel's
        /// CnpjCpf, Ierg and DtaNascimento fields, so a legal entity's data fills the same shape as
        /// identity data.
        /// </summary>
        public DadosIdentidadeClienteModel RetornaCpfIergCliente(int cliente)
        {
            var query = @"SELECT 
                        FPJ.CGC AS CnpjCpf,
                        FPJ.INSCRICAO_ESTADUAL AS Ierg,
                        FPJ.DTA_FUNDACAO AS DtaNascimento
                    FROM FAT_PESSOA_JURIDICA FPJ
                    WHERE FPJ.CLIENTE = :Cliente ";
            return this.DbContext.Obter<DadosIdentidadeClienteModel>(query, new { Cliente = cliente });
        }
    }
}
