/*
 * Reads and writes rows of the FAT_PESSOA_FISICA table. SQL column aliases and ":Name" parameters
 * are matched by name to the properties of the model objects passed in or returned. One set of
 * methods handles an eight-column simplified record, and the CRUD region handles the full row.
 * Most writes then record an entry through FuncoesGerais.GravaLogAlteracao with type "I", "A" or
 * "E". Updates and deletes read the stored row first so the log has a before-image. Work goes
 * either through the inherited DbContext, which takes an optional IDbTransaction, or through the
 * Conexao singleton, which some methods use only when no transaction is given.
 */
namespace MelveLin.Faturamento.Modulo
{
  using Geral;
  using DTO.Models.Faturamento;
  using Infra.Modulos;
  using Infra.Interfaces;
  using System;
  using System.Data;
  using Utils;
  using Utils.CNPComponentes;

  public class FatPessoaFisicaModulo : BaseModulo
  {
    #region ' SQL '
    /// <summary>
    /// Shared SELECT for the full row. Each column is aliased to the matching FatPessoaFisicaModel
    /// property, so the mapper fills the model by name. Callers append their own WHERE clause after
    /// the table alias, so the string must keep ending at the FROM clause.
    /// </summary>
    private const string SELECT_FAT_PESSOA_FISICA = @" SELECT CLIENTE Cliente
      , TIPOVIA_CONJUGE TipoviaConjuge
      , CPF Cpf
      , CONTADOR Contador
      , IDENTIDADE Identidade
      , INSCRICAO_ESTADUAL InscricaoEstadual
      , ORGAO_EXPEDIDOR_ID OrgaoExpedidorId
      , SEXO Sexo
      , NACIONALIDADE Nacionalidade
      , NOME_MAE NomeMae
      , NOME_PAI NomePai
      , ESTADO_CIVIL EstadoCivil
      , DTA_CASAMENTO DtaCasamento
      , QTD_DEPENDENTES QtdDependentes
      , TIPO_RESIDENCIA TipoResidencia
      , TEMPO_RESIDENCIA TempoResidencia
      , VAL_ALUGUEL_PRESTACAO ValAluguelPrestacao
      , VAL_RENDA_MENSAL ValRendaMensal
      , DIA_RENDA DiaRenda
      , VAL_RENDA_CONJUGE ValRendaConjuge
      , DIA_RENDA_CONJUGE DiaRendaConjuge
      , VAL_RENDA_OUTRA ValRendaOutra
      , DIA_RENDA_OUTRA DiaRendaOutra
      , FONTE_RENDA_OUTRA FonteRendaOutra
      , EMPREGO_ATUAL EmpregoAtual
      , DTA_ADMISSAO DtaAdmissao
      , PROFISSAO Profissao
      , CARGO Cargo
      , DDD_COMERCIAL DddComercial
      , TELEFONE_COMERCIAL TelefoneComercial
      , CPF_CONJUGE CpfConjuge
      , NOME_CONJUGE NomeConjuge
      , DTA_NASCIMENTO_CONJUGE DtaNascimentoConjuge
      , NACIONALIDADE_CONJUGE NacionalidadeConjuge
      , IDENTIDADE_CONJUGE IdentidadeConjuge
      , IDENTIDADE_CONJUGE_EXPEDIDOR IdentidadeConjugeExpedidor
      , NOME_MAE_CONJUGE NomeMaeConjuge
      , NOME_PAI_CONJUGE NomePaiConjuge
      , LOGRADOURO_COMERCIAL_CONJUGE LogradouroComercialConjuge
      , COMPLEMENTO_COMERCIAL_CONJUGE ComplementoComercialConjuge
      , BAIRRO_COMERCIAL_CONJUGE BairroComercialConjuge
      , CIDADE_COMERCIAL_CONJUGE CidadeComercialConjuge
      , UF_COMERCIAL_CONJUGE UfComercialConjuge
      , DDD_COMERCIAL_CONJUGE DddComercialConjuge
      , TELEFONE_COMERCIAL_CONJUGE TelefoneComercialConjuge
      , RAMAL_COMERCIAL_CONJUGE RamalComercialConjuge
      , DDD_CELULAR_CONJUGE DddCelularConjuge
      , CELULAR_CONJUGE CelularConjuge
      , EMPRESA_CONJUGE EmpresaConjuge
      , CARGO_CONJUGE CargoConjuge
      , PROFISSAO_CONJUGE ProfissaoConjuge
      , OUTRAS_RENDAS_CONJUGE OutrasRendasConjuge
      , VAL_COTAS_SOCIEDADE ValCotasSociedade
      , DTA_NASCIMENTO DtaNascimento
      , PASSATEMPO Passatempo
      , CLUBE Clube
      , TRATAMENTO_PESSOA TratamentoPessoa
      , CARTEIRA_HABILITACAO CarteiraHabilitacao
      , RAMO_ATIVIDADE RamoAtividade
      , SUB_RAMO_ATIVIDADE SubRamoAtividade
      , FORMACAO_ACADEMICA FormacaoAcademica
      , CARTEIRA_HABILITACAO_CONJ CarteiraHabilitacaoConj
      , OCUPACAO Ocupacao
      , RAMAL_COMERCIAL RamalComercial
      , CARTEIRA_HABILITACAO_VALIDADE CarteiraHabilitacaoValidade
      , INSCRICAO_MUNICIPAL InscricaoMunicipal
      , LOGRADOURO_EMPREGO_ATUAL LogradouroEmpregoAtual
      , EMPREGO_ANTERIOR EmpregoAnterior
      , LOGRADOURO_EMPREGO_ANTERIOR LogradouroEmpregoAnterior
      , EMPREGO2_ANTERIOR Emprego2Anterior
      , LOGRADOURO_EMPREGO2_ANTERIOR LogradouroEmprego2Anterior
      , CARTEIRA_HABILITACAO_CATEG CarteiraHabilitacaoCateg
      , PRESTADOR_CAD_PREF_GOIANIA PrestadorCadPrefGoiania
      , PCD Pcd
      , COMERCIAL_ACEITA_CONTATO ComercialAceitaContato
      , COMERCIAL_ACEITA_PESQUISA ComercialAceitaPesquisa
      , TIPO_SERV_PREST_GOIANIA TipoServPrestGoiania
      FROM FAT_PESSOA_FISICA FatPessoaFisica ";
    #endregion
    
    /// <summary>
    /// Chains to the other constructor with a null context. What BaseModulo does with null is
    /// decided there.
    /// </summary>
    public FatPessoaFisicaModulo() : this(null) { }

    public FatPessoaFisicaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

    ///<summary>Insere um registro (Pessoa Física Simplificado)</summary>
    ///<param name="PessoaFisicaSimplificado">Dados a serem inseridos</param>
    public void PostPessoaFisicaSimplificado(FatPessoaFisicaSimplificado PessoaFisicaSimplificado, IDbTransaction transaction = null)
    {
      // Any failure, including one from the log call, is rethrown as a plain Exception that
      // carries only the original message text.
      try
      {
        // The parameters are bound by name from PessoaFisicaSimplificado's properties, so ":CPF"
        // needs a property spelled CPF, not Cpf.
        var sql = @"INSERT INTO FAT_PESSOA_FISICA ( CLIENTE,  CPF,  IDENTIDADE,  CARTEIRA_HABILITACAO, PROFISSAO,  CONTADOR,  DTA_NASCIMENTO, ESTADO_CIVIL)
                                                   VALUES (:Cliente, :CPF, :Identidade, :CarteiraHabilitacao, :Profissao, :Contador, :DtaNascimento, :EstadoCivil)";

        // With no transaction the insert runs through the Conexao singleton. Otherwise it runs
        // through DbContext inside the caller's transaction, so it commits or rolls back with the
        // caller's other work.
        if(transaction is null) 
        Conexao.GetInstance().ManipulasiData(sql, PessoaFisicaSimplificado);
        else 
        DbContext.Execute(sql, PessoaFisicaSimplificado, transaction);

        // Logged as an insert with the same object as both before and after images. The log call
        // gets a null transaction, so it is not part of the caller's transaction.
        new FuncoesGerais().GravaLogAlteracao(1, 1, "I", "FAT_PESSOA_FISICA", PessoaFisicaSimplificado.Cliente.ToString(), PessoaFisicaSimplificado, PessoaFisicaSimplificado, null);
      }
      catch (Exception e)
      {
        throw new Exception("Falha ao inserir Pessoa Fisica Simplificado. " + e.Message);
      }
    }

    ///<summary>Busca os registros</summary>
    ///<param name="cliente">Cliente que deseja buscar</param>
    public FatPessoaFisicaSimplificado ObterPessoaFisicaSimplificado(int cliente, IDbTransaction transaction = null)
    {
      // Aliases match FatPessoaFisicaSimplificado's properties, and CPF keeps its upper-case alias
      // to match the property CPF. Passing the caller's transaction lets the read see that
      // transaction's own uncommitted changes.
      var sql = @"select CLIENTE Cliente,
                               CPF CPF, 
                               IDENTIDADE Identidade, 
                               CARTEIRA_HABILITACAO CarteiraHabilitacao, 
                               PROFISSAO Profissao, 
                               CONTADOR Contador, 
                               DTA_NASCIMENTO DtaNascimento, 
                               ESTADO_CIVIL EstadoCivil
                          from FAT_PESSOA_FISICA
                         where CLIENTE = :cliente";

      return DbContext.Obter<FatPessoaFisicaSimplificado>(sql, new { cliente }, transaction);
    }

    ///<summary>Busca os registros</summary>
    ///<param name="cpf">Cpf do cliente que deseja buscar</param>
    public int ObterCliente(string cpf)
    {
      // The query limits nothing but CPF. CriaRegistroFatPessoaFisica numbers rows sharing a CPF
      // by CONTADOR, so a CPF can match more than one row. The value returned then depends on how
      // ObterScalar picks it.
      var sql = @"select CLIENTE Cliente
                          from FAT_PESSOA_FISICA
                         where CPF = :cpf";

      // The text is converted to a number before binding, so the match is numeric. For example
      // "01234567890" is sent as 1234567890. A null or non-digit string throws from long.Parse
      // before any query runs.
      return DbContext.ObterScalar<int>(sql, new { cpf = long.Parse(cpf) });
    }

    ///<summary>Atualiza um registro (Pessoa Física Simplificado)</summary>
    ///<param name="PessoaFisicaSimplificado">Dados a serem atualizados</param>
    public void UpdatePessoaFisicaSimplificado(FatPessoaFisicaSimplificado PessoaFisicaSimplificado, IDbTransaction transaction = null)
    {
      // The before-image for the log is read first, in the same transaction, because after the
      // update the old values are gone.
      var objAnterior = ObterPessoaFisicaSimplificado(PessoaFisicaSimplificado.Cliente, transaction);

      // Builds the SET list from the fields that are filled, so empty fields keep their stored
      // values. CONTADOR is added without a leading comma and the rest with one.
      var sql = @"update FAT_PESSOA_FISICA set ";
      // A Contador of 0 still counts as set and is written. A negative value sets the column to
      // itself, so it keeps its stored value and the list stays valid.
      sql += PessoaFisicaSimplificado.Contador >= 0                         ? "  CONTADOR = :Contador " : "  CONTADOR = CONTADOR ";
      // Only column names vary in the built SQL. The values still go in as bound parameters.
      // Example: Contador 2, CPF filled, Identidade "", DtaNascimento null, others filled gives
      // "CONTADOR = :Contador , CPF = :CPF , CARTEIRA_HABILITACAO = ..., PROFISSAO = ...,
      // ESTADO_CIVIL = ... where CLIENTE = :Cliente".
      sql += CNPUtils.PreenchidoCampoLong(PessoaFisicaSimplificado.CPF)     ? ", CPF = :CPF " : "";
      // IsNullOrEmpty lets a whitespace-only Identidade through, so it is written.
      sql += !string.IsNullOrEmpty(PessoaFisicaSimplificado.Identidade)     ? ", IDENTIDADE = :Identidade " : "";
      sql += CNPUtils.PreenchidoCampoLong(PessoaFisicaSimplificado.CarteiraHabilitacao) ? ", CARTEIRA_HABILITACAO = :CarteiraHabilitacao " : "";
      sql += CNPUtils.PreenchidoCampoInt(PessoaFisicaSimplificado.Profissao)   ? ", PROFISSAO = :Profissao " : "";
      sql += PessoaFisicaSimplificado.DtaNascimento.HasValue                   ? ", DTA_NASCIMENTO = :DtaNascimento " : "";
      sql += CNPUtils.PreenchidoCampoInt(PessoaFisicaSimplificado.EstadoCivil) ? ", ESTADO_CIVIL = :EstadoCivil " : "";
      // The row is chosen by the Cliente property of the same object that supplies the new values.
      sql += " where CLIENTE = :Cliente";

      DbContext.Execute(sql, PessoaFisicaSimplificado, transaction);

      // Logged with the stored row read above and the incoming object. Like the insert, the log
      // call is given no transaction.
      new FuncoesGerais().GravaLogAlteracao(1, 1, "A", "FAT_PESSOA_FISICA", PessoaFisicaSimplificado.Cliente.ToString(), objAnterior, PessoaFisicaSimplificado, null);
    }

    ///<summary>Delete Pessoa Física Simplificado</summary>
    ///<param name="cliente">Cliente a ser deletado</param>
    public void DeletePessoaFisicaSimplificado(int cliente, IDbTransaction transaction = null)
    {
      // The before-image is the full FatPessoaFisicaModel, not the simplified record, and is read
      // before the DELETE removes it.
      var objAnterior = ObterPessoaFisica(cliente, transaction);

      var sql = @"DELETE FROM FAT_PESSOA_FISICA 
                         where CLIENTE = :cliente";

      DbContext.Execute(sql, new { cliente }, transaction);

      // The removed row serves as both before and after image for the "E" entry.
      new FuncoesGerais().GravaLogAlteracao(1, 1, "E", "FAT_PESSOA_FISICA", cliente.ToString(), objAnterior, objAnterior, null);
    }

    /// <summary>
    /// Loads the full row through the shared SELECT.
    /// </summary>
    public FatPessoaFisicaModel ObterPessoaFisica(int cliente, IDbTransaction transaction = null)
    {
      // The int is formatted straight into the SQL text, so the clause holds only digits and a
      // possible minus sign.
      string sql = $"{SELECT_FAT_PESSOA_FISICA} WHERE CLIENTE = {cliente}";
      // Without a transaction the read goes through the Conexao singleton. With one it goes
      // through DbContext, so Update and Delete, which pass their transaction, see rows changed
      // earlier in that transaction.
      if(transaction is null)
        return Conexao.GetInstance().Obter<FatPessoaFisicaModel>(sql);

      return DbContext.Obter<FatPessoaFisicaModel>(sql, null, transaction);
    }

    ///<summary>Busca se existe Pessoa Física</summary>
    ///<param name="cliente">Busca por Cliente</param>
    public bool ExistePessoaFisica(int cliente)
    {
      // count(0) counts matching rows. Any count above zero means the client has a row. This
      // always runs through the Conexao singleton, outside any transaction.
      var sql = $@"select count(0) FROM FAT_PESSOA_FISICA WHERE CLIENTE = {cliente}";
      return Conexao.GetInstance().GetScalar<int>(sql) > 0;
    }

    ///<summary>Retorna uma Pessoa Física</summary>
    ///<param name="cliente">Busca por Código</param>
    public FatPessoaFisicaModel RetornaPessoaFisica(int cliente)
    {
      // Same full-row query as ObterPessoaFisica, but the client is a bound parameter and the call
      // always uses DbContext with no transaction.
      var sql = SELECT_FAT_PESSOA_FISICA + @" WHERE CLIENTE = :cliente ";

      return DbContext.Obter<FatPessoaFisicaModel>(sql, new { cliente });
    }

    ///<summary>Retorna o maior número do contador para pessoas físicas com CPF 0</summary>
    public int ObterContadorPessoaFisicaCpfZerado()
    {
      // Returns the next counter for rows whose CPF is 0, not the current maximum. With counters
      // 1, 2 and 5 it gives 6. With no such rows MAX is null, coalesce turns it into 0, and the
      // result is 1.
      var sql = @"select coalesce(max(CONTADOR), 0) + 1
						      from FAT_PESSOA_FISICA
							 where CPF = 0 ";

      return DbContext.ObterScalar<int>(sql);
    }

    ///<summary>
    ///Metodo para efetuar Busca no banco de Dados pelas Informações
    ///</summary>
    ///<param name='identificadorRegistro'>Identificador para busca no banco de dados</param>
    public DocumentoTelefoneModel ObterDocumentoTelefone(FatPessoaFisicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
      var sql = @"SELECT 
						CPF Cpf, 
						IDENTIDADE Identidade, 
						ORGAO_EXPEDIDOR_ID OrgaoExpedidorId,
						DDD_COMERCIAL DddComercial, 
						TELEFONE_COMERCIAL TelefoneComercial 
					FROM FAT_PESSOA_FISICA 
					WHERE 
						CLIENTE = :Cliente";

      // :Cliente is bound from identificadorRegistro's Cliente property. Its other properties are
      // ignored.
      return DbContext.Obter<DocumentoTelefoneModel>(sql, identificadorRegistro, transaction);
    }

    public DateTime? ObterDataNascimento(int cliente)
    {
      // Typed as DateTime? so a null DTA_NASCIMENTO can come back as null.
      return DbContext.ObterScalar<DateTime?>(" SELECT DTA_NASCIMENTO FROM FAT_PESSOA_FISICA WHERE CLIENTE = :cliente ", new { cliente });
    }

    public void AtualizaSexoCliente(char sexo, int cliente)
    {
      // Updates only SEXO, using the DbContext outside any transaction, and writes no change-log
      // entry.
      DbContext.Execute(@" UPDATE FAT_PESSOA_FISICA 
                  SET SEXO = :sexo
                WHERE CLIENTE = :cliente ", new { sexo, cliente });
    }

    #region ' CRUD '
    /// <summary>
    /// The log key joins company, dealer and client with hyphens, so Empresa 1, Revenda 2, Cliente
    /// 345 gives "1-2-345". Unlike the simplified methods, company and dealer come from the request
    /// and the log call joins the caller's transaction.
    /// </summary>
    private static void GravaLogFatPessoaFisica(FatPessoaFisicaModel objAnterior, FatPessoaFisicaRequestModel request, string tipo, IDbTransaction transaction)
      => new FuncoesGerais().GravaLogAlteracao(request.Empresa, request.Revenda, tipo, "FAT_PESSOA_FISICA", $"{request.Empresa}-{request.Revenda}-{request.Registro.Cliente}", objAnterior, request.Registro, transaction);

    ///<summary>
    ///Metodo para efetuar Inserção no banco de Dados do registros
    ///</summary>
    public int CriaRegistroFatPessoaFisica(FatPessoaFisicaRequestModel request, IDbTransaction transaction = null)
    {
      // Every column in the shared SELECT is inserted, bound by name from request.Registro. A
      // column added to the table needs matching entries in this list, the SELECT and the UPDATE
      // below.
      var sql = @"INSERT INTO FAT_PESSOA_FISICA (
					CLIENTE,
					TIPOVIA_CONJUGE,
					CPF,
					CONTADOR,
					IDENTIDADE,
					INSCRICAO_ESTADUAL,
					ORGAO_EXPEDIDOR_ID,
					SEXO,
					NACIONALIDADE,
					NOME_MAE,
					NOME_PAI,
					ESTADO_CIVIL,
					DTA_CASAMENTO,
					QTD_DEPENDENTES,
					TIPO_RESIDENCIA,
					TEMPO_RESIDENCIA,
					VAL_ALUGUEL_PRESTACAO,
					VAL_RENDA_MENSAL,
					DIA_RENDA,
					VAL_RENDA_CONJUGE,
					DIA_RENDA_CONJUGE,
					VAL_RENDA_OUTRA,
					DIA_RENDA_OUTRA,
					FONTE_RENDA_OUTRA,
					EMPREGO_ATUAL,
					DTA_ADMISSAO,
					PROFISSAO,
					CARGO,
					DDD_COMERCIAL,
					TELEFONE_COMERCIAL,
					CPF_CONJUGE,
					NOME_CONJUGE,
					DTA_NASCIMENTO_CONJUGE,
					NACIONALIDADE_CONJUGE,
					IDENTIDADE_CONJUGE,
					IDENTIDADE_CONJUGE_EXPEDIDOR,
					NOME_MAE_CONJUGE,
					NOME_PAI_CONJUGE,
					LOGRADOURO_COMERCIAL_CONJUGE,
					COMPLEMENTO_COMERCIAL_CONJUGE,
					BAIRRO_COMERCIAL_CONJUGE,
					CIDADE_COMERCIAL_CONJUGE,
					UF_COMERCIAL_CONJUGE,
					DDD_COMERCIAL_CONJUGE,
					TELEFONE_COMERCIAL_CONJUGE,
					RAMAL_COMERCIAL_CONJUGE,
					DDD_CELULAR_CONJUGE,
					CELULAR_CONJUGE,
					EMPRESA_CONJUGE,
					CARGO_CONJUGE,
					PROFISSAO_CONJUGE,
					OUTRAS_RENDAS_CONJUGE,
					VAL_COTAS_SOCIEDADE,
					DTA_NASCIMENTO,
					PASSATEMPO,
					CLUBE,
					TRATAMENTO_PESSOA,
					CARTEIRA_HABILITACAO,
					RAMO_ATIVIDADE,
					SUB_RAMO_ATIVIDADE,
					FORMACAO_ACADEMICA,
					CARTEIRA_HABILITACAO_CONJ,
					OCUPACAO,
					RAMAL_COMERCIAL,
					CARTEIRA_HABILITACAO_VALIDADE,
					INSCRICAO_MUNICIPAL,
					LOGRADOURO_EMPREGO_ATUAL,
					EMPREGO_ANTERIOR,
					LOGRADOURO_EMPREGO_ANTERIOR,
					EMPREGO2_ANTERIOR,
					LOGRADOURO_EMPREGO2_ANTERIOR,
					CARTEIRA_HABILITACAO_CATEG,
					PRESTADOR_CAD_PREF_GOIANIA,
					PCD,
					COMERCIAL_ACEITA_CONTATO,
					COMERCIAL_ACEITA_PESQUISA,
					TIPO_SERV_PREST_GOIANIA)
					VALUES (
					:Cliente,
					:TipoviaConjuge,
					:Cpf,
					:Contador,
					:Identidade,
					:InscricaoEstadual,
					:OrgaoExpedidorId,
					:Sexo,
					:Nacionalidade,
					:NomeMae,
					:NomePai,
					:EstadoCivil,
					:DtaCasamento,
					:QtdDependentes,
					:TipoResidencia,
					:TempoResidencia,
					:ValAluguelPrestacao,
					:ValRendaMensal,
					:DiaRenda,
					:ValRendaConjuge,
					:DiaRendaConjuge,
					:ValRendaOutra,
					:DiaRendaOutra,
					:FonteRendaOutra,
					:EmpregoAtual,
					:DtaAdmissao,
					:Profissao,
					:Cargo,
					:DddComercial,
					:TelefoneComercial,
					:CpfConjuge,
					:NomeConjuge,
					:DtaNascimentoConjuge,
					:NacionalidadeConjuge,
					:IdentidadeConjuge,
					:IdentidadeConjugeExpedidor,
					:NomeMaeConjuge,
					:NomePaiConjuge,
					:LogradouroComercialConjuge,
					:ComplementoComercialConjuge,
					:BairroComercialConjuge,
					:CidadeComercialConjuge,
					:UfComercialConjuge,
					:DddComercialConjuge,
					:TelefoneComercialConjuge,
					:RamalComercialConjuge,
					:DddCelularConjuge,
					:CelularConjuge,
					:EmpresaConjuge,
					:CargoConjuge,
					:ProfissaoConjuge,
					:OutrasRendasConjuge,
					:ValCotasSociedade,
					:DtaNascimento,
					:Passatempo,
					:Clube,
					:TratamentoPessoa,
					:CarteiraHabilitacao,
					:RamoAtividade,
					:SubRamoAtividade,
					:FormacaoAcademica,
					:CarteiraHabilitacaoConj,
					:Ocupacao,
					:RamalComercial,
					:CarteiraHabilitacaoValidade,
					:InscricaoMunicipal,
					:LogradouroEmpregoAtual,
					:EmpregoAnterior,
					:LogradouroEmpregoAnterior,
					:Emprego2Anterior,
					:LogradouroEmprego2Anterior,
					:CarteiraHabilitacaoCateg,
					:PrestadorCadPrefGoiania,
					:Pcd,
					:ComercialAceitaContato,
					:ComercialAceitaPesquisa,
					:TipoServPrestGoiania)";

      // CONTADOR is computed here and overwrites whatever the caller set. It is one more than the
      // highest counter already stored for the same CPF. The first row for a CPF gets 0, because
      // MAX is null and COALESCE returns 0. With counters 0 and 1 stored it gets 2. The read runs
      // in the caller's transaction before the insert.
      request.Registro.Contador = DbContext.ExecuteScalar<int>(@"SELECT	COALESCE(MAX(CONTADOR)+1, 0) CT
																FROM	FAT_PESSOA_FISICA
																WHERE	CPF = :Cpf", request.Registro, transaction);

      // Returns the affected-row count from Execute, not the counter.
      int retorno = DbContext.Execute(sql, request.Registro, transaction);

      // An empty model stands for the before-image of an insert.
      GravaLogFatPessoaFisica(new FatPessoaFisicaModel(), request, "I", transaction);

      return retorno;
    }

    ///<summary>
    ///Metodo para efetuar alteração no banco de Dados do registros
    ///</summary>
    ///<param name='identificadorRegistro'>Identificador para busca no banco de dados</param> 
    public int AlteraRegistroFatPessoaFisica(FatPessoaFisicaRequestModel request, FatPessoaFisicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
      // Every column is overwritten from request.Registro, including CONTADOR, which is not
      // recomputed here. CLIENTE itself can change, because the row is found by :OriginalCliente.
      // That parameter has to come from the FatPessoaFisicaUpdateModel built from the new values
      // and identificadorRegistro.
      var sql = @"UPDATE FAT_PESSOA_FISICA SET 
						CLIENTE = :Cliente,
						TIPOVIA_CONJUGE = :TipoviaConjuge,
						CPF = :Cpf,
						CONTADOR = :Contador,
						IDENTIDADE = :Identidade,
						INSCRICAO_ESTADUAL = :InscricaoEstadual,
						ORGAO_EXPEDIDOR_ID = :OrgaoExpedidorId,
						SEXO = :Sexo,
						NACIONALIDADE = :Nacionalidade,
						NOME_MAE = :NomeMae,
						NOME_PAI = :NomePai,
						ESTADO_CIVIL = :EstadoCivil,
						DTA_CASAMENTO = :DtaCasamento,
						QTD_DEPENDENTES = :QtdDependentes,
						TIPO_RESIDENCIA = :TipoResidencia,
						TEMPO_RESIDENCIA = :TempoResidencia,
						VAL_ALUGUEL_PRESTACAO = :ValAluguelPrestacao,
						VAL_RENDA_MENSAL = :ValRendaMensal,
						DIA_RENDA = :DiaRenda,
						VAL_RENDA_CONJUGE = :ValRendaConjuge,
						DIA_RENDA_CONJUGE = :DiaRendaConjuge,
						VAL_RENDA_OUTRA = :ValRendaOutra,
						DIA_RENDA_OUTRA = :DiaRendaOutra,
						FONTE_RENDA_OUTRA = :FonteRendaOutra,
						EMPREGO_ATUAL = :EmpregoAtual,
						DTA_ADMISSAO = :DtaAdmissao,
						PROFISSAO = :Profissao,
						CARGO = :Cargo,
						DDD_COMERCIAL = :DddComercial,
						TELEFONE_COMERCIAL = :TelefoneComercial,
						CPF_CONJUGE = :CpfConjuge,
						NOME_CONJUGE = :NomeConjuge,
						DTA_NASCIMENTO_CONJUGE = :DtaNascimentoConjuge,
						NACIONALIDADE_CONJUGE = :NacionalidadeConjuge,
						IDENTIDADE_CONJUGE = :IdentidadeConjuge,
						IDENTIDADE_CONJUGE_EXPEDIDOR = :IdentidadeConjugeExpedidor,
						NOME_MAE_CONJUGE = :NomeMaeConjuge,
						NOME_PAI_CONJUGE = :NomePaiConjuge,
						LOGRADOURO_COMERCIAL_CONJUGE = :LogradouroComercialConjuge,
						COMPLEMENTO_COMERCIAL_CONJUGE = :ComplementoComercialConjuge,
						BAIRRO_COMERCIAL_CONJUGE = :BairroComercialConjuge,
						CIDADE_COMERCIAL_CONJUGE = :CidadeComercialConjuge,
						UF_COMERCIAL_CONJUGE = :UfComercialConjuge,
						DDD_COMERCIAL_CONJUGE = :DddComercialConjuge,
						TELEFONE_COMERCIAL_CONJUGE = :TelefoneComercialConjuge,
						RAMAL_COMERCIAL_CONJUGE = :RamalComercialConjuge,
						DDD_CELULAR_CONJUGE = :DddCelularConjuge,
						CELULAR_CONJUGE = :CelularConjuge,
						EMPRESA_CONJUGE = :EmpresaConjuge,
						CARGO_CONJUGE = :CargoConjuge,
						PROFISSAO_CONJUGE = :ProfissaoConjuge,
						OUTRAS_RENDAS_CONJUGE = :OutrasRendasConjuge,
						VAL_COTAS_SOCIEDADE = :ValCotasSociedade,
						DTA_NASCIMENTO = :DtaNascimento,
						PASSATEMPO = :Passatempo,
						CLUBE = :Clube,
						TRATAMENTO_PESSOA = :TratamentoPessoa,
						CARTEIRA_HABILITACAO = :CarteiraHabilitacao,
						RAMO_ATIVIDADE = :RamoAtividade,
						SUB_RAMO_ATIVIDADE = :SubRamoAtividade,
						FORMACAO_ACADEMICA = :FormacaoAcademica,
						CARTEIRA_HABILITACAO_CONJ = :CarteiraHabilitacaoConj,
						OCUPACAO = :Ocupacao,
						RAMAL_COMERCIAL = :RamalComercial,
						CARTEIRA_HABILITACAO_VALIDADE = :CarteiraHabilitacaoValidade,
						INSCRICAO_MUNICIPAL = :InscricaoMunicipal,
						LOGRADOURO_EMPREGO_ATUAL = :LogradouroEmpregoAtual,
						EMPREGO_ANTERIOR = :EmpregoAnterior,
						LOGRADOURO_EMPREGO_ANTERIOR = :LogradouroEmpregoAnterior,
						EMPREGO2_ANTERIOR = :Emprego2Anterior,
						LOGRADOURO_EMPREGO2_ANTERIOR = :LogradouroEmprego2Anterior,
						CARTEIRA_HABILITACAO_CATEG = :CarteiraHabilitacaoCateg,
						PRESTADOR_CAD_PREF_GOIANIA = :PrestadorCadPrefGoiania,
						PCD = :Pcd,
						COMERCIAL_ACEITA_CONTATO = :ComercialAceitaContato,
						COMERCIAL_ACEITA_PESQUISA = :ComercialAceitaPesquisa,
						TIPO_SERV_PREST_GOIANIA = :TipoServPrestGoiania
					WHERE
						CLIENTE = :OriginalCliente";

      try
      {
        // The before-image is read before the update, within the same transaction, using the
        // original client key.
        FatPessoaFisicaModel registro = ObterPessoaFisica(identificadorRegistro.Cliente, transaction);
        int retorno = DbContext.Execute(sql, new FatPessoaFisicaUpdateModel(request.Registro, identificadorRegistro), transaction);

        // No row matched, so nothing changed and no log entry is written. The zero is still
        // returned.
        if(retorno > 0)
          GravaLogFatPessoaFisica(registro, request, "A", transaction);

        return retorno;
      }
      catch(Exception e)
      {
        // Any failure in the read, update or log is rethrown as BeltaroException with status 412.
        // The full text of the original exception is appended to the message.
        throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela '" + "FAT_PESSOA_FISICA" + "'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "");
      }
    }

    ///<summary>
    ///Metodo para efetuar exclusão no banco de Dados do registros a partir de uma chave passada.
    ///</summary>
    ///<param name='request'>Registro a ser excluído.</param>
    public string ExcluiRegistroFatPessoaFisica(FatPessoaFisicaRequestModel request, IDbTransaction transaction = null)
    {
      // Only the client key is needed. The rest of request.Registro is used just as the log's
      // before-image.
      var sql = @"DELETE FROM FAT_PESSOA_FISICA WHERE CLIENTE = :Cliente";

      try
      {
        // A missing record returns a message instead of throwing and touches no data. A null
        // request still throws inside the try and is rewrapped below.
        if(request.Registro is null)
          return "Pessoa Física não informada";

        var retorno = DbContext.Execute(sql, new { request.Registro.Cliente }, transaction);

        if(retorno > 0)
        {
          // The before-image is the caller's record, not a row read from the database.
          GravaLogFatPessoaFisica(request.Registro, request, "E", transaction);
          // The result is a message rather than a count. One deleted row gives "1 registro(s)
          // excluído(s) com sucesso".
          return retorno.ToString() + " registro(s) excluído(s) com sucesso";
        }

        return "Nenhum registro foi excluído.";
      }
      catch(Exception e)
      {
        // Failures are wrapped in BeltaroException with status 412 and the original exception text
        // appended.
        throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela '" + "FAT_PESSOA_FISICA" + "'." + e.ToString(), null, 412, "");
      }
    }

    public DadosIdentidadeClienteModel RetornaCpfIergCliente(int cliente)
    {
      // CPF is returned under the alias CnpjCpf and IDENTIDADE under Ierg, to match the property
      // names of DadosIdentidadeClienteModel.
      var sql = @"SELECT 
							FPF.CPF AS CnpjCpf,
							FPF.IDENTIDADE AS Ierg,
							FPF.DTA_NASCIMENTO AS DtaNascimento
						FROM FAT_PESSOA_FISICA FPF
                  where FPF.CLIENTE = :cliente ";

      return DbContext.Obter<DadosIdentidadeClienteModel>(sql, new { cliente });
    }

    #endregion

  }
}
