using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System.Data;
using System.Net;

namespace MelveLin.Application.Televendas.Modulos
{
    /// <summary>
    /// Classe para métodos referentes a parãmetros do televendas
    /// </summary>
    public class TelParametroModulo : BaseModulo
    {
        #region Constantes
        /// <summary>
        /// Informações de nenhum parâmetro informado
        /// </summary>
        private const string NENHUM_PARAMETRO_INFORMADO_IDENTIFICADOR = "Nenhum parâmetro identificador informado.";

        /// <summary>
        /// Informações de nenhum parâmetro informado
        /// </summary>
        private const string NENHUM_PARAMETRO_INFORMADO_REGISTRO = "Nenhum parâmetro informado.";

        /// <summary>
        /// Informações de empresa não informada
        /// </summary>
        private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";

        /// <summary>
        /// Informações de revenda não informada
        /// </summary>
        private const string REVENDA_NAO_INFORMADA = "Revenda não informada.";

        /// <summary>
        /// Informações de parâmetro já informado
        /// </summary>
        private const string PARAMETRO_JA_INFORMADO = "Parâmetro já existe para essa empresa/revenda.";

        /// <summary>
        /// Informações de parâmetro divergente
        /// </summary>
        private const string PARAMETRO_DIVERGENTE = "Não é possível modificar um parâmetro de outra empresa/revenda.";

        /// <summary>
        /// Informações de ativação inválida
        /// </summary>
        private const string TELE_ATENDIMENTO_ATIVO_INVALIDO = "Ativação do tele atendimento inválido. Valores possíveis: S=Sim; N=Não.";

        /// <summary>
        /// Informações de tipo de atendimento inválido
        /// </summary>
        private const string TIPO_ATENDIMENTO_INVALIDO = "Tipo de atendimento inválido. Valores possíveis: A=Ambos; B=Balcão; O=Oficina.";

        /// <summary>
        /// Informações de tipo de contato não informado
        /// </summary>
        private const string TIPO_CONTATO_NAO_INFORMADO = "Tipo de contato inválido.";

        /// <summary>
        /// Informações de sub tipo de contato de balcão inválido.
        /// </summary>
        private const string SUB_TIPO_CONTATO_BALCAO_INVALIDO = "Sub tipo de contato inválido. Informar contato para balcão.";

        /// <summary>
        /// Informações de sub tipo de contato de oficina inválido.
        /// </summary>
        private const string SUB_TIPO_CONTATO_OFICINA_INVALIDO = "Sub tipo de contato inválido. Informar contato para oficina.";

        /// <summary>
        /// Informações de sub tipo de contato de ambos inválido.
        /// </summary>
        private const string SUB_TIPO_CONTATO_AMBOS_INVALIDO = "Sub tipo de contato inválido. Informar contato para balcão e oficina.";

        /// <summary>
        /// Informações de forma de contato não informada
        /// </summary>
        private const string FORMA_CONTATO_NAO_INFORMADA = "Forma de pagamento não informada.";

        /// <summary>
        /// Nenhum WhatsApp de fechamento informado.
        /// </summary>
        private const string WHATSAPP_MSG_FECHAMENTO_NAO_INFORMADO = "Mensagem de fechamento via WhatsApp não informada.";
        #endregion

        /// <summary>
        /// Construtor da classe de módulo de parâmetros do televendas
        /// </summary>
        public TelParametroModulo() : this((IMelveLinDbContext)null)
        { }

        /// <summary>
        /// Construtor da classe de módulo de parâmetros do televendas
        /// </summary>
        /// <param name="dbContext">Conexão com banco de dados</param>
        public TelParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Método para obter registro de parâmetro do televendas, sem as informações de pagamentos
        /// </summary>
        /// <param name="identificadorRegistro">Identificador do registro</param>
        /// <returns>Retorna o registro de parâmetro do televendas</returns>
        public TelParametroModel ObterRegistroTelParametro(TelParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return ObterRegistroTelParametro(identificadorRegistro, false, transaction);
        }

        /// <summary>
        /// Método para obter registro de parâmetro do televendas
        /// </summary>
        /// <param name="identificadorRegistro">Identificador do registro</param>
        /// <param name="carregarPagamentos">Indica se deseja carregar informações de pagamentos</param>
        /// <returns>Retorna o registro de parâmetro do televendas</returns>
        public TelParametroModel ObterRegistroTelParametro(TelParametroBaseModel identificadorRegistro, bool carregarPagamentos, IDbTransaction transaction = null)
        {
            // Validation messages are gathered first and raised together as a PreconditionFailed
            // error, so the caller sees every missing key at once instead of only the first.
            ExceptionList exception = new ExceptionList();
            ValidarIdentificador(ref exception, identificadorRegistro);
            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            string query = @"SELECT 
					                EMPRESA Empresa,
					                REVENDA Revenda,
					                TELE_ATENDIMENTO_ATIVO TeleAtendimentoAtivo,
					                TIPO_ATENDIMENTO TipoAtendimento,
					                TIPO_CONTATO TipoContato,
					                SUB_TIPO_CONTATO_BALCAO SubTipoContatoBalcao,
					                SUB_TIPO_CONTATO_OFICINA SubTipoContatoOficina,
					                FORMA_CONTATO FormaContato,
					                FILIAIS Filiais,
					                WHATSAPP_MSG_FECHAMENTO WhatsappMsgFechamento,
                                    OPCAO_CUSTO OpcaoCusto
				                FROM TEL_PARAMETRO 
				                WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            // Obter yields null when no row matches this company/branch pair, and the null is
            // returned to the caller as is.
            TelParametroModel obj = DbContext.Obter<TelParametroModel>(query, identificadorRegistro, transaction);

            // Payment terms are loaded only when asked for and only when the parameter row exists,
            // so a missing row never gets a Pagamentos query.
            if (obj != null && carregarPagamentos)
            {
                // The description join matches on EMPRESA and CONDICAO only, because payment
                // conditions belong to the company, not the branch. Being an inner join, it drops
                // any payment row whose condition has no matching FAT_CONDICAO_PAGAMENTO entry.
                query = @"SELECT 
					                P.EMPRESA Empresa,
					                P.REVENDA Revenda,
					                P.PARCELA Parcela,
					                P.CONDICAO Condicao,
                                    D.DES_CONDICAO DescricaoCondicao
				                FROM TEL_PARAMETRO_PAGAMENTO P
                                JOIN FAT_CONDICAO_PAGAMENTO D ON D.EMPRESA = P.EMPRESA AND D.CONDICAO = P.CONDICAO
				                WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda ";
                obj.Pagamentos = DbContext.ObterLista<TelParametroPagamentoModel>(query, identificadorRegistro, transaction);
            }

            return obj;
        }

        /// <summary>
        /// Método que retorna se o tele atendimento está ativo ou não, 
        /// esse método não faz validação quanto a existência dos parâmetros, pois ele possui um tratativa quando não existe o parâmetro no banco de dados.
        /// </summary>
        /// <param name="identificadorRegistro">Os parâmetros identificadores de empresa e revenda para busca</param>
        /// <param name="transaction">Opcional, transação que a execução será executada</param>
        /// <returns>Retorna 'S' se o tele atendimento estiver ativo. Caso contrário retorna 'N'.</returns>
        public char TeleAtendimentoAtivo(TelParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Only the key is checked here; a missing parameter row is not an error for this
            // method.
            ExceptionList exception = new ExceptionList();
            ValidarIdentificador(ref exception, identificadorRegistro);
            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // COALESCE covers a row whose column is null.
            string query = @"SELECT COALESCE(TELE_ATENDIMENTO_ATIVO,'N') FROM TEL_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";
            // The ?? 'N' covers the case where no row exists at all, so a company/branch without
            // parameters always reads as inactive.
            return DbContext.ExecuteScalar<char?>(query, identificadorRegistro, transaction) ?? 'N';
        }

        /// <summary>
        /// Método para criar registro de parâmetro do televendas
        /// </summary>
        /// <param name="registro">Dados do registro</param>
        /// <param name="transaction">Transação que a execução será executada</param>
        /// <returns>Retorna mensagem de confirmação</returns>
        public string CriaRegistroTelParametro(TelParametroModel registro, IDbTransaction transaction = null)
        {
            ExceptionList exception = new ExceptionList();
            ValidarRegistro(ref exception, registro);

            // The duplicate check runs only when validation passed, which keeps the query from
            // running with a null record or non-positive keys.
            if (string.IsNullOrWhiteSpace(exception.GetMessages()))
            {
                string query = "SELECT COUNT(*) FROM TEL_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
                // A count above zero means the company/branch pair already has a row; each pair
                // may hold only one parameter row.
                if (DbContext.ObterScalar<long>(query, new TelParametroBaseModel
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda
                }, transaction) > 0)
                    exception.AddMessage(PARAMETRO_JA_INFORMADO);
            }

            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            string sql = @"INSERT INTO TEL_PARAMETRO (
					    EMPRESA,
					    REVENDA,
					    TELE_ATENDIMENTO_ATIVO,
					    TIPO_ATENDIMENTO,
					    TIPO_CONTATO,
					    SUB_TIPO_CONTATO_BALCAO,
					    SUB_TIPO_CONTATO_OFICINA,
					    FORMA_CONTATO,
					    FILIAIS,
					    WHATSAPP_MSG_FECHAMENTO,
                        OPCAO_CUSTO)
					VALUES (
					    :Empresa,
					    :Revenda,
					    :TeleAtendimentoAtivo,
					    :TipoAtendimento,
					    :TipoContato,
					    :SubTipoContatoBalcao,
					    :SubTipoContatoOficina,
					    :FormaContato,
					    :Filiais,
					    :WhatsappMsgFechamento,
                        :OpcaoCusto )";

            // A transaction is started here only when the caller gave none. Commit and rollback go
            // through DbContext in both cases.
            if (transaction == null)
                transaction = DbContext.BeginTrasaction();

            try
            {
                // Payment terms are written only when the parameter row was inserted. They share
                // its transaction, so a failure in either undoes both.
                if (DbContext.Execute(sql, registro, transaction) > 0)
                {
                    // This must run before the commit so the parameter row and its payment list
                    // are stored together.
                    AtualizarPagamentos(registro, transaction);
                    DbContext.CommitTransaction();
                    return "Registro gravado com sucesso";
                }
                else
                    return "Nenhum registro foi gravado";
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Método para alterar registro de parâmetro do televendas
        /// </summary>
        /// <param name="registro">Dados do registro</param>
        /// <param name="identificadorRegistro">Identificador do registro</param>
        /// <param name="transaction">Transação que a execução será executada</param>
        /// <returns>Retorna mensagem de confirmação</returns>
        public string AlteraRegistroTelParametro(TelParametroModel registro, TelParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            ExceptionList exception = new ExceptionList();
            ValidarRegistro(ref exception, registro);
            ValidarIdentificador(ref exception, identificadorRegistro);

            if (string.IsNullOrWhiteSpace(exception.GetMessages()))
            {
                // The key may not be changed through this method: the body's Empresa/Revenda must
                // equal the identifier, so the SET of EMPRESA/REVENDA rewrites the same values.
                if (identificadorRegistro.Empresa != registro.Empresa || identificadorRegistro.Revenda != registro.Revenda)
                    exception.AddMessage(PARAMETRO_DIVERGENTE);
            }
            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            //Verifica se existe registro com a chave buscada
            ObterRegistroTelParametro(identificadorRegistro, false, transaction);

            // New values come from the record, while the WHERE uses the identifier keys bound as
            // OriginalEmpresa/OriginalRevenda.
            string sql = @"UPDATE TEL_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TELE_ATENDIMENTO_ATIVO = :TeleAtendimentoAtivo,
						TIPO_ATENDIMENTO = :TipoAtendimento,
						TIPO_CONTATO = :TipoContato,
						SUB_TIPO_CONTATO_BALCAO = :SubTipoContatoBalcao,
						SUB_TIPO_CONTATO_OFICINA = :SubTipoContatoOficina,
						FORMA_CONTATO = :FormaContato,
						FILIAIS = :Filiais,
						WHATSAPP_MSG_FECHAMENTO = :WhatsappMsgFechamento,
                        OPCAO_CUSTO = :OpcaoCusto
					WHERE EMPRESA = :OriginalEmpresa AND REVENDA = :OriginalRevenda";

            bool transacaoLocal = transaction == null;
            if (transaction == null)
                transaction = DbContext.BeginTrasaction();

            try
            {
                // TelParametroUpdateModel combines the record with the identifier so both sets of
                // parameters in the UPDATE can be bound.
                if (DbContext.Execute(sql, new TelParametroUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // The payment list is replaced only after the UPDATE hit a row, inside the
                    // same transaction.
                    AtualizarPagamentos(registro, transaction);
                    DbContext.CommitTransaction();
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    if (transacaoLocal)
                        DbContext.RollbackTransaction();
                    return "Nenhum registro foi atualizado";
                }
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Método para excluir registro de parâmetro do televendas
        /// </summary>
        /// <param name="empresa">Empresa do parâmetro</param>
        /// <param name="revenda">Revenda do parâmetro</param>
        /// <param name="transaction">Transação que a execução será executada</param>
        /// <returns>Retorna mensagem de confirmação</returns>
        public string ExcluiRegistroTelParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            ExceptionList exception = new ExceptionList();
            // Zero and negative values both count as not given, the same rule ValidarIdentificador
            // applies.
            if (empresa <= 0)
                exception.AddMessage(EMPRESA_NAO_INFORMADA);
            if (revenda <= 0)
                exception.AddMessage(REVENDA_NAO_INFORMADA);
            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            //Verifica se existe registro com a chave buscada
            ObterRegistroTelParametro(new TelParametroBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda
            }, false, transaction);

            string sql = @"DELETE FROM TEL_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            bool transacaoLocal = transaction == null;
            if (transaction == null)
                transaction = DbContext.BeginTrasaction();

            try
            {
                // Payment rows are removed before the parent row, in the same transaction, so a
                // failure in the parent DELETE rolls the payment removal back too.
                ExcluirPagamentos(empresa, revenda, transaction);
                int registrosAlterados = DbContext.Execute(sql, new TelParametroModel
                {
                    Empresa = empresa,
                    Revenda = revenda
                }, transaction);

                // The message reports the affected row count, for example "1 registro(s)
                // excluído(s) com sucesso".
                if (registrosAlterados > 0)
                {
                    DbContext.CommitTransaction();
                    return registrosAlterados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    if (transacaoLocal)
                        DbContext.RollbackTransaction();
                    return "Nenhum registro foi excluído.";
                }
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Método para excluir pagamentos do parâmetro do televendas
        /// </summary>
        /// <param name="empresa">Empresa do parâmetro</param>
        /// <param name="revenda">Revenda do parâmetro</param>
        /// <param name="transaction">Transação que a execução será executada</param>
        private void ExcluirPagamentos(int empresa, int revenda, IDbTransaction transaction)
        {
            // Removes every payment row of the pair. Having none is not an error.
            string sql = @"DELETE FROM TEL_PARAMETRO_PAGAMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(sql, new TelParametroModel
            {
                Empresa = empresa,
                Revenda = revenda
            }, transaction);
        }

        /// <summary>
        /// Método para alterar pagamentos do parâmetro do televendas
        /// </summary>
        /// <param name="registro">Registro do parâmetro</param>
        /// <param name="transaction">Transação que a execução será executada</param>
        private void AtualizarPagamentos(TelParametroModel registro, IDbTransaction transaction)
        {
            // Payments are replaced wholesale: all rows of the pair are deleted first, so a null
            // or empty Pagamentos leaves the pair with no payment terms.
            ExcluirPagamentos(registro.Empresa, registro.Revenda, transaction);
            if (registro.Pagamentos != null)
            {
                string sql = @"INSERT INTO TEL_PARAMETRO_PAGAMENTO (
					    EMPRESA,
					    REVENDA,
					    PARCELA,
					    CONDICAO)
					VALUES (
					    :Empresa,
					    :Revenda,
					    :Parcela,
					    :Condicao)";

                // Each item is inserted with its own Empresa/Revenda values, and duplicates in the
                // list are inserted as given.
                foreach (TelParametroPagamentoModel pagamento in registro.Pagamentos)
                    DbContext.Execute(sql, pagamento, transaction);
            }
        }

        /// <summary>
        /// Método para validar identificador do parâmetro do televendas
        /// </summary>
        /// <param name="exception">Exceções encontradas durante a validação</param>
        /// <param name="identificadorRegistro">Identificador do registro</param>
        private void ValidarIdentificador(ref ExceptionList exception, TelParametroBaseModel identificadorRegistro)
        {
            // A null identifier adds one message and returns early, so the field checks never
            // dereference null.
            if (identificadorRegistro == null)
            {
                exception.AddMessage(NENHUM_PARAMETRO_INFORMADO_IDENTIFICADOR);
                return;
            }
            if (identificadorRegistro.Empresa <= 0)
                exception.AddMessage(EMPRESA_NAO_INFORMADA);
            if (identificadorRegistro.Revenda <= 0)
                exception.AddMessage(REVENDA_NAO_INFORMADA);
        }

        /// <summary>
        /// Método para validar registro do parâmetro do televendas
        /// </summary>
        /// <param name="exception">Exceções encontradas durante a validação</param>
        /// <param name="registro">Registro do parâmetro</param>
        private void ValidarRegistro(ref ExceptionList exception, TelParametroModel registro)
        {
            // A null record adds one message and returns early; the remaining checks assume a
            // non-null record.
            if (registro == null)
            {
                exception.AddMessage(NENHUM_PARAMETRO_INFORMADO_REGISTRO);
                return;
            }
            if (registro.Empresa <= 0)
                exception.AddMessage(EMPRESA_NAO_INFORMADA);
            if (registro.Revenda <= 0)
                exception.AddMessage(REVENDA_NAO_INFORMADA);
            // Only the uppercase codes 'S' and 'N' are accepted. Lowercase or any other char is
            // rejected.
            if ((registro.TeleAtendimentoAtivo != 'S') && (registro.TeleAtendimentoAtivo != 'N'))
                exception.AddMessage(TELE_ATENDIMENTO_ATIVO_INVALIDO);
            // Accepted codes are 'A', 'B' and 'O', matching the text of TIPO_ATENDIMENTO_INVALIDO.
            if ((registro.TipoAtendimento != 'A') && (registro.TipoAtendimento != 'B') && (registro.TipoAtendimento != 'O'))
                exception.AddMessage(TIPO_ATENDIMENTO_INVALIDO);
            // Only negative values are rejected here, so zero passes this check.
            if (registro.TipoContato < 0)
                exception.AddMessage(TIPO_CONTATO_NAO_INFORMADO);
            // Validation also changes the record. With 'B', a filled counter subtype clears the
            // workshop subtype, so only the counter value gets stored.
            if (registro.TipoAtendimento == 'B')
            {
                if (registro.SubTipoContatoBalcao == null)
                    exception.AddMessage(SUB_TIPO_CONTATO_BALCAO_INVALIDO);
                else
                    registro.SubTipoContatoOficina = null;
            }
            // With 'O', a filled workshop subtype clears the counter subtype, the mirror of the
            // 'B' case.
            if (registro.TipoAtendimento == 'O')
            {
                if (registro.SubTipoContatoOficina == null)
                    exception.AddMessage(SUB_TIPO_CONTATO_OFICINA_INVALIDO);
                else
                    registro.SubTipoContatoBalcao = null;
            }
            // With 'A', both subtypes are required and neither is cleared.
            if (registro.TipoAtendimento == 'A')
            {
                if (registro.SubTipoContatoBalcao == null || registro.SubTipoContatoOficina == null)
                    exception.AddMessage(SUB_TIPO_CONTATO_AMBOS_INVALIDO);
            }
            // As with TipoContato, zero passes and only negative values are rejected.
            if (registro.FormaContato < 0)
                exception.AddMessage(FORMA_CONTATO_NAO_INFORMADA);
            // Null, empty or whitespace-only closing messages are all rejected.
            if (string.IsNullOrWhiteSpace(registro.WhatsappMsgFechamento))
                exception.AddMessage(WHATSAPP_MSG_FECHAMENTO_NAO_INFORMADO);
        }

        #region Seleciona
        /// <summary>
        /// Lists contact types of one company, sorted by description.
        /// </summary>
        public SQLPaginacaoResultado<CodigoDescricaoRetorno> SelRegistroTipoContato(SQLPaginacaoRequest<TipoContatoFiltro, DadosAdicionaisEmpresa> request)
        {
            string sql = @" SELECT T.TIPO_CONTATO Codigo
                                    ,T.DES_TIPO_CONTATO Descricao
                                FROM CAC_TIPO_CONTATO T
                                WHERE T.EMPRESA = :Empresa ";

            return new SQLPaginacao().SQLPaginationExecute<TipoContatoFiltro, DadosAdicionaisEmpresa, CodigoDescricaoRetorno>(
                request,
                sql,
                true,
                "T.DES_TIPO_CONTATO");
        }

        /// <summary>
        /// Subtypes are filtered by both company and contact type, so the request must carry both
        /// values.
        /// </summary>
        public SQLPaginacaoResultado<CodigoDescricaoRetorno> SelRegistroSubTipoContato(SQLPaginacaoRequest<SubTipoContatoFiltro, DadosAdicionaisEmpresaTipoContato> request)
        {
            string sql = @" SELECT T.SUB_TIPO_CONTATO Codigo
                                    ,T.DES_SUB_TIPO_CONTATO Descricao
                                FROM CAC_SUB_TIPO_CONTATO T
                                WHERE T.EMPRESA = :Empresa
                                    AND T.TIPO_CONTATO = :TipoContato ";

            return new SQLPaginacao().SQLPaginationExecute<SubTipoContatoFiltro, DadosAdicionaisEmpresaTipoContato, CodigoDescricaoRetorno>(
                request,
                sql,
                true,
                "T.DES_SUB_TIPO_CONTATO");
        }

        /// <summary>
        /// Lists contact forms of one company, sorted by description.
        /// </summary>
        public SQLPaginacaoResultado<CodigoDescricaoRetorno> SelRegistroFormaContato(SQLPaginacaoRequest<FormaContatoFiltro, DadosAdicionaisEmpresa> request)
        {
            string sql = @" SELECT T.FORMA_CONTATO Codigo
                                    ,T.DES_FORMA_CONTATO Descricao
                                FROM CAC_FORMA_CONTATO T
                                WHERE T.EMPRESA = :Empresa ";

            return new SQLPaginacao().SQLPaginationExecute<FormaContatoFiltro, DadosAdicionaisEmpresa, CodigoDescricaoRetorno>(
                request,
                sql,
                true,
                "T.DES_FORMA_CONTATO");
        }

        /// <summary>
        /// Lists the company's branches for the Filiais choice, sorted by branch number rather than
        /// by name.
        /// </summary>
        public SQLPaginacaoResultado<EmpresaRevendaDescricaoRetorno> SelRegistroFiliaisContato(SQLPaginacaoRequest<FiliaisFiltro, DadosAdicionaisEmpresa> request)
        {
            string sql = @" SELECT T.EMPRESA Empresa
                                    ,T.REVENDA Revenda
                                    ,T.NOME_FANTASIA Descricao
                                FROM GER_REVENDA T 
                                WHERE T.EMPRESA = :Empresa ";

            return new SQLPaginacao().SQLPaginationExecute<FiliaisFiltro, DadosAdicionaisEmpresa, EmpresaRevendaDescricaoRetorno>(
                request,
                sql,
                true,
                "T.REVENDA");
        }

        /// <summary>
        /// Only conditions with TIPO_CARTAO = 'C' are offered, so the choice list is narrower than
        /// the conditions that the read query can join to.
        /// </summary>
        public SQLPaginacaoResultado<CodigoDescricaoRetorno> SelRegistroCondicaoPagamento(SQLPaginacaoRequest<FiliaisCondicaoPagamento, DadosAdicionaisEmpresa> request)
        {
            string sql = @" SELECT T.CONDICAO Codigo
                                    ,T.DES_CONDICAO Descricao
                                FROM FAT_CONDICAO_PAGAMENTO T
                                WHERE T.EMPRESA = :Empresa AND T.TIPO_CARTAO = 'C' ";

            return new SQLPaginacao().SQLPaginationExecute<FiliaisCondicaoPagamento, DadosAdicionaisEmpresa, CodigoDescricaoRetorno>(
                request,
                sql,
                true,
                "T.DES_CONDICAO");
        }
        #endregion
    }
}
