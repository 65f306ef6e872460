/*
 * Holds four jobs for one client: a credit balance lookup, permanent anonymization of a
 * natural-person client, a client lookup by code or CPF, and a save of simplified client data.
 * Anonymization starts at PerguntaRealizarAnonimizacao. It throws a status 208 carrying a yes/no
 * dialog until the request comes back with an answer, and on "S" it calls RealizaAnonimizacao.
 * That method runs a fixed chain of checks, and the first match throws status 412. When all checks
 * pass, AnonimizaCliente rewrites the personal columns inside one transaction. ManterDadosCliente
 * saves either a new or an existing client in its own transaction and rolls it back on any
 * failure.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Reads the client's credit columns, then computes the remaining credit as the limit minus
        /// the open title balance and the open order balance, both as of the processing date.
        /// Example: a limit of 10000, titles of 3000 and orders of 1500 give a SaldoCliente of
        /// 5500.
        /// </summary>
        public DetalhesSituacaoSaldoCliente RetornaDetalhesCliente(int empresa, int revenda, int cliente, DateTime? dataProcessamento)
        {
            // A missing date means the balance is taken as of today.
            if (!dataProcessamento.HasValue)
            {
                dataProcessamento = DateTime.Now;
            }
            // Drops the time part, so the credit check receives a calendar date rather than the
            // current instant.
            dataProcessamento = dataProcessamento.Value.Date;

            // The CASE has no ELSE, so a BLOQUEIO_CREDITO value outside the listed codes gives a
            // null DesSituacao.
            string sql = @"select CLI.CLIENTE as Cliente,
                                       CLI.SITUACAO_CREDITO as SituacaoCredito,
                                       CLI.LIMITE_CREDITO as LimiteCredito,
                                       CLI.VAL_PRIMEIRA_FATURA as ValPrimeiraFatura,
                                       CLI.VAL_ULTIMA_FATURA as ValUltimaFatura,
                                       CLI.DTA_CADASTRO as DtaCadastro,
                                       CLI.DATA_LIMITE_CREDITO as DataLimiteCredito,
                                       CASE CLI.BLOQUEIO_CREDITO
                                         WHEN '0' THEN
                                          'Sem Bloqueio'
                                         WHEN '1' THEN
                                          'Crédito Normal'
                                         WHEN '2' THEN
                                          'Antes Consultar'
                                         WHEN '3' THEN
                                          'Crédito Suspenso'
                                         WHEN '4' THEN
                                          'Advogado'
                                         WHEN '5' THEN
                                          'Venda Suspensa'
                                       END DesSituacao,
                                       CLI.VAL_MAIOR_FATURA as ValMaiorFatura, 
                                       CLI.DTA_MAIOR_FATURA as DataMaiorFatura,
                                       CLI.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
                                       CLI.VAL_ULTIMA_COMPRA ValUltimaCompra
                                   from FAT_CLIENTE CLI
                                  left join FAT_PESSOA_FISICA FIS on FIS.CLIENTE = CLI.CLIENTE
                                  left join FAT_PESSOA_JURIDICA JUR on JUR.CLIENTE = CLI.CLIENTE
                                  WHERE CLI.CLIENTE = :cliente ";

            // The null check below is what handles a client code with no FAT_CLIENTE row.
            var clienteSaldo = DbContext.Obter<DetalhesSituacaoSaldoCliente>(sql, new { cliente = cliente });

            if (clienteSaldo == null)
            {
                // Status 412 marks a failed precondition, the same status the anonymization checks
                // use.
                throw new BeltaroException("Não existe cliente selecionado", "", null, 412);
            }

            // Both balances start at zero, and VerificaCreditoClienteB overwrites them through the
            // ref parameters.
            decimal? SaldoTitulos = new decimal();
            decimal? SaldoPedidos = new decimal();
            FuncoesGerais.VerificaCreditoClienteB(empresa, revenda, 0, 0, 0, clienteSaldo.Cliente, 1, "", dataProcessamento.Value, ref SaldoTitulos, ref SaldoPedidos);
            // A null limit counts as 0, so a client with no limit, 200 in titles and 0 in orders
            // ends up at -200. If either returned balance is null, the lifted decimal arithmetic
            // makes the whole result null.
            var valores = (clienteSaldo.LimiteCredito ?? 0) - (SaldoTitulos + SaldoPedidos);

            // The decimal result is passed through its string form to reach the double property.
            clienteSaldo.SaldoCliente = valores.ToString().ToDouble();
            return clienteSaldo;
        }
        /// <summary>
        /// Each :Name placeholder binds to the property of the same name on the
        /// ClienteAnonimizadoModel.Cliente object, so renaming a property breaks the binding.
        /// AnonimizaCliente requires this statement to touch exactly one row.
        /// </summary>
        private string RetornaSqlUpdateFatCliente()
        {
            return @"UPDATE FAT_CLIENTE SET NOME = :Nome, FANTASIA = :Fantasia, ANONIMIZADO = :Anonimizado, LOGRADOURO_ENTREGA = :LogradouroEntrega, COMPLEMENTO_ENTREGA = :ComplementoEntrega, BAIRRO_ENTREGA = :BairroEntrega, CEP_ENTREGA = :CepEntrega, CEP_COBRANCA = :CepCobranca, MUNICIPIO_ENTREGA = :MunicipioEntrega, UF_ENTREGA = :UfEntrega, LOGRADOURO_COBRANCA = :LogradouroCobranca, COMPLEMENTO_COBRANCA = :ComplementoCobranca, BAIRRO_COBRANCA = :BairroCobranca, MUNICIPIO_COBRANCA = :MunicipioCobranca, UF_COBRANCA = :UfCobranca, CELULAR = :Celular, TELEFONE = :Telefone, E_MAIL_TRABALHO = :EMailTrabalho, E_MAIL_CASA = :EMailCasa, NUMERO_ENTREGA = :NumeroEntrega, NUMERO_COBRANCA = :NumeroCobranca, TWITTER = :Twitter, FACEBOOK = :Facebook, LINKEDIN = :Linkedin, PINTEREST = :Pinterest, INSTAGRAM = :Instagram, HOME_PAGE = :HomePage WHERE CLIENTE = :Cliente";
        }

        /// <summary>
        /// Binds its placeholders from ClienteAnonimizadoModel.PessoaFisica. Its row count is not
        /// checked, so a client with no FAT_PESSOA_FISICA row passes through this step without
        /// error.
        /// </summary>
        private string RetornaSqlUpdateFatPessoaFisica()
        {
            return @"UPDATE FAT_PESSOA_FISICA SET Cpf = :Cpf, IDENTIDADE = :Identidade, NOME_PAI = :NomePai, NOME_MAE = :NomeMae, DDD_COMERCIAL = :DddComercial, TELEFONE_COMERCIAL = :TelefoneComercial,CPF_CONJUGE = :CpfConjuge, NOME_CONJUGE = :NomeConjuge, IDENTIDADE_CONJUGE = :IdentidadeConjuge, LOGRADOURO_COMERCIAL_CONJUGE = :LogradouroComercialConjuge, COMPLEMENTO_COMERCIAL_CONJUGE = :ComplementoComercialConjuge, BAIRRO_COMERCIAL_CONJUGE = :BairroComercialConjuge, CIDADE_COMERCIAL_CONJUGE = :CidadeComercialConjuge, UF_COMERCIAL_CONJUGE = :UfComercialConjuge, CELULAR_CONJUGE = :CelularConjuge, EMPRESA_CONJUGE = :EmpresaConjuge, LOGRADOURO_EMPREGO_ATUAL = :LogradouroEmpregoAtual WHERE CLIENTE = :Cliente";
        }

        /// <summary>
        /// Writes the replacement values carried by the model, which is built from the client code.
        /// The new CPF and both updates share one transaction, so either everything is applied or
        /// nothing is.
        /// </summary>
        private void AnonimizaCliente(int Cliente)
        {
            // The transaction is opened before the try block so the catch can roll it back.
            var transaction = DbContext.BeginTrasaction();
            ClienteAnonimizadoModel AnonimizaCliente = new ClienteAnonimizadoModel(Cliente);

            try
            {
                string sql = string.Empty;
                Int64 cpfAnonimizado = 0;

                // Draws numbers from the anonymized-CPF sequence until it finds one that no
                // FAT_PESSOA_FISICA row holds as its CPF. This keeps the replacement CPF from
                // colliding with a real one. The count query runs inside the same transaction as
                // the updates.
                do
                {
                    cpfAnonimizado = new FuncoesGerais().BuscaProximoNumero(1, 1, "FAT_PESSOA_FISICA_ANONIMIZADO", "CPF", 1, "");
                }
                while (DbContext.ExecuteScalar<Int32>($"SELECT COUNT(CLIENTE) FROM FAT_PESSOA_FISICA WHERE CPF = {cpfAnonimizado}", transaction: transaction) > 0);

                AnonimizaCliente.PessoaFisica.Cpf = cpfAnonimizado;

                sql = RetornaSqlUpdateFatPessoaFisica();
                DbContext.Execute(sql, AnonimizaCliente.PessoaFisica, transaction, true);

                sql = RetornaSqlUpdateFatCliente();
                // Any row count other than exactly one aborts the operation. A result of zero
                // means the FAT_CLIENTE row does not exist, and the person update already made is
                // undone by the rollback.
                if (DbContext.Execute(sql, AnonimizaCliente.Cliente, transaction, true) != 1)
                {
                    throw new BeltaroException("Erro ao anonimizar");
                }

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // Every failure lands here, including the one-row check above. The rollback undoes
                // both updates, and the error is rethrown with status 500 and the original message
                // attached.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Erro ao realizar a operação", ex.Message, new System.Diagnostics.StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Only an ANONIMIZADO value of 'S' counts as anonymized. A null column or a missing row
        /// compares unequal and returns false.
        /// </summary>
        private bool ClienteEstaAnonimizado(int Cliente)
        {
            return DbContext.ExecuteScalar<char?>($"SELECT ANONIMIZADO FROM FAT_CLIENTE WHERE CLIENTE = {Cliente}") == 'S';
        }

        /// <summary>
        /// Treats the client as a natural person only when FISJUR is exactly 'F'.
        /// </summary>
        public bool ClientePessoaFisica(int cliente)
        {
            return DbContext.ExecuteScalar<char>("SELECT FISJUR FROM FAT_CLIENTE WHERE CLIENTE = :cliente ", new { cliente = cliente }) == 'F';
        }

        /// <summary>
        /// Mirrors ClientePessoaFisica but tests for 'J'.
        /// </summary>
        public bool ClientePessoaJuridica(int cliente)
        {
            return DbContext.ExecuteScalar<char>("SELECT FISJUR FROM FAT_CLIENTE WHERE CLIENTE = :cliente ", new { cliente = cliente }) == 'J';
        }

        /// <summary>
        /// Finds the latest entry/exit date among the client's fiscal movements, ignoring statuses
        /// F and C. It reports true when that date falls strictly after midnight of the same
        /// calendar day five years ago. A movement four years back blocks anonymization. A movement
        /// stamped exactly at that midnight does not. When the client has no qualifying movement,
        /// MAX returns null and the method answers false.
        /// </summary>
        private bool VerificaMovimentoFiscal(int Cliente)
        {
            string condicao = $"SELECT MAX(DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA WHERE CLIENTE = {Cliente} AND STATUS NOT IN ('F', 'C')";

            DateTime? movimento = DbContext.ExecuteScalar<DateTime?>(condicao);

            if (movimento == null)
            {
                return false;
            }

            // Equivalent to today's date at midnight, so the five-year window does not depend on
            // the current time of day.
            DateTime movimentoLimite = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            return movimento.Value > movimentoLimite.AddYears(-5);
        }

        /// <summary>
        /// Any title whose status is not PT or CA blocks anonymization.
        /// </summary>
        private bool VerificaMovimentoFinanceiro(int Cliente)
        {
            string condicao = $"SELECT COUNT(TITULO) FROM FIN_TITULO WHERE STATUS NOT IN ('PT', 'CA') AND CLIENTE = {Cliente}";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Reaches counter sales through the client's contact rows, matching on EMPRESA, REVENDA
        /// and the contact. No status is excluded, so any linked counter record blocks
        /// anonymization.
        /// </summary>
        private bool VerificaMovimentoPecas(int Cliente)
        {
            string condicao = "SELECT COUNT (CC.CONTATO) FROM CAC_CONTATO CC INNER JOIN PEC_PECA_BALCAO PPB ON(PPB.EMPRESA = CC.EMPRESA AND PPB.REVENDA = CC.REVENDA AND PPB.ATENDE_BALCAO = CC.CONTATO) " +
                              $"WHERE CC.CLIENTE = {Cliente}";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Counts service orders tied to the client's contacts whose SITUACAO_OS is not 7 or 9.
        /// </summary>
        private bool VerificaMovimentoServico(int Cliente)
        {
            string condicao = "SELECT COUNT(CC.CONTATO) FROM CAC_CONTATO CC INNER JOIN OFI_ORDEM_SERVICO OFS ON (OFS.EMPRESA = CC.EMPRESA AND OFS.REVENDA = CC.REVENDA AND OFS.CONTATO = CC.CONTATO) " +
                              $"WHERE CC.CLIENTE = {Cliente} " +
                              "AND OFS.SITUACAO_OS NOT IN (7, 9)";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Same contact-based join as the service check, applied to quotes and excluding situations
        /// 8 and 9.
        /// </summary>
        private bool VerificaMovimentoOrcamento(int Cliente)
        {
            string condicao = "SELECT COUNT(CC.CONTATO) FROM CAC_CONTATO CC INNER JOIN OFI_ORCAMENTO OC ON (OC.EMPRESA = CC.EMPRESA AND OC.REVENDA = CC.REVENDA AND OC.CONTATO = CC.CONTATO) " +
                              $"WHERE CC.CLIENTE = {Cliente} " +
                              "AND OC.SITUACAO NOT IN (8, 9)";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Goes through the vehicles on the client's owner records, matched by chassis. Any recall
        /// row still lacking a USUARIO_BAIXA blocks anonymization.
        /// </summary>
        private bool VerificaMovimentoRecall(int Cliente)
        {
            string condicao = "SELECT COUNT(OFP.CHASSI) FROM OFI_FICHA_PROPRIETARIO OFP INNER JOIN OFI_RECALL_VEICULO ORV ON (ORV.CHASSI = OFP.CHASSI) " +
                              $"WHERE OFP.CLIENTE = {Cliente} " +
                              "AND ORV.USUARIO_BAIXA IS NULL";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Matches the client as CLIENTE_RESERVA on vehicle orders, excluding situations 8 and 9.
        /// </summary>
        private bool VerificaMovimentoPedido(int Cliente)
        {
            string condicao = "SELECT COUNT(PEDIDO) FROM VEI_PEDIDO " +
                              $"WHERE CLIENTE_RESERVA = {Cliente} " +
                              "AND SITUACAO NOT IN (8, 9)";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Contact-based check on vehicle proposals, excluding situations 7, 8 and 9.
        /// </summary>
        private bool VerificaMovimentoProposta(int Cliente)
        {
            string condicao = "SELECT COUNT(CC.CONTATO) FROM CAC_CONTATO CC INNER JOIN VEI_PROPOSTA VP ON (VP.EMPRESA = CC.EMPRESA AND VP.REVENDA = CC.REVENDA AND VP.CONTATO = CC.CONTATO) " +
                             $"WHERE CC.CLIENTE = {Cliente} " +
                             "AND VP.SITUACAO NOT IN (7, 8, 9)";
            return DbContext.ExecuteScalar<int>(condicao) > 0;
        }

        /// <summary>
        /// Guards the anonymization with checks that run in a fixed order. Each one throws status
        /// 412 with its own message, so the caller sees only the first reason that applies even
        /// when several do. A code of zero or below is rejected before any query runs.
        /// </summary>
        public void RealizaAnonimizacao(int Cliente)
        {
            if (Cliente <= 0)
            {
                throw new BeltaroException("Informe um cliente válido.", null, 412);
            }

            // Legal-entity clients, and any other FISJUR value, are refused here because only
            // natural persons are anonymized.
            if (!ClientePessoaFisica(Cliente))
            {
                throw new BeltaroException("Cliente não é pessoa física.", null, 412);
            }

            // Stops a second run, which would otherwise draw another replacement CPF and overwrite
            // the data again.
            if (ClienteEstaAnonimizado(Cliente))
            {
                throw new BeltaroException("Cliente já está anonimizado.", null, 412);
            }

            if (VerificaMovimentoFiscal(Cliente))
            {
                throw new BeltaroException("Cliente possui movimentação fiscal.", null, 412);
            }

            if (VerificaMovimentoFinanceiro(Cliente))
            {
                throw new BeltaroException("Cliente possui movimentação financeira.", null, 412);
            }

            if (VerificaMovimentoPecas(Cliente))
            {
                throw new BeltaroException("Cliente possui atendimento em aberto (peças).", null, 412);
            }

            if (VerificaMovimentoServico(Cliente))
            {
                throw new BeltaroException("Cliente possui OS aberta.", null, 412);
            }

            if (VerificaMovimentoOrcamento(Cliente))
            {
                throw new BeltaroException("Cliente possui orçamento.", null, 412);
            }

            if (VerificaMovimentoPedido(Cliente))
            {
                throw new BeltaroException("Cliente possui reserva (veículos).", null, 412);
            }

            if (VerificaMovimentoRecall(Cliente))
            {
                throw new BeltaroException("Cliente possui recall.", null, 412);
            }

            if (VerificaMovimentoProposta(Cliente))
            {
                throw new BeltaroException("Cliente possui proposta (veículos).", null, 412);
            }

            // Reached only after every check has returned false.
            AnonimizaCliente(Cliente);
        }

        /// <summary>
        /// Implements a two-round confirmation. An empty answer throws status 208 with a yes/no
        /// dialog, and the caller resends the request with the answer filled in. "S" runs the
        /// anonymization, while any other non-empty answer returns without doing anything.
        /// </summary>
        public void PerguntaRealizarAnonimizacao(PerguntaRealizarAnonimizacaoRequest request)
        {
            if (string.IsNullOrEmpty(request.PerguntaRealizarAnonimizacao))
            {
                var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa ação é permanente. Após isso não será possível recuperar os dados do cliente. \r\n Deseja Continuar?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, dialogo: dialogo);
            }
            else
            {
                if (request.PerguntaRealizarAnonimizacao == "S")
                {
                    RealizaAnonimizacao(request.Cliente);
                }
            }
        }

        /// <summary>
        /// Resolves a client code. A nonzero code is looked up directly; otherwise the CPF is used.
        /// Any exception in either lookup is replaced by a not-found message, so the original cause
        /// is not passed on.
        /// </summary>
        public int ConfirmarClientes(int cliente, string cpf)
        {
            int codigoCliente = 0;

            if (cliente != 0)
            {
                try
                {
                    string condicao = $"select Cliente from FAT_CLIENTE where CLIENTE = {cliente}";
                    codigoCliente = DbContext.ObterScalar<int>(condicao, cliente);
                }
                catch (Exception)
                {
                    throw new BeltaroException("Cliente não cadastrado");
                }
            }
            else
            {
                try
                {
                    // Inside the try, so a CPF that fails conversion is also reported as "no
                    // client with this CPF".
                    codigoCliente = ObterCliente(cpf.ToLong());
                }
                catch (Exception)
                {
                    throw new BeltaroException("Não foi encontrato nenhum cliente com esse CPF");
                }
            }

            return codigoCliente;
        }

        /// <summary>
        /// Validates the request and normalizes the CPF/CNPJ. It logs the previous state of an
        /// existing row, then inserts when Modo is "I" and updates otherwise. All writes share one
        /// transaction.
        /// </summary>
        public ManterDadosClienteRespostaModel ManterDadosCliente(ManterDadosClienteModel parametros, bool validaCpfCnpj = true)
        {
            VerificaParametrosManterCliente(parametros, validaCpfCnpj);

            // A null document becomes an empty string so the string operations below can run
            // without a null check.
            parametros.Cliente.Cgccpf = parametros.Cliente.Cgccpf is null ? "" : parametros.Cliente.Cgccpf.RemoveMascara();
            
            if (parametros.Cliente.Tppessoa == "J")
            {
                // Company documents are left-padded to 14 digits, so "123" becomes
                // "00000000000123". CPFs are not padded.
                parametros.Cliente.Cgccpf = parametros.Cliente.Cgccpf.PadLeft(14, '0');
            }

            ManterDadosClienteRespostaModel response = new();

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Strips any '.', '-' and '/' characters that are still present after the mask
                // removal.
                parametros.Cliente.Cgccpf = parametros.Cliente.Cgccpf.Replace(".", "").Replace("-", "").Replace("/", "");

                // An empty or unparsable date becomes null, and a parsed one loses its time part.
                // For legal entities the same value is stored as the founding date.
                DateTime? dtNascimento = string.IsNullOrEmpty(parametros.Cliente.DataNascimento) || !(DateTime.TryParse(parametros.Cliente.DataNascimento, out var DataNascimento)) ? null : ((DateTime?)DataNascimento).ZeraHora();

                string sql = string.Empty;
                // Zero also passes this test. The old row is logged as an "A" change only when it
                // exists, and it is read before any write so the log shows the previous values.
                if (parametros.Cliente.CodigoCliente >= 0)
                {
                    sql = @"select CLIENTE as CodigoCliente,
                                         NOME as NomeCliente,
                                         FISJUR as Tppessoa,
                                         DDD_TELEFONE as DDDTelefone,
                                         TELEFONE as Telefone,
                                         DDD_CELULAR as DDDCelular,
                                         CELULAR as Celular,
                                         E_MAIL_CASA as Email,
                                         FORMA_CONTATO_PREFERIDA as FormaContato,
                                         UF_ENTREGA as Estado,
                                         MUNICIPIO_ENTREGA as Cidade,
                                         BAIRRO_ENTREGA as Bairro,
                                         CEP_ENTREGA as Cep,
                                         TIPOVIA_ENTREGA as TipoVia,
                                         LOGRADOURO_ENTREGA as Endereco,
                                         COMPLEMENTO_ENTREGA as Complemento
                                    from FAT_CLIENTE
                                   where CLIENTE = :Cliente";
                    var clienteAntes = DbContext.Obter<ClienteManterDadosModel>(sql, new { Cliente = parametros.Cliente.CodigoCliente }, transaction);
                    if (clienteAntes != null)
                    {
                        FuncoesGerais.GravaLogAlteracao(parametros.Empresa, parametros.Revenda, "A", "FAT_CLIENTE", parametros.Cliente.CodigoCliente.ToString(), clienteAntes, parametros.Cliente);
                    }
                }

                if (parametros.Modo == "I")
                {
                    // Creates the client through the prospect routine, which returns the new code.
                    // FISJUR and the preferred contact form are then set on that new row.
                    response.CodigoCliente = GravaClienteProspect(parametros.Empresa, parametros.Revenda, parametros.CodigoUsuario, -1, parametros.Cliente, transaction);
                    sql = @"update FAT_CLIENTE set 
                                        FISJUR = :TpPessoa,
                                        FORMA_CONTATO_PREFERIDA = :FormaContato
                                    where CLIENTE = :Cliente";
                    DbContext.Execute(sql, new { TpPessoa = parametros.Cliente.Tppessoa, Cliente = response.CodigoCliente, FormaContato = parametros.Cliente.FormaContato }, transaction);

                    // "F" creates a natural-person row with the CPF converted to a number. "J"
                    // creates a legal-entity row with the document kept as text and fixed defaults
                    // for the state registration and tax flags. Any other type creates neither
                    // row.
                    if (parametros.Cliente.Tppessoa == "F")
                    {
                        new FatPessoaFisicaModulo(DbContext).PostPessoaFisicaSimplificado(new FatPessoaFisicaSimplificado { Cliente = response.CodigoCliente, CPF = parametros.Cliente.Cgccpf.ToLong(), Contador = Convert.ToInt32(0), DtaNascimento = dtNascimento }, transaction);
                    }
                    else if (parametros.Cliente.Tppessoa == "J")
                    {
                        new FatPessoaJuridicaModulo(DbContext).PostPessoaJuridicaSimplificado(new FatPessoaJuridicaSimplificado { Cliente = response.CodigoCliente, CGC = parametros.Cliente.Cgccpf, DtaFundacao = dtNascimento, InscricaoEstadual = "ISENTO", IncidePISST = 'S', IncideCofinsST = 'S', IncideCSLL = 'S', Contador = 0 }, transaction);
                    }
                }
                else
                {
                    // On update, the caller's client code is returned unchanged.
                    response.CodigoCliente = parametros.Cliente.CodigoCliente;
                    sql = @"
                            update FAT_CLIENTE
                            set NOME = :NomeCliente,
                                DDD_TELEFONE = :DDDTelefone,
                                TELEFONE = :Telefone,
                                DDD_CELULAR = :DDDCelular,
                                CELULAR = :Celular,
                                E_MAIL_CASA = :Email,
                                TIPOVIA_ENTREGA = :TipoVia,
                                LOGRADOURO_ENTREGA = :Endereco,
                                COMPLEMENTO_ENTREGA = :Complemento,
                                MUNICIPIO_ENTREGA = :Cidade,
                                UF_ENTREGA = :Estado,
                                CEP_ENTREGA = :Cep,
                                FORMA_CONTATO_PREFERIDA = :FormaContato,
                                BAIRRO_ENTREGA = :Bairro,
                                FISJUR = :Tppessoa,
                                ENVIO_RENNOTIA = 'N'
                            WHERE CLIENTE = :CodigoCliente
                            ";

                    // Phone parts that are not numeric become null. Numeric ones lose leading
                    // zeros and surrounding spaces, so "011" is stored as "11".
                    parametros.Cliente.DDDTelefone = int.TryParse(parametros.Cliente.DDDTelefone, out var DDDTelefone) ? DDDTelefone.ToString() : null;
                    parametros.Cliente.Telefone = long.TryParse(parametros.Cliente.Telefone, out var Telefone) ? Telefone.ToString() : null;
                    parametros.Cliente.DDDCelular = int.TryParse(parametros.Cliente.DDDCelular, out var DDDCelular) ? DDDCelular.ToString() : null;
                    parametros.Cliente.Celular = long.TryParse(parametros.Cliente.Celular, out var Celular) ? Celular.ToString() : null;

                    // Placeholders bind to the properties of parametros.Cliente, which is why the
                    // phone fields are normalized first.
                    DbContext.Execute(sql, parametros.Cliente, transaction);

                    // Updates the natural-person row when one exists and creates it otherwise, so
                    // an older client without that row gets one.
                    if (parametros.Cliente.Tppessoa == "F")
                    {
                        sql = @"
                                select CLIENTE
                                from FAT_PESSOA_FISICA
                                where CLIENTE = :Cliente
                                ";
                        var existe = DbContext.ObterScalar<int?>(sql, new { Cliente = parametros.Cliente.CodigoCliente }, transaction);

                        if (existe != null)
                        {
                            sql = @"
                                    update FAT_PESSOA_FISICA
                                        set CPF            = :CPF,
                                            DTA_NASCIMENTO = :DataNascimento
                                    where CLIENTE = :Cliente
                                    ";
                            var parms = new
                            {
                                CPF = parametros.Cliente.Cgccpf,
                                Cliente = parametros.Cliente.CodigoCliente,
                                DataNascimento = dtNascimento
                            };
                            DbContext.Execute(sql, parms, transaction);
                        }
                        else
                        {
                            new FatPessoaFisicaModulo(DbContext).PostPessoaFisicaSimplificado(new FatPessoaFisicaSimplificado { Cliente = response.CodigoCliente, CPF = parametros.Cliente.Cgccpf.ToLong(), Contador = Convert.ToInt32(0), DtaNascimento = dtNascimento }, transaction);
                        }
                    }
                    else
                    {
                        // Every type other than "F" reaches this branch, including an empty value,
                        // so the legal-entity row is updated or created for it.
                        sql = @"
                                select CLIENTE
                                from FAT_PESSOA_JURIDICA
                                where CLIENTE = :Cliente
                                ";

                        var existe = DbContext.ObterScalar<int?>(sql, new { Cliente = parametros.Cliente.CodigoCliente }, transaction);
                        if (existe != null)
                        {
                            sql = @"
                                    update FAT_PESSOA_JURIDICA
                                        set CGC          = :CGC,
                                            DTA_FUNDACAO = :DtaFundacao
                                    where CLIENTE = :Cliente
                                    ";
                            var parms = new
                            {
                                CGC = parametros.Cliente.Cgccpf,
                                Cliente = parametros.Cliente.CodigoCliente,
                                DtaFundacao = dtNascimento
                            };
                            DbContext.Execute(sql, parms, transaction);
                        }
                        else
                        {
                            new FatPessoaJuridicaModulo(DbContext).PostPessoaJuridicaSimplificado(new FatPessoaJuridicaSimplificado { Cliente = response.CodigoCliente, CGC = parametros.Cliente.Cgccpf, DtaFundacao = dtNascimento, InscricaoEstadual = "ISENTO", IncidePISST = 'S', IncideCofinsST = 'S', IncideCSLL = 'S', Contador = 0 }, transaction);
                        }
                    }
                }

                // The commit happens only after every write has succeeded, and the response is
                // returned only after the commit.
                DbContext.CommitTransaction(transaction);
                return response;
            }
            catch (Exception)
            {

                // Rolls back all writes made by this call and rethrows the original exception
                // unchanged.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

        }
    }
}
