/*
 * Writes customer rows in FAT_CLIENTE in three ways: a partial update that sets only the fields
 * filled in on a FatClienteSimplificado, a full insert of that same model, and a validated full
 * update from a DadosClienteRequest. The full update has two overloads. The one without a
 * transaction opens a transaction, delegates to the transactional overload, and then commits or
 * rolls back. The transactional overload loads the current row, collects every validation problem
 * before raising them together, syncs the default segment, logs the before/after change, and then
 * runs an UPDATE that writes every listed column. Both update paths also set ENVIO_RENNOTIA to
 * 'N'.
 */
using System.Net;
using System;
using System.Diagnostics;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// FAT_CLIENTE - Cliente.
    /// </summary>
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Atualiza Cliente Simplificado
        /// </summary>
        /// <param name="ClienteSimplificado">Cliente Simplificado</param>
        public void UpdateClienteSimplificado(FatClienteSimplificado ClienteSimplificado, IDbTransaction transaction = null)
        {
            // FISJUR is always written and comes first in the SET list, so each optional fragment
            // below can safely start with a comma without leaving a leading or dangling one.
            string sql = "update FAT_CLIENTE set ";
            sql += "FISJUR = :Fisjur ";

            // Each optional column is added only when its value counts as filled, so an unfilled
            // property leaves the stored value as it is instead of overwriting it. Int and long
            // fields are tested through CNPUtils helpers, nullable flags by a plain null check,
            // and strings by IsNullOrEmpty.
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.ClienteTitular) ? ",CLIENTE_TITULAR = :ClienteTitular " : "";
            // For these nullable fields only null is skipped, so a non-null value such as 'N' is
            // still written.
            sql += ClienteSimplificado.Clifor != null ? ",CLIFOR = :Clifor " : "";
            sql += ClienteSimplificado.SituacaoCredito != null ? ",SITUACAO_CREDITO = :SituacaoCredito " : "";
            sql += ClienteSimplificado.BloqueioCredito != null ? ",BLOQUEIO_CREDITO = :BloqueioCredito " : "";
            sql += ClienteSimplificado.ProdutorRural != null ? ",PRODUTOR_RURAL = :ProdutorRural " : "";
            sql += ClienteSimplificado.ProdutorRuralSemContraNota != null ? ",PRODUTOR_RURAL_SEM_CONTRA_NOTA = :ProdutorRuralSemContraNota " : "";
            // Tipocli is skipped when it is null and also when it is 0. A request with Tipocli = 0
            // therefore leaves TIPOCLI unchanged rather than storing zero.
            sql += (ClienteSimplificado.Tipocli != null && ClienteSimplificado.Tipocli != 0) ? ",TIPOCLI = :Tipocli " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.EnderecoMala) ? ",ENDERECO_MALA = :EnderecoMala " : "";
            sql += ClienteSimplificado.CobraTaxa != null ? ",COBRA_TAXA = :CobraTaxa " : "";
            sql += ClienteSimplificado.RecebeEmail != null ? ",RECEBE_EMAIL = :RecebeEmail " : "";
            sql += ClienteSimplificado.RecebeMaladireta != null ? ",RECEBE_MALADIRETA = :RecebeMaladireta " : "";
            sql += ClienteSimplificado.AceitaContatado != null ? ",ACEITA_CONTATADO = :AceitaContatado " : "";
            sql += ClienteSimplificado.AceitaSms != null ? ",ACEITA_SMS = :AceitaSms " : "";
            sql += ClienteSimplificado.TipoDependente != null ? ",TIPO_DEPENDENTE = :TipoDependente " : "";
            sql += ClienteSimplificado.EmiteCupom != null ? ",EMITE_CUPOM = :EmiteCupom " : "";
            sql += ClienteSimplificado.EmiteNotasFiscais != null ? ",EMITE_NOTAS_FISCAIS = :EmiteNotasFiscais " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.CodigoPais) ? ",CODIGO_PAIS = :CodigoPais " : "";
            // String fields use IsNullOrEmpty, so an empty string can never clear a text column
            // through this method; only a non-empty value replaces the stored one.
            sql += !String.IsNullOrEmpty(ClienteSimplificado.NomePais) ? ",NOME_PAIS = :NomePais " : "";
            sql += ClienteSimplificado.ClienteEstrangeiro != null ? ",CLIENTE_ESTRANGEIRO = :ClienteEstrangeiro " : "";
            sql += ClienteSimplificado.SituacaoIrregular != null ? ",SITUACAO_IRREGULAR = :SituacaoIrregular " : "";
            // NOME follows the same rule: a blank name in the request keeps the existing name.
            sql += !String.IsNullOrEmpty(ClienteSimplificado.Nome) ? ",NOME = :Nome " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.DDDTelefone) ? ",DDD_TELEFONE = :DDDTelefone " : "";
            // Phone, cellphone and fax numbers are checked as long values, while their area codes
            // are checked as int, which matches the two helper calls used here.
            sql += CNPUtils.PreenchidoCampoLong(ClienteSimplificado.Telefone) ? ",TELEFONE = :Telefone " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.Ramal) ? ",RAMAL = :Ramal " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.DDDCelular) ? ",DDD_CELULAR = :DDDCelular " : "";
            sql += CNPUtils.PreenchidoCampoLong(ClienteSimplificado.Celular) ? ",CELULAR = :Celular " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.DDDFax) ? ",DDD_FAX = :DDDFax " : "";
            sql += CNPUtils.PreenchidoCampoLong(ClienteSimplificado.Fax) ? ",FAX = :Fax " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.PaisCelular) ? ",PAIS_CELULAR = :PaisCelular " : "";
            // CEP_ENTREGA is written on its own, without any CEP/UF consistency check like the one
            // in AtualizarDadosCliente, so a partial address can be stored through this path.
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.CepEntrega) ? ",CEP_ENTREGA = :CepEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.TipoviaEntrega) ? ",TIPOVIA_ENTREGA = :TipoviaEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.LogradouroEntrega) ? ",LOGRADOURO_ENTREGA = :LogradouroEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.ComplementoEntrega) ? ",COMPLEMENTO_ENTREGA = :ComplementoEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.BairroEntrega) ? ",BAIRRO_ENTREGA = :BairroEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.MunicipioEntrega) ? ",MUNICIPIO_ENTREGA = :MunicipioEntrega " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.EMailTrabalho) ? ",E_MAIL_TRABALHO = :EMailTrabalho " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.EMailCasa) ? ",E_MAIL_CASA = :EMailCasa " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.UfEntrega) ? ",UF_ENTREGA = :UfEntrega " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.Regiao) ? ",REGIAO = :Regiao " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.Mailing) ? ",MAILING = :Mailing " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.Categoria) ? ",CATEGORIA = :Categoria " : "";
            // Date fields are written whenever they are non-null. DTA_ULTIMA_ALTERACAO is not
            // stamped automatically here, unlike the full update, so it only changes if the caller
            // sets it.
            sql += ClienteSimplificado.DtaCadastro != null ? ",DTA_CADASTRO = :DtaCadastro " : "";
            sql += ClienteSimplificado.DtaUltimaAlteracao != null ? ",DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.EmpresaOrigem) ? ",EMPRESA_ORIGEM = :EmpresaOrigem " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.RevendaOrigem) ? ",REVENDA_ORIGEM = :RevendaOrigem " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.Origem) ? ",ORIGEM = :Origem " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.Fantasia) ? ",FANTASIA = :Fantasia " : "";
            sql += CNPUtils.PreenchidoCampoInt(ClienteSimplificado.EnderecoCobranca) ? ",ENDERECO_COBRANCA = :EnderecoCobranca " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.CaixaPostal) ? ",CAIXA_POSTAL = :CaixaPostal " : "";
            sql += !String.IsNullOrEmpty(ClienteSimplificado.Observacao) ? ",OBSERVACAO = :Observacao " : "";
            sql += ClienteSimplificado.ProdutorRuralOptFolhapag != null ? ",PRODUTOR_RURAL_OPT_FOLHAPAG = :ProdutorRuralOptFolhapag " : "";
            // SCRM_ID is only skipped when null, so any non-null identifier sent by the caller
            // overwrites the stored one.
            sql += ClienteSimplificado.ScrmId != null ? ",SCRM_ID = :ScrmId " : "";
            // ENVIO_RENNOTIA is reset to 'N' on every update, whatever fields were sent, so the row is
            // marked as not yet sent again after any change.
            sql += ",ENVIO_RENNOTIA = 'N' ";

            // The row is picked only by CLIENTE, so ClienteSimplificado.Cliente must hold the key
            // of the row being changed. The :Cliente placeholder is bound from that property like
            // the others.
            sql += " where CLIENTE = :Cliente";

            // The same object supplies every :Name placeholder. Its properties that were not added
            // to the SET list are simply not referenced by this statement.
            DbContext.Execute(sql, ClienteSimplificado, transaction);
        }

        /// <summary>
        /// Insere Cliente Simplificado
        /// </summary>
        /// <param name="ClienteSimplificado">Cliente Simplificado</param>
        public void PostClienteSimplificado(FatClienteSimplificado ClienteSimplificado, IDbTransaction transaction = null)
        {
            // Any failure, including a duplicate CLIENTE key, is rethrown as a BeltaroException
            // that keeps only the message text, not the original exception.
            try
            {
                // Every column is listed, so whatever each property holds, including nulls, is
                // sent for its column. GRUPO_EMPRESARIAL and ICMS_COMO_DESCONTO are inserted here,
                // although the simplified update never changes them.
                string sql = $@"INSERT INTO FAT_CLIENTE
                           (CLIENTE,
                            CLIENTE_TITULAR,
                            FISJUR,
                            CLIFOR,
                            SITUACAO_CREDITO,
                            BLOQUEIO_CREDITO,
                            PRODUTOR_RURAL,
                            PRODUTOR_RURAL_SEM_CONTRA_NOTA,
                            TIPOCLI,
                            ENDERECO_MALA,
                            COBRA_TAXA,
                            RECEBE_EMAIL,
                            RECEBE_MALADIRETA,
                            ACEITA_CONTATADO,
                            ACEITA_SMS,
                            TIPO_DEPENDENTE,
                            EMITE_CUPOM,
                            EMITE_NOTAS_FISCAIS,
                            CODIGO_PAIS,
                            NOME_PAIS,
                            CLIENTE_ESTRANGEIRO,
                            SITUACAO_IRREGULAR,
                            NOME,
                            DDD_TELEFONE,
                            TELEFONE,
                            RAMAL,
                            DDD_CELULAR,
                            CELULAR,
                            DDD_FAX,
                            FAX,
                            PAIS_CELULAR,
                            CEP_ENTREGA,
                            TIPOVIA_ENTREGA,
                            LOGRADOURO_ENTREGA,
                            COMPLEMENTO_ENTREGA,
                            BAIRRO_ENTREGA,
                            MUNICIPIO_ENTREGA,
                            E_MAIL_TRABALHO,
                            E_MAIL_CASA,
                            UF_ENTREGA,
                            REGIAO,
                            MAILING,
                            CATEGORIA,
                            DTA_CADASTRO,
                            DTA_ULTIMA_ALTERACAO,
                            EMPRESA_ORIGEM,
                            REVENDA_ORIGEM,
                            ORIGEM,
                            FANTASIA,
                            ENDERECO_COBRANCA,
                            CAIXA_POSTAL,
                            OBSERVACAO,
                            GRUPO_EMPRESARIAL,
                            ICMS_COMO_DESCONTO)
                        VALUES
                           (:Cliente,
                            :ClienteTitular,
                            :Fisjur,
                            :Clifor,
                            :SituacaoCredito,
                            :BloqueioCredito,
                            :ProdutorRural,
                            :ProdutorRuralSemContraNota,
                            :Tipocli,
                            :EnderecoMala,
                            :CobraTaxa,
                            :RecebeEmail,
                            :RecebeMaladireta,
                            :AceitaContatado,
                            :AceitaSms,
                            :TipoDependente,
                            :EmiteCupom,
                            :EmiteNotasFiscais,
                            :CodigoPais,
                            :NomePais,
                            :ClienteEstrangeiro,
                            :SituacaoIrregular,
                            :Nome,
                            :DDDTelefone,
                            :Telefone,
                            :Ramal,
                            :DDDCelular,
                            :Celular,
                            :DDDFax,
                            :Fax,
                            :PaisCelular,
                            :CepEntrega,
                            :TipoviaEntrega,
                            :LogradouroEntrega,
                            :ComplementoEntrega,
                            :BairroEntrega,
                            :MunicipioEntrega,
                            :EMailTrabalho,
                            :EMailCasa,
                            :UfEntrega,
                            :Regiao,
                            :Mailing,
                            :Categoria,
                            :DtaCadastro,
                            :DtaUltimaAlteracao,
                            :EmpresaOrigem,
                            :RevendaOrigem,
                            :Origem,
                            :Fantasia,
                            :EnderecoCobranca,
                            :CaixaPostal,
                            :Observacao,
                            :GrupoEmpresarial,
                            :IcmsComoDesconto)";

                // The caller's transaction, if any, is passed through, so the insert commits or
                // rolls back with the caller's unit of work. With no transaction it runs on its
                // own.
                DbContext.Execute(sql, ClienteSimplificado, transaction);
            }

            catch (Exception e)
            {
                // The error text is prefixed with a fixed message, and the database error message
                // is appended after it.
                throw new BeltaroException($"Falha ao inserir Cliente Simplificado. {e.Message}");
            }
        }

        /// <summary>
        /// Atualiza dados do cliente
        /// </summary>
        /// <param name="cliente">Dados para atualização</param>
        /// <exception cref="BeltaroException"></exception>
        public void AtualizarDadosCliente(DadosClienteRequest cliente)
        {
            // This overload owns the transaction: it begins it, delegates all validation and
            // writing to the transactional overload, and ends it here. Callers that already hold a
            // transaction should call the other overload instead.
            IDbTransaction dbTransaction = DbContext.BeginTrasaction();

            try
            {
                // Commit is reached only if validation passed and every write in the inner
                // overload succeeded, so the segment change and the customer UPDATE are committed
                // together.
                AtualizarDadosCliente(cliente, dbTransaction);
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception e)
            {
                // On any failure, including validation errors raised before any write, the whole
                // transaction is rolled back before the exception leaves this method.
                DbContext.RollbackTransaction(dbTransaction);

                // Only the message text is passed on. The status code and stack trace carried by
                // the inner exception are not forwarded to the new BeltaroException.
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Atualiza dados do cliente
        /// </summary>
        /// <param name="cliente">Dados para atualização</param>
        /// <param name="dbTransaction">Conexão com transação em execução</param>
        /// <exception cref="BeltaroException"></exception>
        public void AtualizarDadosCliente(DadosClienteRequest cliente, IDbTransaction dbTransaction)
        {
            // Validation messages are collected rather than thrown one at a time, so a single
            // request can report several problems, such as a bad CEP and a missing company,
            // together.
            var exceptions = new Utils.Geral.ExceptionList();

            // Empresa and Revenda must be positive. UsuarioLogado only has to be non-negative, so
            // a user code of 0 passes while -1 is rejected.
            if (!cliente.Empresa.HasValue || cliente.Empresa.Value <= 0) exceptions.AddMessage("Empresa não informada.");
            if (!cliente.Revenda.HasValue || cliente.Revenda.Value <= 0) exceptions.AddMessage("Revenda não informada.");
            if (!cliente.UsuarioLogado.HasValue || cliente.UsuarioLogado.Value < 0) exceptions.AddMessage("Usuário logado não informado.");
            if (cliente.Cliente <= 0) exceptions.AddMessage("Código do cliente não informado.");

            // The current row is read inside the same transaction before anything changes. It is
            // used three times: to detect a missing customer, to decide whether to sync the
            // default segment, and as the "before" image for the change log.
            AtualizarDadosClienteModel clienteAnterior = ObterDadosClienteAnterior(cliente.Cliente, dbTransaction);
            if (clienteAnterior == null) exceptions.AddMessage("Cliente não encontrado.");
            
            // A delivery CEP is only kept when both the CEP and the UF are given. For example, CEP
            // 12345678 with a blank UF clears both to null, and the full UPDATE then writes null
            // to CEP_ENTREGA and UF_ENTREGA.
            if (!cliente.CepEntrega.HasValue || string.IsNullOrWhiteSpace(cliente.UfEntrega))
            {
                cliente.CepEntrega = null;
                cliente.UfEntrega = null;
            }
            else
            {
                // The range check runs first, and the FAT_CEP lookup is in an else-if, so each
                // address yields at most one CEP message. The error text includes the valid range
                // for the state, taken from FaixaCEPValidos.
                if (!FuncoesGerais.ChecaCEP(cliente.CepEntrega.Value, cliente.UfEntrega))
                {
                    exceptions.AddMessage($"CEP [{cliente.CepEntrega}] inválido para o estado [{cliente.UfEntrega}].\nFaixa de CEP válidos para este estado [{FuncoesGerais.FaixaCEPValidos(cliente.UfEntrega)}].");
                }
                else if (Utils.Conexao.GetInstance().GetScalar<object>($"SELECT CEP FROM FAT_CEP WHERE CEP={cliente.CepEntrega}") == null)
                {
                    exceptions.AddMessage($"CEP {cliente.CepEntrega} Entrega não cadastrado.");
                }
            }

            // The billing address follows the same rule as delivery: a missing CEP or blank UF
            // nulls both CepCobranca and UfCobranca before they are written.
            if (!cliente.CepCobranca.HasValue || string.IsNullOrWhiteSpace(cliente.UfCobranca))
            {
                cliente.CepCobranca = null;
                cliente.UfCobranca = null;
            }
            else
            {
                if (!FuncoesGerais.ChecaCEP(cliente.CepCobranca.Value, cliente.UfCobranca))
                {
                    exceptions.AddMessage($"CEP [{cliente.CepCobranca}] inválido para o estado [{cliente.UfCobranca}].\nFaixa de CEP válidos para este estado [{FuncoesGerais.FaixaCEPValidos(cliente.UfCobranca)}].");
                }
                else if (Utils.Conexao.GetInstance().GetScalar<object>($"SELECT CEP FROM FAT_CEP WHERE CEP={cliente.CepCobranca}") == null)
                {
                    exceptions.AddMessage($"CEP {cliente.CepCobranca} Cobrança não cadastrado.");
                }
            }

            // If any GER_REVENDA row references this customer code, the update is refused. The
            // message comes from MontaMensagemFuncaoUsuario for the logged user and function code
            // 370.
            if (Utils.Conexao.GetInstance().GetScalar<object>($"SELECT EMPRESA FROM GER_REVENDA WHERE CLIENTE={cliente.Cliente}") != null)
                exceptions.AddMessage(Geral.FuncoesGerais.MontaMensagemFuncaoUsuario(cliente.UsuarioLogado.Value, 370));

            // The contact start time is stored as a four-digit HHmm string built from the
            // DateTime, with seconds dropped. For example, 9:05:40 becomes "0905" and 14:30
            // becomes "1430".
            if (cliente.DtaContatoHorarioIni.HasValue)
            {
                DateTime? ContatoHorarioIni = cliente.DtaContatoHorarioIni;
                cliente.ContatoHorarioIni = (ContatoHorarioIni.Value.Hour.ToString().PadLeft(2, '0') + ContatoHorarioIni.Value.Minute.ToString().PadLeft(2, '0'));
            }

            // The end time uses the same HHmm format. If DtaContatoHorarioFim is null, any
            // ContatoHorarioFim already on the request is left untouched and written as is.
            if (cliente.DtaContatoHorarioFim.HasValue)
            {
                DateTime? ContatoHorarioFim = cliente.DtaContatoHorarioFim;
                cliente.ContatoHorarioFim = (ContatoHorarioFim.Value.Hour.ToString().PadLeft(2, '0') + ContatoHorarioFim.Value.Minute.ToString().PadLeft(2, '0'));
            }

            //CHECAGEM CAMPOS OBRIGATÓRIOS BEGIN

            FatParametroModulo fatParametroModulo;
            // A new parameter module is created here only to ask whether this customer type
            // requires extra fields for this company and branch.
            fatParametroModulo = new FatParametroModulo();

            // Required fields are only checked when company, branch and a one-character Tipocli are
            // present and the parameters mark this customer type as needing them.
            if (cliente.Empresa.HasValue && cliente.Revenda.HasValue && cliente.Tipocli != null && cliente.Tipocli.Length == 1
                && fatParametroModulo.VerificaTipoClienteObr(cliente.Empresa.Value, cliente.Revenda.Value, char.Parse(cliente.Tipocli)))
            {
                // The brand of the company/branch decides which required fields apply. It is
                // passed to CamposObrNaoPreenchidosPayload, which returns a single text describing
                // the empty required fields, or an empty result when there are none.
                Geral.Modulos.GerRevendaModulo gerRevendaModulo;
                gerRevendaModulo = new Geral.Modulos.GerRevendaModulo();
                string Marca = gerRevendaModulo.ObterMarca(cliente.Empresa.Value, cliente.Revenda.Value);
                string error = CamposObrNaoPreenchidosPayload(cliente, Marca, true);
                // Only a non-empty result is added, so a customer with all required fields filled
                // adds no message here.
                if (!error.IsNullOrEmpty())
                    exceptions.AddMessage(error);
            }

            //CHECAGEM CAMPOS OBRIGATÓRIOS END

            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // The model is built after validation passes and serves two purposes: it is the
            // "after" image for the change log and the parameter source for the UPDATE.
            // DtaUltimaAlteracao is always stamped with the server's local time, whatever the
            // request holds.
            AtualizarDadosClienteModel dados = new AtualizarDadosClienteModel
            {
                Cliente = cliente.Cliente,
                Nome = cliente.Nome,
                Fantasia = cliente.Fantasia,
                Clifor = cliente.Clifor,
                Fisjur = cliente.Fisjur,
                DddTelefone = cliente.DddTelefone,
                Telefone = cliente.Telefone,
                DddCelular = cliente.DddCelular,
                Celular = cliente.Celular,
                DddFax = cliente.DddFax,
                Fax = cliente.Fax,
                Categoria = cliente.Categoria,
                EmailCasa = cliente.EmailCasa,
                EmailTrabalho = cliente.EmailTrabalho,
                Tipocli = cliente.Tipocli,
                Cadeirante = cliente.Cadeirante,
                Facebook = cliente.Facebook,
                Twitter = cliente.Twitter,
                Procon = cliente.Procon,
                AceitaContatado = cliente.AceitaContatado,
                RecebeEmail = cliente.RecebeEmail,
                CodigoPais = cliente.CodigoPais,
                NomePais = cliente.NomePais,
                ClienteEstrangeiro = cliente.ClienteEstrangeiro,
                ContatoDomingo = cliente.ContatoDomingo,
                ContatoSegunda = cliente.ContatoSegunda,
                ContatoTerca = cliente.ContatoTerca,
                ContatoQuarta = cliente.ContatoQuarta,
                ContatoQuinta = cliente.ContatoQuinta,
                ContatoSexta = cliente.ContatoSexta,
                ContatoSabado = cliente.ContatoSabado,
                ContatoHorarioIni = cliente.ContatoHorarioIni,
                ContatoHorarioFim = cliente.ContatoHorarioFim,
                ProdutorRural = cliente.ProdutorRural,
                UfCobranca = cliente.UfCobranca,
                LogradouroEntrega = cliente.LogradouroEntrega,
                LogradouroCobranca = cliente.LogradouroCobranca,
                TipoviaEntrega = cliente.TipoviaEntrega,
                TipoviaCobranca = cliente.TipoviaCobranca,
                ComplementoEntrega = cliente.ComplementoEntrega,
                ComplementoCobranca = cliente.ComplementoCobranca,
                BairroCobranca = cliente.BairroCobranca,
                BairroEntrega = cliente.BairroEntrega,
                CepEntrega = cliente.CepEntrega,
                CepCobranca = cliente.CepCobranca,
                MunicipioEntrega = cliente.MunicipioEntrega,
                DtaUltimaAlteracao = DateTime.Now,
                MunicipioCobranca = cliente.MunicipioCobranca,
                UfEntrega = cliente.UfEntrega,
                EnderecoMala = cliente.EnderecoMala,
                EnderecoCobranca = cliente.EnderecoCobranca,
                FonePrincipal = cliente.FonePrincipal,
                AceitaSms = cliente.AceitaSms,
                Regiao = cliente.Regiao,
                BloqueioCredito = cliente.BloqueioCredito,
                SituacaoIrregular = cliente.SituacaoIrregular,
                CalculaIcmretVendaDe = cliente.CalculaIcmretVendaDe,
                LimiteCredito = cliente.LimiteCredito,
                GrupoCliente = cliente.GrupoCliente,
                ValUltimaFatura = cliente.ValUltimaFatura,
                DtaUltimaFatura = cliente.DtaUltimaFatura,
                DataLimiteCredito = cliente.DataLimiteCredito,
                SegmentoPadrao = cliente.SegmentoPadrao,
                FormaContatoPreferida = cliente.FormaContatoPreferida,
                ProdutorRuralOptFolhapag = cliente.ProdutorRuralOptFolhapag,
                ScrmId = cliente.ScrmId,
                IcmsComoDesconto = cliente.IcmsComoDesconto
            };

            // Unlike UpdateClienteSimplificado, every column in this SET list is written on each
            // call. A property left null on the request therefore stores null in its column
            // instead of keeping the old value. ENVIO_RENNOTIA is reset to 'N' here as well.
            string sql = @" UPDATE FAT_CLIENTE 
                                   SET NOME = :Nome 
                                   ,FISJUR = :Fisjur 
                                   ,CLIFOR = :Clifor 
                                   ,TIPOCLI = :Tipocli 
                                   ,TIPOVIA_ENTREGA = :TipoviaEntrega 
                                   ,TIPOVIA_COBRANCA = :TipoviaCobranca 
                                   ,CATEGORIA = :Categoria 
                                   ,PRODUTOR_RURAL = :ProdutorRural 
                                   ,LOGRADOURO_ENTREGA = :LogradouroEntrega 
                                   ,COMPLEMENTO_ENTREGA = :ComplementoEntrega 
                                   ,BAIRRO_ENTREGA = :BairroEntrega 
                                   ,MUNICIPIO_ENTREGA = :MunicipioEntrega 
                                   ,UF_ENTREGA = :UfEntrega 
                                   ,LOGRADOURO_COBRANCA = :LogradouroCobranca 
                                   ,COMPLEMENTO_COBRANCA = :ComplementoCobranca 
                                   ,BAIRRO_COBRANCA = :BairroCobranca 
                                   ,MUNICIPIO_COBRANCA = :MunicipioCobranca 
                                   ,UF_COBRANCA = :UfCobranca 
                                   ,ENDERECO_MALA = :EnderecoMala 
                                   ,ENDERECO_COBRANCA = :EnderecoCobranca 
                                   ,TELEFONE = :Telefone 
                                   ,BLOQUEIO_CREDITO = :BloqueioCredito 
                                   ,CELULAR = :Celular 
                                   ,DDD_TELEFONE = :DddTelefone 
                                   ,DTA_ULTIMA_FATURA = :DtaUltimaFatura 
                                   ,E_MAIL_TRABALHO = :EmailTrabalho 
                                   ,E_MAIL_CASA = :EmailCasa 
                                   ,FAX = :Fax 
                                   ,DDD_CELULAR = :DddCelular 
                                   ,FANTASIA = :Fantasia 
                                   ,VAL_ULTIMA_FATURA = :ValUltimaFatura 
                                   ,LIMITE_CREDITO = :LimiteCredito 
                                   ,RECEBE_EMAIL = :RecebeEmail 
                                   ,REGIAO = :Regiao 
                                   ,CALCULA_ICMRET_VENDA_DE = :CalculaIcmretVendaDe 
                                   ,DDD_FAX = :DddFax 
                                   ,DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao 
                                   ,CLIENTE_ESTRANGEIRO = :ClienteEstrangeiro 
                                   ,CODIGO_PAIS = :CodigoPais 
                                   ,NOME_PAIS = :NomePais 
                                   ,ACEITA_CONTATADO = :AceitaContatado 
                                   ,GRUPO_CLIENTE = :GrupoCliente 
                                   ,ACEITA_SMS = :AceitaSms 
                                   ,FONE_PRINCIPAL = :FonePrincipal 
                                   ,PROCON = :Procon 
                                   ,TWITTER = :Twitter 
                                   ,FACEBOOK = :Facebook 
                                   ,CADEIRANTE = :Cadeirante 
                                   ,CONTATO_DOMINGO = :ContatoDomingo 
                                   ,CONTATO_SEGUNDA = :ContatoSegunda 
                                   ,CONTATO_TERCA = :ContatoTerca 
                                   ,CONTATO_QUARTA = :ContatoQuarta 
                                   ,CONTATO_QUINTA = :ContatoQuinta 
                                   ,CONTATO_SEXTA = :ContatoSexta 
                                   ,CONTATO_SABADO = :ContatoSabado 
                                   ,CONTATO_HORARIO_INI = :ContatoHorarioIni 
                                   ,CONTATO_HORARIO_FIM = :ContatoHorarioFim 
                                   ,CEP_COBRANCA = :CepCobranca 
                                   ,CEP_ENTREGA = :CepEntrega 
                                   ,SITUACAO_IRREGULAR = :SituacaoIrregular 
                                   ,DATA_LIMITE_CREDITO = :DataLimiteCredito 
                                   ,SEGMENTO_PADRAO = :SegmentoPadrao 
                                   ,FORMA_CONTATO_PREFERIDA = :FormaContatoPreferida 
                                   ,PRODUTOR_RURAL_OPT_FOLHAPAG = :ProdutorRuralOptFolhapag
                                   ,SCRM_ID = :ScrmId
                                   ,ENVIO_RENNOTIA = 'N'
                                   ,ICMS_COMO_DESCONTO = :IcmsComoDesconto
                                    WHERE CLIENTE= :Cliente ";

            try
            {
                // The default segment is synced only when the stored row has no SegmentoPadrao
                // yet. A customer who already has one keeps its FatClienteSegmento rows untouched
                // even if the request sends a different segment.
                if (clienteAnterior == null || clienteAnterior.SegmentoPadrao == null)
                {
                    // A segment of 0 or null is ignored. For example, an old value of null with a
                    // new value of 3 links segment 3 to the customer, while an old null with a new
                    // 0 does nothing.
                    if (dados.SegmentoPadrao.GetValueOrDefault() > 0)
                    {
                        // The segment module is built on the same DbContext, and its writes
                        // receive dbTransaction, so they roll back together with the customer
                        // update.
                        FatClienteSegmentoModulo fatClienteSegmentoModulo = new FatClienteSegmentoModulo(DbContext);
                        FatClienteSegmentoModel fatClienteSegmentoModel = new FatClienteSegmentoModel { Cliente = dados.Cliente, Segmento = dados.SegmentoPadrao.Value };

                        // Inserting is chosen when the customer lacks this segment, and updating
                        // when the link already exists, which avoids a duplicate customer/segment
                        // row.
                        if (!fatClienteSegmentoModulo.ClientePossuiSegmento(dados.Cliente, dados.SegmentoPadrao.GetValueOrDefault()))
                        {
                            fatClienteSegmentoModulo.PostFatClienteSegment(fatClienteSegmentoModel, dbTransaction);
                        }
                        else
                        {
                            fatClienteSegmentoModulo.UpdateFatClienteSegmento(fatClienteSegmentoModel, dbTransaction);
                        }
                    }
                }

                // The change is logged with action "A", comparing clienteAnterior to dados before
                // the UPDATE runs. No transaction is passed to the logger.
                new Geral.FuncoesGerais().GravaLogAlteracao(cliente.Empresa.Value, cliente.Revenda.Value, "A", "FAT_CLIENTE", dados.Cliente.ToString(), clienteAnterior, dados, null);
                // The UPDATE runs last, inside dbTransaction, so it commits only when the caller
                // commits. The non-transactional overload does this in its own try block.
                DbContext.Execute(sql, dados, dbTransaction);
            }
            catch (Exception e)
            {
                // The database error is wrapped with a fixed message, a fresh stack trace and
                // status 500, since HttpStatusCode.InternalServerError.GetHashCode() yields its
                // numeric value.
                throw new BeltaroException("Falha ao atualizar dados do cliente. ", e.Message, new StackTrace(true), HttpStatusCode.InternalServerError.GetHashCode());
            }
        }
    }
}
