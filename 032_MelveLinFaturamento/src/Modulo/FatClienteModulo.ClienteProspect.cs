/*
 * Creates and reads client records in FAT_CLIENTE. GravaClienteProspect takes a new client number
 * and reads the default category and client type from CAC_PARAMETRO. It then resolves the vendor
 * and department from FAT_VENDEDOR, seeds FAT_CEP when the postal code has no city, and hands the
 * row to InsertCliente. InsertCliente writes the client, then adds insert logs when a user code is
 * present and a client-vendor link when a vendor is present. The optional transaction reaches the
 * DbContext queries, the CEP lookup and the vendor link, but not the number generator, the FAT_CEP
 * insert or the change log. Other methods validate client input, read clients by code, CPF or
 * CNPJ, fetch sync data for batches of CPFs and update contact fields.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Método para gravar cliente prospect.<br/>
        /// É gerado um novo número de cliente e verificado qual a categoria e tpocliente é o padrão
        /// </summary>
        public int GravaClienteProspect(int empresa, int revenda, int codigoUsuario, int codigoVendedor, ClienteManterDadosModel cliente, IDbTransaction transaction = null)
        {
            //Gera um número de cliente válido
            int numeroCliente = new FuncoesGerais().BuscaProximoNumero(1, 1, "FAT_CLIENTE", "CLIENTE", 1);

            // The CEP module shares this module's DbContext and is used twice below: first to look
            // up the client's postal code, then possibly to insert it.
            var fatCepModulo = new FatCepModulo(DbContext);

            // Fallbacks used when CAC_PARAMETRO gives nothing: category stays -1 and client type
            // stays "P".
            int categoria = -1;
            string tipoCliente = "P";

            string sql = @"
                            select CATEGORIA_PADRAO as Categoria, TIPO_CLIENTE as TipoCliente
                            from CAC_PARAMETRO
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            ";

            // Reads the default category and client type configured for this company and store
            // pair.
            var categoriaTipoCliente = DbContext.Obter<CategoriaTipoClienteModel>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
            if (categoriaTipoCliente.Categoria != null)
            {
                categoria = categoriaTipoCliente.Categoria ?? 0;
            }

            // A null or empty configured type keeps the "P" fallback, so the insert never receives
            // an empty TIPOCLI.
            if (!string.IsNullOrEmpty(categoriaTipoCliente.TipoCliente))
            {
                tipoCliente = categoriaTipoCliente.TipoCliente;
            }

            // Looks up the vendor row that supplies the department, and possibly corrects the
            // vendor and user codes, for the new client.
            sql = @"
                        Select DEPARTAMENTO as Departamento,
                               USUARIO as Usuario,
                               VENDEDOR as Vendedor
                        from FAT_VENDEDOR
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        ";

            // A user code of zero or more filters by USUARIO. A negative code filters by vendor
            // instead, e.g. codigoUsuario -1 with codigoVendedor 15 adds "and VENDEDOR = 15".
            if (codigoUsuario >= 0)
            {
                sql += " and USUARIO = " + codigoUsuario;
            }
            else
            {
                sql += " and VENDEDOR = " + codigoVendedor;
            }

            var depUsuVend = DbContext.Obter<DepUsuVendModel>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);

            int departamento;
            // When a row matches, department and vendor come from it, and the user code is
            // replaced unless the row's USUARIO is null. With no row, department and vendor become
            // 0, which later makes InsertCliente skip the vendor link, while the user code stays
            // as passed.
            if (depUsuVend != null)
            {
                departamento = depUsuVend.Departamento;
                codigoVendedor = depUsuVend.Vendedor;
                codigoUsuario = depUsuVend.Usuario ?? codigoUsuario;
            }
            else
            {
                departamento = 0;
                codigoVendedor = 0;
            }

            // Looks up the client's postal code so the code can tell whether FAT_CEP already knows
            // its city.
            var cepExiste = fatCepModulo.BuscarCEP(new BuscarCEP { Cep = cliente.Cep }, transaction);

            // The FAT_CEP insert runs only when the lookup found no city and the caller supplied
            // one. int.Parse requires cliente.Cep to be numeric on this path.
            if (String.IsNullOrEmpty(cepExiste.Cidade) && !string.IsNullOrEmpty(cliente.Cidade))
            {
                //Em casos onde a empresa não possui controle de CEP, gravando os dados aqui na FAT_CEP
                //Evita que o usuário tenha que informar novamente o endereço e cidade no cadastro de cliente
                fatCepModulo.InsertCEP(new FatCEPModel
                {
                    Cep = int.Parse(cliente.Cep),
                    TipoVia = cliente.TipoVia,
                    UF = cliente.Estado,
                    Cidade = cliente.Cidade,
                    Logradouro = cliente.Endereco,
                    Bairro = cliente.Bairro
                });
            }

            //Gravando os dados do cliente
            InsertCliente(
                new ClienteProspectModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NumeroCliente = numeroCliente,
                    Categoria = categoria,
                    TipoCliente = tipoCliente,
                    Vendedor = codigoVendedor,
                    CodigoUsuario = codigoUsuario,
                    Nome = cliente.NomeCliente,
                    Bairro = cliente.Bairro,
                    DtaProcessamento = DateTime.Now.Date,
                    CEP = cliente.Cep,
                    Cidade = cliente.Cidade,
                    UF = cliente.Estado,
                    TipoVia = cliente.TipoVia,
                    Complemento = cliente.Complemento,
                    Endereco = cliente.Endereco,
                    DDDCelular = cliente.DDDCelular,
                    Celular = cliente.Celular,
                    DDDTelefone = cliente.DDDTelefone,
                    Telefone = cliente.Telefone,
                    Ramal = 0,
                    EmailTrabalho = "",
                    EmailCasa = cliente.Email,
                    Departamento = departamento
                }, transaction
            );

            // Returns the generated number, which InsertCliente stored as the CLIENTE key.
            return numeroCliente;
        }

        /// <summary>
        /// Inserts one FAT_CLIENTE row from an already-built model. It then writes the insert log
        /// and change log when CodigoUsuario is positive, and the client-vendor link when Vendedor
        /// is positive. Every call through DbContext and the vendor module receives the caller's
        /// transaction.
        /// </summary>
        public void InsertCliente(ClienteProspectModel parametros, IDbTransaction transaction = null)
        {
            string sql = @"
                        select COALESCE(ENVIAR_MENSAGEM_SMS,'N') ENVIAR_MENSAGEM_SMS
                          from CAC_PARAMETRO
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        ";

            // COALESCE turns a missing SMS setting into 'N'. The flag is stored as ACEITA_SMS for
            // the new client.
            char enviaSMS = DbContext.ObterScalar<char>(sql, new { parametros.Empresa, parametros.Revenda }, transaction);

            // A CEP of "0" drops both the CEP_ENTREGA column and its :CEP placeholder, so the
            // column keeps its database default. The two strings must stay paired, or the column
            // and value counts diverge. For CEP "90000000", both fragments are inserted into the
            // statement.
            string cepColuna = parametros.CEP == "0" ? null : "CEP_ENTREGA,";
            string cepParametro = parametros.CEP == "0" ? null : ":CEP,";

            // Client kind, credit state, mail address flag and contact consents are fixed literals
            // here. The same fixed values are repeated in the change-log model built below, so a
            // change to one should be made in both places.
            sql = $@"
                        insert into FAT_CLIENTE(CLIENTE, FISJUR, CLIFOR, SITUACAO_CREDITO, 
                         CATEGORIA, BLOQUEIO_CREDITO, PRODUTOR_RURAL, TIPOCLI, 
                         ENDERECO_MALA, COBRA_TAXA, NOME, DDD_TELEFONE, 
                         TELEFONE, RAMAL, DDD_CELULAR, CELULAR, 
                         {cepColuna} TIPOVIA_ENTREGA, LOGRADOURO_ENTREGA, 
                         COMPLEMENTO_ENTREGA, BAIRRO_ENTREGA, 
                         MUNICIPIO_ENTREGA, E_MAIL_TRABALHO, 
                         E_MAIL_CASA, UF_ENTREGA, DTA_CADASTRO, 
                         ACEITA_CONTATADO, RECEBE_EMAIL, RECEBE_MALADIRETA, ACEITA_SMS, CLIENTE_ESTRANGEIRO, 
                         EMPRESA_ORIGEM, REVENDA_ORIGEM) 
                      values (:NumeroCliente,
                                'O',
                                'C',
                                '0',
                                :Categoria,
                                '1',
                                'N',
                                :TipoCliente,
                                1,
                                'N',
                                :Nome,
                                :DDDTelefone,
                                :Telefone,
                                :Ramal,
                                :DDDCelular,
                                :Celular, {cepParametro}
                                :TipoVia,
                                :Endereco,
                                :Complemento,
                                :Bairro,
                                :Cidade,
                                :EmailTrabalho,
                                :EmailCasa,
                                :UF,
                                :DtaCadastro,
                                'S', 'S', 'S', :UsaSMS,'N',
                                :Empresa,
                                :Revenda)
                        ";
            // Empty phone and DDD strings are bound as null instead of empty text. CEP is always
            // bound, even when the statement has no :CEP placeholder.
            DbContext.Execute(sql, new
            {
                parametros.NumeroCliente,
                parametros.Categoria,
                parametros.TipoCliente,
                parametros.Nome,
                DDDTelefone = string.IsNullOrEmpty(parametros.DDDTelefone) ? null : parametros.DDDTelefone,
                Telefone = string.IsNullOrEmpty(parametros.Telefone) ? null : parametros.Telefone,
                parametros.Ramal,
                DDDCelular = string.IsNullOrEmpty(parametros.DDDCelular) ? null : parametros.DDDCelular,
                Celular = string.IsNullOrEmpty(parametros.Celular) ? null : parametros.Celular,
                CEP = parametros.CEP,
                parametros.TipoVia,
                parametros.Endereco,
                parametros.Complemento,
                parametros.Bairro,
                parametros.Cidade,
                parametros.EmailTrabalho,
                parametros.EmailCasa,
                parametros.UF,
                DtaCadastro = parametros.DtaProcessamento,
                UsaSMS = enviaSMS,
                parametros.Empresa,
                parametros.Revenda
            }, transaction);

            // A user code of zero or less skips both the GER_LOG_CADASTROS entry and the
            // field-level change log. GravaClienteProspect can pass a negative code through when
            // no vendor row matched.
            if (parametros.CodigoUsuario > 0)
            {
                // The log key is taken from the same numbering helper used for client numbers,
                // here for the GER_LOG_CADASTROS sequence.
                int codigoLog = new FuncoesGerais().BuscaProximoNumero(1, 1, "GER_LOG_CADASTROS", "LOG_CADASTROS", 1);

                sql = @"
                            INSERT INTO GER_LOG_CADASTROS
                            (LOG_CADASTROS, EMPRESA, REVENDA, USUARIO, DTA_ALTERACAO, TIPO_ALTERACAO, TABELA) 
                            values (:ProxCod,
                                    :Empresa,
                                    :Revenda,
                                    :Usuario,
                                    :DtaAlteracao,
                                    'I',
                                    'FAT_CLIENTE')
                            ";

                DbContext.Execute(sql, new
                {
                    ProxCod = codigoLog,
                    parametros.Empresa,
                    parametros.Revenda,
                    Usuario = parametros.CodigoUsuario,
                    DtaAlteracao = DateTime.Now
                }, transaction);

                // Mirrors the inserted row in typed form for the change log, with numbers parsed
                // from the string fields of the model.
                AtualizarDadosClienteModel cliAlt = new AtualizarDadosClienteModel();

                cliAlt.Cliente = parametros.NumeroCliente;
                cliAlt.Fisjur = "O";
                cliAlt.Clifor = "C";
                cliAlt.SituacaoCredito = 0;
                cliAlt.BloqueioCredito = 1;
                cliAlt.ProdutorRural = 'N';
                cliAlt.Tipocli = "P";
                cliAlt.EnderecoMala = 1;
                cliAlt.CobraTaxa = 'N';
                cliAlt.Nome = parametros.Nome;

                // TryParse turns empty or non-numeric phone parts into null, so for example
                // Telefone "" becomes null and "33334444" becomes 33334444.
                cliAlt.DddTelefone = int.TryParse(parametros.DDDTelefone, out int dddtel) ? dddtel : (int?)null;
                cliAlt.Telefone = long.TryParse(parametros.Telefone, out long fone) ? fone : (long?)null;
                cliAlt.Ramal = parametros.Ramal;
                cliAlt.DddCelular = int.TryParse(parametros.DDDCelular, out int dddcel) ? dddcel : (int?)null;
                cliAlt.Celular = long.TryParse(parametros.Celular, out long cel) ? cel : (long?)null;
                // Unlike the phones, a postal code that fails to parse becomes 0. A "0" CEP, whose
                // column was left out of the insert, is logged as 0.
                cliAlt.CepEntrega = int.TryParse(parametros.CEP, out int cepent) ? cepent : 0;
                cliAlt.TipoviaEntrega = parametros.TipoVia;
                cliAlt.LogradouroEntrega = parametros.Endereco;
                cliAlt.ComplementoEntrega = parametros.Complemento;
                cliAlt.BairroEntrega = parametros.Bairro;
                cliAlt.MunicipioEntrega = parametros.Cidade;
                cliAlt.EmailTrabalho = parametros.EmailTrabalho;
                cliAlt.EmailCasa = parametros.EmailCasa;
                cliAlt.UfEntrega = parametros.UF;
                cliAlt.DtaCadastro = parametros.DtaProcessamento.Date;
                cliAlt.EmpresaOrigem = parametros.Empresa;
                cliAlt.RevendaOrigem = parametros.Revenda;

                // The same object is passed as both arguments, since an insert has no earlier
                // state to compare with.
                new FuncoesGerais().GravaLogAlteracao(parametros.Empresa, parametros.Revenda, "I", "FAT_CLIENTE", parametros.NumeroCliente.ToString(), cliAlt, cliAlt);
            }

            // The vendor link is written only for a positive vendor code. A code of 0, set when
            // FAT_VENDEDOR had no match, skips it.
            if (parametros.Vendedor > 0)
            {
                //Gravando o vendedor do cliente
                FatClienteVendedorModulo fatClienteVendedorModulo = new FatClienteVendedorModulo(DbContext);

                FatClienteVendedorModel vendCli = new FatClienteVendedorModel();
                vendCli.Cliente = parametros.NumeroCliente;
                vendCli.Empresa = parametros.Empresa;
                vendCli.Revenda = parametros.Revenda;
                vendCli.Vendedor = parametros.Vendedor;
                vendCli.Departamento = parametros.Departamento;
                vendCli.DtaInclusao = parametros.DtaProcessamento;

                fatClienteVendedorModulo.PostClienteVendedor(vendCli, transaction);
            }
        }

        /// <summary>
        /// Collects every validation message into one list and raises it with HTTP 412, so the
        /// caller sees all problems together rather than only the first.
        /// </summary>
        private void VerificaParametrosManterCliente(ManterDadosClienteModel parametros, bool validaCpfCnpj = true)
        {
            ExceptionList errors = new ExceptionList();

            // With a document present and validation on, the document is trimmed and checked as a
            // CPF when Tppessoa is "F" and as a CNPJ for any other type. With validation off, a
            // present document is not checked at all.
            if (parametros.Cliente.Cgccpf != null & validaCpfCnpj)
            {
                if (parametros.Cliente.Tppessoa == "F")
                {
                    if (!Utils.CNPComponentes.CNPUtils.CPFValido(parametros.Cliente.Cgccpf.Trim()))
                        errors.AddMessage("CPF do cliente inválido.");
                }
                else
                {
                    if (!Utils.CNPComponentes.CNPUtils.CGCValido(parametros.Cliente.Cgccpf.Trim()))
                        errors.AddMessage("CNPJ do cliente inválido.");
                }
            }
            else if (parametros.Cliente.Cgccpf == null)
            {
                if (parametros.Cliente.Tppessoa == "F" ||
                    parametros.Cliente.Tppessoa == "J")
                {
                    errors.AddMessage("Obrigatório documento do cliente tipo pessoa física/jurídica.");
                }
            }

            // A null TipoVia passes. A non-null value must exist in GerTipoviaModulo.
            if (parametros.Cliente.TipoVia != null && !new GerTipoviaModulo().ExisteRegistro(parametros.Cliente.TipoVia))
                errors.AddMessage("TipoVia não cadastrado.");

            errors.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
        }

        /// <summary>
        /// Returns a client's check-in data, or null when no client has that code. A second query
        /// fills the document and birth or founding date from the person table that matches the
        /// client's type.
        /// </summary>
        public ClienteCheckinModel GetCliente(int codigoCliente)
        {
            string sql = $@"
                            select A.CLIENTE CodigoCliente, 
                                   A.NOME NomeCliente, 
                                   A.DDD_TELEFONE dDDTelefone, 
                                   A.TELEFONE telefone, 
                                   A.DDD_CELULAR dDDCelular, 
                                   A.CELULAR celular, 
                                   coalesce(A.E_MAIL_CASA, A.E_MAIL_TRABALHO) Email, 
                                   A.TIPOVIA_ENTREGA TipoVia, 
                                   A.LOGRADOURO_ENTREGA Endereco, 
                                   A.COMPLEMENTO_ENTREGA Complemento, 
                                   A.MUNICIPIO_ENTREGA Cidade, 
                                   A.UF_ENTREGA Estado, 
                                   A.CEP_ENTREGA cep, 
                                   A.BAIRRO_ENTREGA Bairro, 
                                   A.FISJUR Tppessoa, 
                                   A.FORMA_CONTATO_PREFERIDA FormaContato
                              from FAT_CLIENTE A 
                             where A.CLIENTE = {codigoCliente}
                            ";

            // The base row is read through Conexao.GetInstance() rather than DbContext, so it runs
            // outside any transaction this module holds.
            var parametros = Conexao.GetInstance().Obter<ClienteCheckinModel>(sql, true);
            if (parametros != null)
            {
                // Only "F" reads FAT_PESSOA_FISICA. Every other FISJUR value, including the "O"
                // that InsertCliente writes, reads FAT_PESSOA_JURIDICA.
                if (parametros.Tppessoa == "F")
                {
                    sql = @"
                                select CPF as CPF, 
                                       DTA_NASCIMENTO as DtaNascimento,
                                       IDENTIDADE Identidade
                                from FAT_PESSOA_FISICA
                                where CLIENTE = :CodigoCliente
                                ";
                    var pessoaFisica = DbContext.Obter<FatPessoaFisicaSimplificado>(sql, new { parametros.CodigoCliente });

                    // When no person row exists, the null-conditional leaves Cgccpf and Identidade
                    // null instead of throwing.
                    parametros.Cgccpf = pessoaFisica?.CPF.ToString();
                    parametros.Identidade = pessoaFisica?.Identidade;

                    if (pessoaFisica?.DtaNascimento.HasValue == true)
                    {
                        // The birth date is formatted as day/month/year text, the same format used
                        // for the founding date below.
                        parametros.DataNascimento = pessoaFisica.DtaNascimento.Value.ToString("dd/MM/yyyy");
                    }
                }
                else
                {
                    sql = $@"
                                select CGC as Codigo, 
                                       DTA_FUNDACAO as Descricao
                                from FAT_PESSOA_JURIDICA
                                where CLIENTE = {parametros.CodigoCliente}
                                ";
                    // The founding date arrives as text in Descricao and is parsed with
                    // DateTime.Parse, so it depends on the current culture's date format. It is
                    // then reformatted so both person types fill DataNascimento the same way.
                    var pessoaJuridica = Conexao.GetInstance().Obter<TipoGenericoModel>(sql, false);

                    parametros.Cgccpf = pessoaJuridica?.Codigo;

                    if (!string.IsNullOrWhiteSpace(pessoaJuridica?.Descricao))
                    {
                        parametros.DataNascimento = DateTime.Parse(pessoaJuridica.Descricao).ToString("dd/MM/yyyy");
                    }
                }
            }

            return parametros;
        }

        public RelAutorizacaoDadosCliente GetClienteRelatorio(int cliente)
        {
            string sql = @"SELECT Cliente,
                                    Nome,
                                    LOGRADOURO_ENTREGA Logradouro,
                                    COMPLEMENTO_ENTREGA Complemento,
                                    BAIRRO_ENTREGA Bairro,
                                    CEP_ENTREGA Cep,
                                    MUNICIPIO_ENTREGA Municipio,
                                    UF_ENTREGA UF,
                                    RAMAL Ramal,
                                    DDD_TELEFONE DDD,
                                    TELEFONE Telefone
                             FROM FAT_CLIENTE 
                             WHERE CLIENTE = :cliente";

            // Reads one client's address and phone columns for the authorization report, using a
            // bound parameter for the client code.
            return DbContext.Obter<RelAutorizacaoDadosCliente>(sql, new { cliente });
        }

        /// <summary>
        /// The inner join excludes clients without a FAT_PESSOA_FISICA row. Several clients can
        /// share a CPF, so a list is returned.
        /// </summary>
        public List<ClienteCheckinModel> GetListaClientePessoaFisica(string cpf)
        {
            string sql = @"
                            select A.CLIENTE CodigoCliente, 
                                   A.NOME NomeCliente, 
                                   A.DDD_TELEFONE dDDTelefone, 
                                   A.TELEFONE telefone, 
                                   A.DDD_CELULAR dDDCelular, 
                                   A.CELULAR celular, 
                                   coalesce(A.E_MAIL_CASA, A.E_MAIL_TRABALHO) Email, 
                                   A.TIPOVIA_ENTREGA TipoVia, 
                                   A.LOGRADOURO_ENTREGA Endereco, 
                                   A.COMPLEMENTO_ENTREGA Complemento, 
                                   A.MUNICIPIO_ENTREGA Cidade, 
                                   A.UF_ENTREGA Estado, 
                                   A.CEP_ENTREGA Cep, 
                                   A.BAIRRO_ENTREGA Bairro, 
                                   A.FISJUR Tppessoa, 
                                   A.FORMA_CONTATO_PREFERIDA FormaContato, 
                                   B.CPF Cgccpf, 
                                   B.DTA_NASCIMENTO DataNascimento,
                                   B.IDENTIDADE Identidade
                              from FAT_CLIENTE A, FAT_PESSOA_FISICA B 
                             where A.CLIENTE = B.CLIENTE 
                               and B.CPF = :cpf
                            ";

            return DbContext.ObterLista<ClienteCheckinModel>(sql, new { cpf });
        }

        public List<ClienteCheckinModel> GetListaClientePessoaJuridica(string cgc)
        {
            // Left-pads the CNPJ with zeros to 14 characters, e.g. "123" becomes "00000000000123".
            // Inputs already 14 or more characters long are unchanged, and a null cgc throws here.
            cgc = cgc.PadLeft(14, '0');

            // The same MontaSQLReplicate expression, built for Oracle or not through IsOracle, is
            // used both as the returned Cgccpf and in the filter. The value compared with :CGC is
            // therefore the same one returned to the caller.
            string sql = $@"
                            select A.CLIENTE CodigoCliente, 
                                   A.NOME NomeCliente, 
                                   A.DDD_TELEFONE dDDTelefone, 
                                   A.TELEFONE telefone, 
                                   A.DDD_CELULAR dDDCelular, 
                                   A.CELULAR celular, 
                                   coalesce(A.E_MAIL_CASA, A.E_MAIL_TRABALHO) Email, 
                                   A.TIPOVIA_ENTREGA TipoVia, 
                                   A.LOGRADOURO_ENTREGA Endereco, 
                                   A.COMPLEMENTO_ENTREGA Complemento, 
                                   A.MUNICIPIO_ENTREGA Cidade, 
                                   A.UF_ENTREGA Estado, 
                                   A.CEP_ENTREGA Cep, 
                                   A.BAIRRO_ENTREGA Bairro, 
                                   A.FISJUR Tppessoa, 
                                   A.FORMA_CONTATO_PREFERIDA FormaContato, 
                                   ({Utils.CNPComponentes.CNPUtils.MontaSQLReplicate("0", "B.CGC", 14, DbContext.IsOracle())}) Cgccpf, 
                                   B.DTA_FUNDACAO DataNascimento
                              from FAT_CLIENTE A, FAT_PESSOA_JURIDICA B 
                             where A.CLIENTE = B.CLIENTE 
                               and ({Utils.CNPComponentes.CNPUtils.MontaSQLReplicate("0", "B.CGC", 14, DbContext.IsOracle())}) = :CGC
                            ";

            return DbContext.ObterLista<ClienteCheckinModel>(sql, new { CGC = cgc });
        }

        /// <summary>
        /// Loads sync data for clients whose CPF is in the given list and is greater than zero.
        /// Results are ordered by ID_RESHOP within each query, so order is kept only inside each
        /// batch of a split list.
        /// </summary>
        private List<SyncPackageDmsClienteModel> GetDadosClienteDms(List<string> CPFs)
        {
            string sql = @"SELECT FC.CLIENTE AS Cliente, FPF.CPF AS Cpf, FC.ACEITA_SMS AS AceitaSMS, FC.RECEBE_EMAIL AS AceitaEmail, FC.RECEBE_MALADIRETA AS AceitaMalaDireta, FC.ACEITA_CONTATADO AS AceitaComunicacao, FC.ID_RESHOP AS IdReshop, FC.NOME AS Nome, FC.DDD_TELEFONE AS DddTelefone, FC.TELEFONE AS Telefone, FC.DDD_CELULAR AS DddCelular, FC.CELULAR AS Celular, FC.E_MAIL_CASA AS Email, FC.COMPLEMENTO_ENTREGA AS ComplementoEntrega, FC.NUMERO_ENTREGA AS NumeroEntrega, FC.BAIRRO_ENTREGA AS BairroEntrega, FC.MUNICIPIO_ENTREGA AS CidadeEntrega, FC.UF_ENTREGA AS UfEntrega, FC.CEP_ENTREGA AS CepEntrega, FC.LOGRADOURO_ENTREGA AS LogradouroEntrega, FC.COMPLEMENTO_COBRANCA AS ComplementoCobranca, FC.NUMERO_COBRANCA AS NumeroCobranca, FC.BAIRRO_COBRANCA AS BairroCobranca, FC.MUNICIPIO_COBRANCA AS CidadeCobranca, FC.UF_COBRANCA AS UfCobranca, FC.CEP_COBRANCA AS CepCobranca, FC.LOGRADOURO_COBRANCA AS LogradouroCobranca, FC.DTA_ULTIMA_ALTERACAO AS DtaAlteracao, FC.CUSTOMER_ID_RESHOP AS CustomerIdReshop FROM FAT_CLIENTE FC INNER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE) WHERE FPF.CPF in :CPFs AND FPF.CPF > 0 ORDER BY ID_RESHOP ASC";

            List<SyncPackageDmsClienteModel> resultList = new List<SyncPackageDmsClienteModel>();

            // Oracle accepts at most 1000 expressions in an IN list, so longer lists are queried
            // in slices. A list of exactly 1000 still goes through the single query.
            if (CPFs.Count > 1000)
            {
                int iterador = 0;
                int limiteIterador = 0;

                while (iterador < CPFs.Count)
                {
                    // Moves the slice end forward by 1000, clamped to the list length. For 2500
                    // CPFs the slices are 0–999, 1000–1999 and 2000–2499, which makes three
                    // queries.
                    if ((limiteIterador + 1000) >= CPFs.Count)
                        limiteIterador = CPFs.Count;
                    else
                        limiteIterador += 1000;

                    var listCPFs = new List<string>();
                    // The loop continues from where the previous slice stopped, so the outer while
                    // ends once iterador reaches Count.
                    for (; iterador < limiteIterador; iterador++)
                    {
                        listCPFs.Add(CPFs[iterador]);
                    }

                    var clientesLote = DbContext.Query<SyncPackageDmsClienteModel>(sql, new { CPFs = listCPFs });
                    resultList.AddRange(clientesLote);
                }
            }
            else
            {
                resultList = DbContext.Query<SyncPackageDmsClienteModel>(sql, new { CPFs = CPFs });
            }

            return resultList;
        }

        /// <summary>
        /// Overwrites contact, consent and both address blocks of one client, matched by Cliente.
        /// Every parameter binds to a same-named property of Customer, so null properties clear
        /// their columns. CUSTOMER_ID_RESHOP is left untouched and is changed only by
        /// AtualizaCustomerIdReshop.
        /// </summary>
        public void UpdateCustomer(SyncPackageDmsClienteModel Customer)
        {
            string sql = "UPDATE FAT_CLIENTE SET ID_RESHOP = :IdReshop, DDD_TELEFONE = :DddTelefone, TELEFONE = :Telefone, DDD_CELULAR = :DddCelular, CELULAR = :Celular, E_MAIL_CASA = :Email, ACEITA_SMS = :AceitaSMS, RECEBE_MALADIRETA = :AceitaMalaDireta, ACEITA_CONTATADO = :AceitaComunicacao, RECEBE_EMAIL = :AceitaEmail, COMPLEMENTO_ENTREGA = :ComplementoEntrega, NUMERO_ENTREGA = :NumeroEntrega, BAIRRO_ENTREGA = :BairroEntrega, MUNICIPIO_ENTREGA = :CidadeEntrega, UF_ENTREGA = :UfEntrega, CEP_ENTREGA = :CepEntrega, LOGRADOURO_ENTREGA = :LogradouroEntrega, COMPLEMENTO_COBRANCA = :ComplementoCobranca, NUMERO_COBRANCA = :NumeroCobranca, BAIRRO_COBRANCA = :BairroCobranca, MUNICIPIO_COBRANCA = :CidadeCobranca, UF_COBRANCA = :UfCobranca, CEP_COBRANCA = :CepCobranca, LOGRADOURO_COBRANCA = :LogradouroCobranca, ACEITA_CONTATO_FLYCHAT = :AceitaContatoFlychat WHERE CLIENTE = :Cliente";
            DbContext.Execute(sql, Customer);
        }

        /// <summary>
        /// Sets only CUSTOMER_ID_RESHOP for one client, leaving every other column unchanged.
        /// </summary>
        public void AtualizaCustomerIdReshop(int Cliente, int CustomerIdReshop)
        {
            string sql = "UPDATE FAT_CLIENTE SET CUSTOMER_ID_RESHOP = :CustomerIdReshop WHERE CLIENTE = :Cliente";
            DbContext.Execute(sql, new { Cliente, CustomerIdReshop });
        }
    }
}
