/*
 * Reads, matches and updates customer records held in FAT_CLIENTE and its individual
 * (FAT_PESSOA_FISICA) and company (FAT_PESSOA_JURIDICA) companion tables. Most lookups build SQL
 * with named colon parameters and run it through DbContext or a Conexao instance, returning one
 * model, a scalar customer id or a column dictionary. The two Atualizar methods each open their
 * own Conexao transaction, choose INSERT or UPDATE by probing for an existing row, and then run
 * the mandatory-field check before committing, so a failed check rolls the write back. Every
 * mandatory-field check goes through VerificarCamposObrigatorios, which uses reflection
 * (ObterValorDaPropriedade) to match configured column names to object properties.
 */
namespace MelveLin.Faturamento.Modulo
{
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Seguranca;
    using MelveLin.DTO.Models.Telefonia;
    using MelveLin.DTO.Requests;
    using MelveLin.DTO.Requests.Faturamento;
    using MelveLin.DTO.Responses.Faturamento;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Utils.Model;
    using Microsoft.IdentityModel.Tokens;
    using RestSharp.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Dynamic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Busca os dados de um cadastro de cliente com base no ID do cliente.
        /// </summary>
        public AtualizarDadosClienteModel ObterDadosClienteAnterior(int Cliente, IDbTransaction dbTransaction = null)
        {
            // Each column is aliased to a property name of AtualizarDadosClienteModel, so adding a
            // column to the model also needs a matching alias here.
            var SQL = @"select CLIENTE as Cliente
                                  ,NOME as Nome 
                                  ,FISJUR as Fisjur 
                                  ,CLIFOR as Clifor 
                                  ,TIPOCLI as Tipocli 
                                  ,TIPOVIA_ENTREGA as TipoviaEntrega 
                                  ,TIPOVIA_COBRANCA as TipoviaCobranca 
                                  ,CATEGORIA as Categoria 
                                  ,PRODUTOR_RURAL as ProdutorRural 
                                  ,LOGRADOURO_ENTREGA as LogradouroEntrega 
                                  ,COMPLEMENTO_ENTREGA as ComplementoEntrega 
                                  ,BAIRRO_ENTREGA as BairroEntrega 
                                  ,MUNICIPIO_ENTREGA as MunicipioEntrega 
                                  ,UF_ENTREGA as UfEntrega 
                                  ,LOGRADOURO_COBRANCA as LogradouroCobranca 
                                  ,COMPLEMENTO_COBRANCA as ComplementoCobranca 
                                  ,BAIRRO_COBRANCA as BairroCobranca 
                                  ,MUNICIPIO_COBRANCA as MunicipioCobranca 
                                  ,UF_COBRANCA as UfCobranca 
                                  ,ENDERECO_MALA as EnderecoMala 
                                  ,ENDERECO_COBRANCA as EnderecoCobranca 
                                  ,TELEFONE as Telefone 
                                  ,BLOQUEIO_CREDITO as BloqueioCredito 
                                  ,CELULAR as Celular 
                                  ,DDD_TELEFONE as DddTelefone 
                                  ,DTA_ULTIMA_FATURA as DtaUltimaFatura 
                                  ,E_MAIL_TRABALHO as EmailTrabalho 
                                  ,E_MAIL_CASA as EmailCasa 
                                  ,FAX as Fax 
                                  ,DDD_CELULAR as DddCelular 
                                  ,FANTASIA as Fantasia 
                                  ,VAL_ULTIMA_FATURA as ValUltimaFatura 
                                  ,LIMITE_CREDITO as LimiteCredito 
                                  ,RECEBE_EMAIL as RecebeEmail 
                                  ,REGIAO as Regiao 
                                  ,CALCULA_ICMRET_VENDA_DE as CalculaIcmretVendaDe 
                                  ,DDD_FAX as DddFax 
                                  ,DTA_ULTIMA_ALTERACAO as DtaUltimaAlteracao 
                                  ,CLIENTE_ESTRANGEIRO as ClienteEstrangeiro 
                                  ,CODIGO_PAIS as CodigoPais 
                                  ,NOME_PAIS as NomePais 
                                  ,ACEITA_CONTATADO as AceitaContatado 
                                  ,GRUPO_CLIENTE as GrupoCliente 
                                  ,ACEITA_SMS as AceitaSms 
                                  ,FONE_PRINCIPAL as FonePrincipal 
                                  ,PROCON as Procon 
                                  ,TWITTER as Twitter 
                                  ,FACEBOOK as Facebook 
                                  ,CADEIRANTE as Cadeirante 
                                  ,CONTATO_DOMINGO as ContatoDomingo 
                                  ,CONTATO_SEGUNDA as ContatoSegunda 
                                  ,CONTATO_TERCA as ContatoTerca 
                                  ,CONTATO_QUARTA as ContatoQuarta 
                                  ,CONTATO_QUINTA as ContatoQuinta 
                                  ,CONTATO_SEXTA as ContatoSexta 
                                  ,CONTATO_SABADO as ContatoSabado 
                                  ,CONTATO_HORARIO_INI as ContatoHorarioIni 
                                  ,CONTATO_HORARIO_FIM as ContatoHorarioFim 
                                  ,CEP_COBRANCA as CepCobranca 
                                  ,CEP_ENTREGA as CepEntrega 
                                  ,SITUACAO_IRREGULAR as SituacaoIrregular 
                                  ,DATA_LIMITE_CREDITO as DataLimiteCredito 
                                  ,SEGMENTO_PADRAO as SegmentoPadrao 
                                  ,FORMA_CONTATO_PREFERIDA as FormaContatoPreferida 
                                  ,PRODUTOR_RURAL_OPT_FOLHAPAG as ProdutorRuralOptFolhapag 
                                  ,SCRM_ID as ScrmId
                             from FAT_CLIENTE 
                            where cliente = :Cliente";
            // Passing the caller's transaction makes this read run inside that transaction, so it
            // sees rows the caller has written but not yet committed.
            return DbContext.Obter<AtualizarDadosClienteModel>(SQL, new { Cliente }, dbTransaction: dbTransaction);
        }

        /// <summary>
        /// Inserts or updates the company row for request.Cliente. When the parameter for this
        /// company, branch and customer type requires it, mandatory fields are then validated, all
        /// in one transaction. empresa, revenda and tipoCli only feed VerificaTipoClienteObr and
        /// are never written.
        /// </summary>
        public void AtualizarDadosPessoaJuridica(DadosPessoaJuridicaRequest request, int empresa, int revenda, char tipoCli)
        {
            // A blank state registration is stored as a single space instead of null or empty. The
            // mandatory-field check below uses IsNullOrWhiteSpace, so it still treats that value
            // as not filled.
            if (string.IsNullOrWhiteSpace(request.InscricaoEstadual))
            {
                request.InscricaoEstadual = " "; // campo obrigatório
            }
            // Values for both statements come from the request object passed to Execute, so each
            // :Name here needs a property of the same name on DadosPessoaJuridicaRequest.
            var QueryUpdate = @" UPDATE FAT_PESSOA_JURIDICA 
		SET CGC = :Cgc 
			,INSCRICAO_ESTADUAL = :InscricaoEstadual 
			,INSCRICAO_MUNICIPAL = :InscricaoMunicipal 
			,DDD_LOCADOR = :DddLocador 
			,TELEFONE_LOCADOR = :TelefoneLocador 
			,TAMANHO_FROTA = :TamanhoFrota 
			,CONTADOR = :Contador 
			,RESPONSAVEL = :Responsavel
            ,CODIGO_CNAE = :CodigoCnae
           ,NUMERO_EMPREGADOS = :NumeroEmpregados
           ,FATURAMENTO_MENSAL = :FaturamentoMensal
           ,DTA_FUNDACAO = :DtaFundacao
           ,TROCA_FROTA = :TrocaFrota WHERE CLIENTE=:Cliente ";

            // The insert writes the same columns as the update, including CNAE, employee count,
            // monthly revenue and fleet change.
            var QueryInsert = @"INSERT INTO FAT_PESSOA_JURIDICA (CLIENTE,CGC,INSCRICAO_ESTADUAL,INSCRICAO_MUNICIPAL,DDD_LOCADOR,TELEFONE_LOCADOR,DTA_FUNDACAO,TAMANHO_FROTA,CONTADOR,RESPONSAVEL,CODIGO_CNAE,NUMERO_EMPREGADOS,FATURAMENTO_MENSAL,TROCA_FROTA) 
 VALUES ( :Cliente, :Cgc, :InscricaoEstadual, :InscricaoMunicipal, :DddLocador, :TelefoneLocador, :DtaFundacao, :TamanhoFrota, :Contador, :Responsavel, :CodigoCnae, :NumeroEmpregados, :FaturamentoMensal, :TrocaFrota)";

            // This connection owns the transaction. The try/catch/finally below makes sure it is
            // committed or rolled back and then closed on every path.
            Conexao conexao = new Conexao();
            conexao.IniciaTransacao();
            try
            {
                // A null result means the customer has no company row yet, which selects the
                // INSERT. Any returned row selects the UPDATE.
                var cliente = conexao.GetScalar<object>($"SELECT CLIENTE FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = {request.Cliente}");

                var query = QueryUpdate;
                if (cliente == null)
                {
                    query = QueryInsert;
                }

                conexao.Execute(query, request);

                var parametro = new FatParametroModulo();
                // The check runs inside the try after the write, so a 412 thrown here also undoes
                // the INSERT or UPDATE that just ran.
                if (parametro.VerificaTipoClienteObr(empresa, revenda, tipoCli))
                {
                    // Configured mandatory columns of FAT_PESSOA_JURIDICA are looked up on the
                    // request, not on the stored row. Underscores are removed and case is ignored,
                    // so CODIGO_CNAE matches CodigoCnae.
                    string campos = VerificarCamposObrigatorios(request.Cliente, request, "FAT_PESSOA_JURIDICA");
                    if (!string.IsNullOrEmpty(campos))
                    {
                        // The message carries the text listing the missing field descriptions, and
                        // 412 is passed as the status code.
                        throw new BeltaroException(campos, null, 412);
                    }
                }

                conexao.FazCommit();
            }
            catch (Exception)
            {
                // Any exception, including the validation failure above, is rolled back first. It
                // is then rethrown with its original stack trace.
                conexao.FazRollback();
                throw;
            }
            finally
            {
                // Runs after both commit and rollback, so the connection is released whether the
                // method returns or throws.
                conexao.FechaConexao();
            }
        }

        /// <summary>
        /// Uses the same upsert-then-validate flow as AtualizarDadosPessoaJuridica, applied to
        /// FAT_PESSOA_FISICA with the individual's columns.
        /// </summary>
        public void AtualizarDadosPessoaFisica(DadosPessoaFisicaRequest request, int empresa, int revenda, char tipoCli)
        {
            // This check runs before any connection is opened, so a null CPF throws without
            // touching the database. Only null is rejected here; other CPF values go on to the
            // write.
            if (request.Cpf == null)
            {
                throw new InvalidOperationException("CPF é obrigatório!");
            }

            var QueryUpdate = @"UPDATE FAT_PESSOA_FISICA   
	SET CPF = :Cpf
          ,CONTADOR = :Contador
          ,IDENTIDADE = :Identidade
          ,ORGAO_EXPEDIDOR_ID = :OrgaoExpedidorId
          ,SEXO = :Sexo
          ,NOME_MAE = :NomeMae
          ,NOME_PAI = :NomePai
          ,ESTADO_CIVIL = :EstadoCivil
          ,EMPREGO_ATUAL = :EmpregoAtual
          ,PROFISSAO = :Profissao
          ,CARGO = :Cargo
          ,DDD_COMERCIAL = :DddComercial
          ,TELEFONE_COMERCIAL = :TelefoneComercial
          ,CPF_CONJUGE = :CpfConjuge
          ,DTA_NASCIMENTO = :DtaNascimento
          ,TRATAMENTO_PESSOA = :TratamentoPessoa
          ,CARTEIRA_HABILITACAO = :CarteiraHabilitacao
          ,FORMACAO_ACADEMICA = :FormacaoAcademica
          ,CARTEIRA_HABILITACAO_VALIDADE = :CarteiraHabilitacaoValidade
          ,VAL_RENDA_MENSAL = :ValRendaMensal
    WHERE CLIENTE=:Cliente   ";

            var QueryInsert = @"INSERT INTO FAT_PESSOA_FISICA (CLIENTE,CPF,CONTADOR,IDENTIDADE,ORGAO_EXPEDIDOR_ID,SEXO,NOME_MAE,NOME_PAI,ESTADO_CIVIL,EMPREGO_ATUAL,PROFISSAO,CARGO,DDD_COMERCIAL,TELEFONE_COMERCIAL,CPF_CONJUGE,DTA_NASCIMENTO,TRATAMENTO_PESSOA,CARTEIRA_HABILITACAO,FORMACAO_ACADEMICA,CARTEIRA_HABILITACAO_VALIDADE, VAL_RENDA_MENSAL) VALUES ( :Cliente, :Cpf, :Contador, :Identidade, :OrgaoExpedidorId, :Sexo, :NomeMae, :NomePai, :EstadoCivil, :EmpregoAtual, :Profissao, :Cargo, :DddComercial, :TelefoneComercial, :CpfConjuge, :DtaNascimento, :TratamentoPessoa, :CarteiraHabilitacao, :FormacaoAcademica, :CarteiraHabilitacaoValidade, :ValRendaMensal)";

            Conexao conexao = new Conexao();
            conexao.IniciaTransacao();
            try
            {
                // A null result means no individual row exists for the customer, so the INSERT is
                // used. Otherwise the UPDATE is used.
                var cliente = conexao.GetScalar<object>($"SELECT CLIENTE FROM FAT_PESSOA_FISICA WHERE CLIENTE = {request.Cliente}");

                var query = QueryUpdate;
                if (cliente == null)
                {
                    query = QueryInsert;
                }

                // The request object supplies every parameter, including :Cliente in the UPDATE's
                // WHERE.
                conexao.Execute(query, request);

                var parametro = new FatParametroModulo();
                if (parametro.VerificaTipoClienteObr(empresa, revenda, tipoCli))
                {
                    // Mandatory FAT_PESSOA_FISICA columns are checked against the request's
                    // properties. A 412 here is rolled back by the catch block below.
                    string campos = VerificarCamposObrigatorios(request.Cliente, request, "FAT_PESSOA_FISICA");
                    if (!string.IsNullOrEmpty(campos))
                    {
                        throw new BeltaroException(campos, null, 412);
                    }
                }

                conexao.FazCommit();
            }
            catch (Exception)
            {
                conexao.FazRollback();
                throw;
            }
            finally
            {
                conexao.FechaConexao();
            }
        }

        /// <summary>
        /// Reads only the id and name of one customer. The optional transaction is passed on to
        /// DbContext.Obter.
        /// </summary>
        public FatClienteSeleciona GetNomeCliente(int Cliente, IDbTransaction transaction = null)
        {
            var SQL = @"select 
                                    CLIENTE as cliente,
                                    NOME as nome
                                from FAT_CLIENTE
                                              where cliente = :Cliente";

            return DbContext.Obter<FatClienteSeleciona>(SQL, new { Cliente }, transaction);
        }

        public string ObterClienteNome(int Cliente, DbTransaction dbTransaction = null)
        {
            // Scalar read of the name only. Unlike GetNomeCliente, this overload takes a
            // DbTransaction rather than an IDbTransaction.
            var SQL = "select NOME from FAT_CLIENTE where cliente = :Cliente ";
            return DbContext.ExecuteScalar<string>(SQL, new { Cliente }, dbTransaction);
        }

        /// <summary>
        /// Método para obter o ID de cliente apartir da combinação de nome, e-mail (opcional) e telefones (Opcional). O nome do cliente e e-mail é feito com match e comparado em caixa alta.
        /// </summary>
        /// <param name="Nome">O Nome de cliente com maior prioridade. Sendo sempre o campo obrigatório a ser pesquisado (match)</param>
        /// <param name="Email">E-mail de contato, seja residencial ou de trabalho do cliente (opcional)</param>
        /// <param name="Telefone">Telefone/Celular/Fax residencial ou telefone comercial do cliente</param>
        public int ObterCliente(string Nome, string Email, string Telefone)
        {
            // Builds an exact-match query in which the upper-cased name is always required and
            // each optional filter adds an AND, so supplying an e-mail or phone narrows the match.
            // Example: Nome "ana", Email "a@x", empty Telefone gives where CC.NOME = 'ANA' and
            // (CC.E_MAIL_CASA = 'A@X' or CC.E_MAIL_TRABALHO = 'A@X').
            string VarJoin = "";
            string VarWhere = "";
            // Using an ExpandoObject as a dictionary lets parameters be added only for the filters
            // present, so the SQL never refers to an unbound parameter.
            IDictionary<string, object> parametros = new ExpandoObject();
            if (!string.IsNullOrEmpty(Email))
            {
                VarWhere = VarWhere + " and (CC.E_MAIL_CASA = :Email or CC.E_MAIL_TRABALHO = :Email) ";
                // Only the e-mail and the name are upper-cased in C#. The phone is compared as
                // given, so its formatting must match the stored value.
                parametros.TryAdd("Email", Email.ToUpper());
            }
            if (!string.IsNullOrEmpty(Telefone))
            {
                // Left joins keep customers that have no individual or company row. For those
                // customers the joined phone columns are null, so only the FAT_CLIENTE phone
                // columns can match.
                VarJoin = @"left join FAT_PESSOA_FISICA FPI on (CC.CLIENTE = FPI.CLIENTE)
                            left join FAT_PESSOA_JURIDICA FPJ on (CC.CLIENTE = FPJ.CLIENTE) ";
                VarWhere += " and (CC.TELEFONE = :Telefone or CC.CELULAR = :Telefone or CC.FAX = :Telefone or FPI.TELEFONE_COMERCIAL = :Telefone or FPJ.TELEFONE_LOCADOR = :Telefone) ";
                parametros.TryAdd("Telefone", Telefone);
            }
            // The name is mandatory here, and calling ToUpper on a null Nome throws
            // NullReferenceException.
            parametros.TryAdd("Nome", Nome.ToUpper());
            string VarSQL = $" select CC.CLIENTE\n" +
                               $"from FAT_CLIENTE CC\n" +
                               $"{VarJoin}\n" +
                               $"where CC.NOME = :Nome\n" +
                               $"{VarWhere}\n" +
                               $"order by CC.NOME";

            // Every matched row shares the same NOME, so the ORDER BY does not rank duplicate-name
            // matches among themselves. ObterScalar reduces the result to one int.
            return DbContext.ObterScalar<int>(VarSQL, parametros);
        }

        /// <summary>
        /// Método sobrecarregado para obter o ID de cliente a partir da combinação de nome, e-mail (opcional) e telefones (opcional). Contém 2 formas de telefone (celular e telefone), onde a procura de um cliente deve ser feita nas 2 colunas.
        /// </summary>
        /// <param name="Nome">O Nome de cliente com maior prioridade. Sendo sempre o campo obrigatório a ser pesquisado (match)</param>
        /// <param name="Email">E-mail de contato, seja residencial ou de trabalho do cliente (opcional)</param>
        /// <param name="Telefone">Telefone/Celular/Fax residencial ou telefone comercial do cliente</param>
        /// <param name="Celular">Celular do cliente</param>
        public int ObterCliente(string Nome, string Telefone, string Celular, string Email)
        {
            // Works like the three-argument overload but takes the fixed-line phone and the mobile
            // number separately. Its parameter order (Nome, Telefone, Celular, Email) differs from
            // that overload's (Nome, Email, Telefone), and since all are strings, the argument
            // count alone picks the overload.
            string VarJoin = "";
            string VarWhere = "";
            IDictionary<string, object> parametros = new ExpandoObject();
            if (!string.IsNullOrEmpty(Email))
            {
                VarWhere = VarWhere + " and (CC.E_MAIL_CASA = :Email or CC.E_MAIL_TRABALHO = :Email) ";
                parametros.TryAdd("Email", Email.ToUpper());
            }
            if (!string.IsNullOrEmpty(Telefone) || !string.IsNullOrEmpty(Celular))
            {
                // When only one number is supplied, it is copied into the other, so both
                // parameters are bound. Example: empty Telefone with Celular 999 gives Telefone =
                // Celular = 999, and that number is tried in every phone column.
                if (string.IsNullOrEmpty(Telefone)) { Telefone = Celular; };
                if (string.IsNullOrEmpty(Celular)) { Celular = Telefone; };
                VarJoin = @"left join FAT_PESSOA_FISICA FPI on (CC.CLIENTE = FPI.CLIENTE)
                            left join FAT_PESSOA_JURIDICA FPJ on (CC.CLIENTE = FPJ.CLIENTE) ";
                // Celular is matched only against CC.CELULAR. The fixed-line, fax, commercial and
                // landlord columns all use Telefone.
                VarWhere += " and (CC.TELEFONE = :Telefone or CC.CELULAR = :Celular or CC.FAX = :Telefone or FPI.TELEFONE_COMERCIAL = :Telefone or FPJ.TELEFONE_LOCADOR = :Telefone) ";
                parametros.TryAdd("Telefone", Telefone);
                parametros.TryAdd("Celular", Celular);
            }
            parametros.TryAdd("Nome", Nome.ToUpper());

            string VarSQL = $" select CC.CLIENTE\n" +
                               $"from FAT_CLIENTE CC\n" +
                               $"{VarJoin}\n" +
                               $"where CC.NOME = :Nome\n" +
                               $"{VarWhere}\n" +
                               $"order by CC.NOME";

            return DbContext.ObterScalar<int>(VarSQL, parametros);
        }


        /// <summary>
        /// The number may be an individual's CPF or a company's CGC. CPF is compared as a number
        /// and as an 11-digit zero-padded string; CGC is compared as the plain digits and as a
        /// 14-digit zero-padded string. Example: 123 is tried as 123, '00000000123', '123' and
        /// '00000000000123'.
        /// </summary>
        public int ObterCliente(long Cpf, IDbTransaction transaction = null)
        {
            var query = $@"select FC.CLIENTE 
	                          from FAT_CLIENTE FC
	                          left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
	                          left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                             where FPF.CPF = {Cpf}
                                or FPF.CPF = {Cpf.ToString("D11")}
                                or FPJ.CGC = '{Cpf}'
                                or FPJ.CGC = '{Cpf.ToString("D14")}'";

            // Without a transaction, the query runs through Conexao.GetInstance(). With one, it
            // runs through DbContext so it executes inside the caller's transaction.
            if (transaction == null)
            {
                return Conexao.GetInstance().GetScalar<int>(query);
            }
            return DbContext.ExecuteScalar<int>(query, transaction: transaction);
        }

        public int ObterClienteIdEstrangeiro(string passaporte)
        {
            // Exact match on the passport number, used for foreign customers who have no CPF or
            // CGC.
            var query = "SELECT CLIENTE FROM FAT_CLIENTE WHERE NRO_PASSAPORTE = :passaporte ";

            return DbContext.ExecuteScalar<int>(query, new { passaporte });
        }

        /// <summary>
        /// Unlike ObterCliente, the filters here are joined with OR, so a match on any one of name,
        /// e-mail or phone is enough. With no filter supplied it returns 0 without querying.
        /// Upper-casing is done in SQL through UPPER(:param) instead of in C#.
        /// </summary>
        public int ObterClienteFiltroSimples(string pNome, string pEmail, string pTelefone, IDbTransaction transaction = null)
        {
            if (string.IsNullOrEmpty(pNome) && string.IsNullOrEmpty(pEmail) && string.IsNullOrEmpty(pTelefone))
                return 0;

            string joins = "";
            string wheres = "";
            IDictionary<string, object> parametros = new ExpandoObject();
            if (!string.IsNullOrEmpty(pNome))
            {
                wheres += " FC.NOME = UPPER(:Nome)";
                parametros.TryAdd("Nome", pNome);
            }

            if (!string.IsNullOrEmpty(pEmail))
            {
                // OR is added only when an earlier condition exists, so the WHERE never starts
                // with OR. Example: with only e-mail and phone given, the clause reads E_MAIL_CASA
                // = ... OR E_MAIL_TRABALHO = ... OR FC.TELEFONE = ...
                if (wheres != "")
                    wheres += " OR ";

                wheres += $" FC.E_MAIL_CASA = UPPER(:Email) OR FC.E_MAIL_TRABALHO = UPPER(:Email) ";
                parametros.TryAdd("Email", pEmail);
            }

            if (!string.IsNullOrEmpty(pTelefone))
            {
                joins = @"left join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)
                            left join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE) ";

                if (wheres != "")
                    wheres += " OR ";

                // The phone value is not wrapped in UPPER, so it must match the stored digits and
                // formatting exactly.
                wheres += $" FC.TELEFONE = :Telefone or FC.CELULAR = :Telefone OR FC.FAX = :Telefone OR FPF.TELEFONE_COMERCIAL = :Telefone OR FPJ.TELEFONE_LOCADOR = :Telefone";
                parametros.TryAdd("Telefone", pTelefone);
            }

            string query = $" SELECT FC.CLIENTE\n" +
                               $"FROM FAT_CLIENTE FC\n" +
                               $"{joins}\n" +
                               $"WHERE \n" +
                               $"{wheres}\n" +
                               $"ORDER BY FC.NOME";

            // The caller's transaction, if any, is passed through. Because the conditions are
            // ORed, several customers may match, and ObterScalar reduces them to one int.
            return DbContext.ObterScalar<int>(query, parametros, transaction);
        }

        /// <summary>
        /// Método para carregar as informações de contato do cliente.
        /// </summary>
        public FatClienteDadosContatoModel ObterDadosContatoCliente(int Cliente)
        {
            // Columns with underscores are aliased to the model's property names. DTA_CADASTRO is
            // aliased without the AS keyword, which SQL allows.
            var SQL = $@" select FC.CLIENTE,
	                                FC.NOME,
	                                FC.E_MAIL_CASA as EMailCasa,
	                                FC.E_MAIL_TRABALHO as EMailTrabalho,
	                                FC.DDD_TELEFONE as DddTelefone,
	                                FC.TELEFONE,
	                                FC.DDD_CELULAR as DddCelular,
	                                FC.CELULAR,
                                    FC.RAMAL,
                                    FC.DTA_CADASTRO DtaCadastro
	                        from FAT_CLIENTE FC
                            where FC.CLIENTE = {Cliente}";

            // This read goes through Conexao.GetInstance() rather than DbContext, so it takes no
            // transaction.
            return Conexao.GetInstance().Obter<FatClienteDadosContatoModel>(SQL);
        }

        /// <summary>
        /// Método para atualizar os dados de contato do cliente.
        /// </summary>
        public void AtualizaDadosContatoCliente(FatClienteDadosContatoModel ObjAnterior, FatClienteDadosContatoModel ObjAtual, int Empresa, int Revenda, int Usuario)
        {
            // The change is logged first with operation "A" for FAT_CLIENTE, keyed by the customer
            // id, by comparing the previous and current objects. Only after that is the UPDATE
            // built and run.
            try
            {
                FuncoesGerais FuncoesGerais = new MelveLin.Geral.FuncoesGerais();
                FuncoesGerais.GravaLogAlteracao(Empresa, Revenda, "A", "FAT_CLIENTE", ObjAtual.Cliente.ToString(), ObjAnterior, ObjAtual);

                // MontaSQLUpdate builds the statement from ObjAtual, and an empty result skips
                // execution entirely. The WHERE is appended here, so ObjAtual.Cliente must hold
                // the target id because it binds :Cliente.
                string SQL = CNPUtils.MontaSQLUpdate(ObjAtual, "FAT_CLIENTE", false);

                if (!string.IsNullOrEmpty(SQL))
                {
                    SQL = SQL + " where CLIENTE = :Cliente";

                    Conexao.GetInstance().ManipulasiData(SQL, ObjAtual);
                }
            }
            catch (Exception ex)
            {
                // Any failure in logging, SQL building or execution is rethrown as a
                // BeltaroException whose text is a fixed prefix followed by the original message.
                throw new BeltaroException("Falha ao atualizar FAT_CLIENTE. " + ex.Message);
            }
        }

        public FornecedorICMS GetClienteCNPJ(int cliente)
        {
            // CGC is aliased as CNPJ so it fills the CNPJ property of FornecedorICMS.
            var sql = "select CGC as CNPJ from FAT_PESSOA_JURIDICA where CLIENTE = :cliente";
            return DbContext.Obter<FornecedorICMS>(sql, new { cliente });
        }

        public IDictionary<string, object> DictionaryFatCliente(int cliente, DbTransaction conexao = null)
        {
            // select * hands every FAT_CLIENTE column for the customer to DbContext.ToDictionary,
            // so a new column reaches callers without any model change.
            var sql = "select * from FAT_CLIENTE where CLIENTE = :cliente";
            return DbContext.ToDictionary(sql, new { cliente }, conexao);
        }

        private bool ContatoPossuiProposta(int empresa, int revenda, long contato)
        {
            // Returns true when the PROPOSTA value read for this company, branch and contact is
            // greater than zero.
            var sql = $"select PROPOSTA from VEI_PROPOSTA where EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato}";
            return DbContext.ExecuteScalar<int>(sql) > 0;
        }

        /// <summary>
        /// Collects the mandatory fields missing from a stored customer. FAT_CLIENTE is always
        /// checked; FAT_PESSOA_FISICA is added for Fisjur 'F', and FAT_PESSOA_JURIDICA for any
        /// other type except 'O' when the brand rule allows it. An empty string is returned when
        /// the customer is not found.
        /// </summary>
        public string CamposObrNaoPreenchidosCli(int cliente, string marca, bool validaMarca = true)
        {
            string retorno = "";
            var clienteCamposObr = new FatClienteModulo().GetFatCliente(cliente);
            if (clienteCamposObr == null)
            {
                return retorno;
            }
            retorno += VerificarCamposObrigatorios(cliente, clienteCamposObr, "FAT_CLIENTE");

            if (clienteCamposObr.Fisjur == 'F')
            {
                var pesFisica = new FatPessoaFisicaModulo().ObterPessoaFisica(cliente);
                retorno += VerificarCamposObrigatorios(cliente, pesFisica, "FAT_PESSOA_FISICA");
            }
            else if (clienteCamposObr.Fisjur != 'O')
            {

                // When validaMarca is true, the company check runs only for brand RENA or NISS;
                // when it is false, the check always runs. Example: marca "XYZ" with validaMarca
                // true skips the check, while the same marca with false performs it.
                bool validaCond = ((marca == "RENA" || marca == "NISS") && validaMarca);
                if (validaCond || !validaMarca)
                {
                    var pesJuridica = new FatPessoaJuridicaModulo().ObterPessoaJuridica(cliente);
                    retorno += VerificarCamposObrigatorios(cliente, pesJuridica, "FAT_PESSOA_JURIDICA");
                }
            }

            if (retorno.HasValue())
            {
                return retorno.Remove(0, 1);
            }
            return retorno;
        }

        /// <summary>
        /// Selects tables the same way as CamposObrNaoPreenchidosCli, but the FAT_CLIENTE check
        /// reads the incoming request instead of the stored row. The individual and company checks
        /// still load the stored rows. Fisjur is a string here, and the concatenated result is
        /// returned unchanged.
        /// </summary>
        public string CamposObrNaoPreenchidosPayload(DadosClienteRequest dadosCliente, string marca, bool validaMarca = true, IDbTransaction transaction = null)
        {
            string retorno = "";
            retorno += VerificarCamposObrigatorios(dadosCliente.Cliente, dadosCliente, "FAT_CLIENTE", transaction);

            if (dadosCliente.Fisjur == "F")
            {
                var pesFisica = new FatPessoaFisicaModulo().ObterPessoaFisica(dadosCliente.Cliente);
                retorno += VerificarCamposObrigatorios(dadosCliente.Cliente, pesFisica, "FAT_PESSOA_FISICA", transaction);
            }
            else if (dadosCliente.Fisjur != "O")
            {
                bool validaCond = ((marca == "RENA" || marca == "NISS") && validaMarca);
                if (validaCond || !validaMarca)
                {
                    var pesJuridica = new FatPessoaJuridicaModulo().ObterPessoaJuridica(dadosCliente.Cliente);
                    retorno += VerificarCamposObrigatorios(dadosCliente.Cliente, pesJuridica, "FAT_PESSOA_JURIDICA", transaction);
                }
            }

            return retorno;
        }

        /// <summary>
        /// For each configured mandatory column of tabela, removes underscores and finds a property
        /// of that name on dados, ignoring case. A null, empty or whitespace value, or a property
        /// that does not exist, adds the column's description to the list. The list is returned
        /// only when the customer's origin company and branch do not use LDV; otherwise an empty
        /// string comes back even if fields are missing.
        /// </summary>
        private string VerificarCamposObrigatorios(int cliente, Object dados, string tabela, IDbTransaction transaction = null)
        {
            StringBuilder sCampos = new StringBuilder();
            List<CamposObrigatoriosModel> camposObr = CNPUtils.VerificaCamposObr(tabela);
            DetalhesClienteResult detalhesCliente = new DetalhesClienteResult();
            // The stored customer record is loaded only to supply EmpresaOrigem and RevendaOrigem
            // to the LDV check, and this load happens even when no field is missing.
            detalhesCliente.DadosCliente = ObterRegistroCliente(cliente, transaction);
            foreach (CamposObrigatoriosModel campo in camposObr)
            {
                string Campo = campo.NomeCampo.Replace("_", "");
                // Example: column DTA_NASCIMENTO becomes DTANASCIMENTO, which matches property
                // DtaNascimento once both are upper-cased. A missing property returns null here
                // and is reported the same way as an empty value.
                if (string.IsNullOrWhiteSpace(ObterValorDaPropriedade(dados, Campo)?.ToString()))
                {
                    // Each entry is prefixed with ", ", and the description "Sexo" is reported as
                    // "Genero". Example: a missing CPF and Sexo produce ", CPF, Genero".
                    sCampos.Append(", " + (campo.DescricaoCampo == "Sexo" ? "Genero" : campo.DescricaoCampo));
                }
            }
            if (!new FatVendedorModulo().VerificaVendedorUsaLDV(detalhesCliente.DadosCliente.EmpresaOrigem, detalhesCliente.DadosCliente.RevendaOrigem))
            {
                if (sCampos.Length > 0)
                {
                    // Remove(0, 1) drops only the leading comma, so the message reads "Verifique
                    // os campos obrigatórios: CPF, Genero".
                    return "Verifique os campos obrigatórios:" + sCampos.ToString().Remove(0, 1);
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the value of the first public property whose name equals propriedade ignoring
        /// case. It returns null for a null source or when nothing matches, so a property that
        /// holds null cannot be told apart from one that does not exist.
        /// </summary>
        private static object ObterValorDaPropriedade(object fonte, string propriedade)
        {
            if (fonte == null)
            {
                return null;
            }

            var fonteProperties = fonte.GetType().GetProperties();

            foreach (var info in fonteProperties)
            {
                if (info.Name.ToUpper().Equals(propriedade.ToUpper()))
                {
                    return info.GetValue(fonte);
                }
            }

            return null;
        }

        /// <summary>
        /// Throws a 412 only when the SITUACAO_IRREGULAR flag is 'S'. Any other value returns
        /// without effect.
        /// </summary>
        public void BuscaSituacaoIrregularCliente(int cliente)
        {
            var sqlSitIrregular = "select SITUACAO_IRREGULAR from FAT_CLIENTE where CLIENTE = :cliente";
            var situacaoIrregular = DbContext.ObterScalar<char>(sqlSitIrregular, new { cliente });

            if (situacaoIrregular == 'S')
            {
                throw new BeltaroException("Cliente com Situação Irregular no Sefaz ou Receita Federal.", "", null, 412);
            }
        }

        /// <summary>
        /// The query returns the id only when both address columns are not null. Comparing the
        /// nullable result with cliente means that anything other than the same id coming back,
        /// such as no row, triggers the exception.
        /// </summary>
        public void ValidaCadastroIncompletoEnderecoCC(int cliente)
        {
            var sql = @"select
	                                CLIENTE
                                from
	                                FAT_CLIENTE
                                where
	                                CLIENTE = :Cliente
	                                and ENDERECO_MALA is not null
	                                and ENDERECO_COBRANCA is not null";

            if (DbContext.ObterScalar<int?>(sql, new { Cliente = cliente }) != cliente)
            {
                throw new BeltaroParametrosRequestInvalidos("Atenção! O cadastro do cliente selecionado está incompleto. Campos <Endereço Correspondência> e <Endereço Cobrança>.");
            }
        }
        /// <summary>
        /// Filters by name prefix, exact id, both, or neither. Whether the id condition starts with
        /// WHERE or AND depends on whether the name filter was added first, and the model's
        /// properties bind :NomeCliente and :Cliente.
        /// </summary>
        public List<RetornoConsultaHistoricoCliente> ConsultaClienteHistorico(ConsultaHistoricoCliente model)
        {
            // CGCCPF adds the CPF to the numeric CGC, with nulls counted as 0, giving one document
            // number when only one of the two rows exists. TelefoneCompleto turns DDD 11 and phone
            // 55551234 into (11)55551234.
            var sql = @"select CLI.CLIENTE as Cliente,
                                       CLI.NOME as Nome,
                                       CLI.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                       CLI.BLOQUEIO_CREDITO as BloqueioCredito,
                                       CLI.GRUPO_CLIENTE as GrupoCliente,
                                       CLI.DTA_INDICACAO_VIP as DtaIndicacaoVip,
                                       CLI.TIPOCLI as Tipocli,
                                       CLI.DDD_TELEFONE as DDDTelefone,
                                       CLI.TELEFONE as Telefone,
                                       CLI.CELULAR as Celular,
                                       CLI.DTA_INCLUSAO_ESPECIAL as DtaInclusaoEspecial,
                                       CLI.CLIENTE_VIP as ClienteVIP,
                                       CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(cast(CLI.DDD_TELEFONE as char(3)))), ')'), RTRIM(cast(CLI.TELEFONE as char(10)))) AS VARCHAR(30)) TelefoneCompleto,
                                       (COALESCE(FIS.CPF, 0) + COALESCE(CAST(JUR.CGC AS NUMERIC(14)), 0)) CGCCPF
                                  from FAT_CLIENTE CLI
                                  left join FAT_PESSOA_FISICA FIS on (FIS.CLIENTE = CLI.CLIENTE)
                                  left join FAT_PESSOA_JURIDICA JUR on (JUR.CLIENTE = CLI.CLIENTE) ";

            var where = "";

            // LIKE :NomeCliente || '%' matches names that begin with the given text. The value is
            // not upper-cased here, so its case must match the stored names.
            if (!string.IsNullOrEmpty(model.NomeCliente))
            {
                where = where + " WHERE CLI.NOME LIKE :NomeCliente || '%' ";
            }

            // Cliente is nullable on the model, and the id filter is added only when it has a
            // value.
            if (model.Cliente != null)
            {
                if (!string.IsNullOrEmpty(where))
                {
                    where += " AND CLI.CLIENTE = :Cliente ";
                }
                else
                {
                    where += " WHERE CLI.CLIENTE = :Cliente ";
                }
            }

            where += " ORDER BY NOME ";

            // With neither filter set, every customer is returned, ordered by name.
            var dados = DbContext.ObterLista<RetornoConsultaHistoricoCliente>(sql + where, model);

            // A null or empty result is raised as a 412 error instead of being returned, so
            // callers never receive an empty list.
            if (dados == null || dados.Count == 0)
            {
                throw new BeltaroException("Não existe cliente selecionado", "", null, 412);
            }

            return dados;
        }


    }

}
