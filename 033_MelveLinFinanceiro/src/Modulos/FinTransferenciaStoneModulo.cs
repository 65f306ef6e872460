/*
 * Records and manages transfers made through Stone accounts, keeping each one as a row in
 * FIN_TRANSF_STONE. Creating a transfer follows a fixed order: build a FinTransferenciaStoneModel
 * from the request, validate it, call StoneOpenBankingModulo to perform the transfer, copy the
 * returned id, amount, status and schedule into the model, then insert the row. If that insert
 * fails, the Stone transfer already made is cancelled before the error is rethrown. The remaining
 * methods read, filter, update and cancel stored rows and supply the status, bank and default
 * routing data that selection screens and forms use.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Financeiro.Modulos
{
    public class FinTransferenciaStoneModulo : BaseModulo
    {
        /// <summary>
        /// Type codes stored in the Tipo column; they also decide which Stone endpoint is used. Any
        /// value other than "I" is handled as an external transfer when cancelling.
        /// </summary>
        private const string TRANSFERENCIA_INTERNA = "I";
        private const string TRANSFERENCIA_EXTERNA = "E";

        /// <summary>
        /// Throws if the transfer is invalid; callers must run it before any Stone call. Existing
        /// rules are reused by copying the fields into a FinTransferenciaModel for
        /// FinTransferenciaModulo.ValidaDados. Destination data is built only when BancoEntrada has
        /// a value. In that case, every other *Entrada field must also have a value, because
        /// casting a null nullable int throws InvalidOperationException.
        /// </summary>
        private void ValidaTransferencia(FinTransferenciaStoneModel Transferencia)
        {
            FinTransferenciaModulo finTransferenciaModulo = new FinTransferenciaModulo();
            var transferenciaModel = new FinTransferenciaModel()
            {
                Empresa = Transferencia.Empresa,
                Revenda = Transferencia.Revenda,
                DataEmissao = Transferencia.DataEmissao,
                Historico = Transferencia.Historico,
                Departamento = Transferencia.Departamento,
                Usuario = Transferencia.Usuario,
                Valor = Transferencia.Valor,
                DadosOrigem = new Dados()
                {
                    Banco = Transferencia.BancoSaida,
                    Grupo = Transferencia.GrupoSaida,
                    Origem = Transferencia.OrigemSaida,
                    Revenda = Transferencia.RevendaSaida,
                    Transacao = Transferencia.TransacaoSaida
                },
                DadosDestino = Transferencia.BancoEntrada != null
                    ? new Dados()
                    {
                        Banco = (int)Transferencia.BancoEntrada,
                        Grupo = (int)Transferencia.GrupoEntrada,
                        Origem = (int)Transferencia.OrigemEntrada,
                        Revenda = (int)Transferencia.RevendaEntrada,
                        Transacao = (int)Transferencia.TransacaoEntrada
                    }
                    : null
            };
            finTransferenciaModulo.ValidaDados(transferenciaModel);

            //PRIMEIRO VALIDAR AQUI PARA DEPOIS CHAMAR AS OUTRAS REQUISIÇÕES
            var transacao = new FinContaStoneModulo();
            // The Stone account stored for this company, revenda and AccountId must belong to the
            // same bank as the outgoing side. A mismatch is rejected with a BeltaroException and
            // status 412.
            var contaStone = transacao.BuscaContaStone(Transferencia.Empresa, Transferencia.Revenda, Transferencia.AccountId);
            if (contaStone.Banco != Transferencia.BancoSaida)
                throw new BeltaroException("Account Id não corresponde ao Banco de saída.", null, 412);
        }
        /// <summary>
        /// Undoes a Stone transfer whose local row could not be saved. It first asks Stone whether
        /// the id exists; any error on that lookup counts as "not found", so nothing is cancelled.
        /// </summary>
        private void CancelaTransferenciaStone(string Id, string Tipo)
        {
            var openBankingModulo = new StoneOpenBankingModulo();
            bool transferenciaAgendada;
            try
            {
                if (Tipo == TRANSFERENCIA_INTERNA)
                    transferenciaAgendada = !string.IsNullOrEmpty(openBankingModulo.RetornaUmaTransferenciaInterna(Id).Id);
                else
                    transferenciaAgendada = !string.IsNullOrEmpty(openBankingModulo.RetornaUmaTransferenciaExterna(Id).Id);
            }
            catch (Exception)
            {
                transferenciaAgendada = false;
            }

            // A failed cancellation is logged rather than thrown. The caller is already rethrowing
            // the insert error, and the log text tells the user to cancel in the Stone app.
            if (transferenciaAgendada)
            {
                try
                {
                    if (Tipo == TRANSFERENCIA_INTERNA)
                        openBankingModulo.CancelaUmaTransferenciaInternaAgendada(Id);
                    else
                        openBankingModulo.CancelaUmaTransferenciaExternaAgendada(Id);
                }
                catch (Exception ex)
                {
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                    {
                        Descricao = "Erro ao cancelar a transferencia de ID: " + Id + ". Realize o cancelamento pelo app Stone.",
                        Processo = EnumListaProcessos.Financeiro,
                        Operacao = EnumOperacao.Deletar
                    }, ex);
                }
            }
        }

        /// <summary>
        /// Both internal and external requests arrive here as TransferenciaStoneRequest.
        /// DadosOrigem is dereferenced directly, so it is required. DadosDestino and
        /// FinTituloTransferencia may be null, which leaves their fields null. Each new transfer
        /// starts with Compensado "N".
        /// </summary>
        private FinTransferenciaStoneModel MontaTransferenciaStoneModel(TransferenciaStoneRequest Transferencia,
            string Tipo, string AccountId)
        {
            var finTransferenciaStoneModel = new FinTransferenciaStoneModel
            {
                Empresa = Transferencia.TransferenciaMelveLin.Empresa,
                Revenda = Transferencia.TransferenciaMelveLin.Revenda,
                Departamento = Transferencia.TransferenciaMelveLin.Departamento,
                Usuario = Transferencia.TransferenciaMelveLin.Usuario,
                Compensado = "N",
                Historico = Transferencia.TransferenciaMelveLin.Historico,
                Tipo = Tipo,
                Valor = Transferencia.TransferenciaMelveLin.Valor,
                DataEmissao = Transferencia.TransferenciaMelveLin.DataEmissao,
                RevendaEntrada = Transferencia.TransferenciaMelveLin.DadosDestino?.Revenda,
                GrupoEntrada = Transferencia.TransferenciaMelveLin.DadosDestino?.Grupo,
                OrigemEntrada = Transferencia.TransferenciaMelveLin.DadosDestino?.Origem,
                TransacaoEntrada = Transferencia.TransferenciaMelveLin.DadosDestino?.Transacao,
                BancoEntrada = Transferencia.TransferenciaMelveLin.DadosDestino?.Banco,
                RevendaSaida = Transferencia.TransferenciaMelveLin.DadosOrigem.Revenda,
                GrupoSaida = Transferencia.TransferenciaMelveLin.DadosOrigem.Grupo,
                OrigemSaida = Transferencia.TransferenciaMelveLin.DadosOrigem.Origem,
                TransacaoSaida = Transferencia.TransferenciaMelveLin.DadosOrigem.Transacao,
                BancoSaida = Transferencia.TransferenciaMelveLin.DadosOrigem.Banco,
                AccountId = AccountId,
                EmpresaTitulo = Transferencia.FinTituloTransferencia?.Empresa,
                RevendaTitulo = Transferencia.FinTituloTransferencia?.Revenda,
                Cliente = Transferencia.FinTituloTransferencia?.Cliente,
                Duplicata = Transferencia.FinTituloTransferencia?.Duplicata,
                TipoTitulo = Transferencia.FinTituloTransferencia?.Tipo,
                Titulo = Transferencia.FinTituloTransferencia?.Titulo
            };

            return finTransferenciaStoneModel;
        }
        /// <summary>
        /// Validation happens before the Stone call so an invalid request never moves money. The
        /// row is inserted afterwards, with Valida false to avoid a second validation and
        /// CancelaTransferencia true so a failed insert reverses the transfer.
        /// </summary>
        public FinTransferenciaStoneModel CriaTransferenciaInterna(TransferenciaInternaStoneRequest Payload)
        {
            // ESTA VALIDAÇÃO TEM QUE SER FEITA AQUI PARA DEPOIS CHAMAR AS OUTRAS REQUISIÇÕES
            var transferenciaStoneModel = MontaTransferenciaStoneModel(Payload, TRANSFERENCIA_INTERNA, Payload.TransferenciaInternaStone.AccountId);
            ValidaTransferencia(transferenciaStoneModel);

            // CHAMADA REALIZAÇÃO TRANSFERENCIA
            var transferenciaContasResponse = new StoneOpenBankingModulo().TransferenciaContasStone(Payload.TransferenciaInternaStone);

            // CHAMADA INSERÇÃO DADOS FIN_TRANSF_STONE
            transferenciaStoneModel.Id = transferenciaContasResponse.Id;
            // Stone's Amount is divided by 100 and replaces the requested value. For example,
            // 12345 becomes 123.45.
            transferenciaStoneModel.Valor = transferenciaContasResponse.Amount / (decimal)100;
            transferenciaStoneModel.Status = transferenciaContasResponse.Status;
            // For internal transfers the schedule date comes from ScheduledTo. When it is null,
            // DataAgendamento keeps whatever the model already had.
            if (transferenciaContasResponse.ScheduledTo != null)
                transferenciaStoneModel.DataAgendamento = transferenciaContasResponse.ScheduledTo;

            InsereFinTransferenciaStone(transferenciaStoneModel, false, true);

            return transferenciaStoneModel;
        }

        /// <summary>
        /// Follows the same sequence as CriaTransferenciaInterna but calls
        /// TransferenciaOutrosBancos for transfers to other banks.
        /// </summary>
        public FinTransferenciaStoneModel CriaTransferenciaExterna(TransferenciaExternaStoneRequest Payload)
        {
            // ESTA VALIDAÇÃO TEM QUE SER FEITA AQUI PARA DEPOIS CHAMAR AS OUTRAS REQUISIÇÕES
            var transferenciaStoneModel = MontaTransferenciaStoneModel(Payload, TRANSFERENCIA_EXTERNA, Payload.TransferenciaExternaStone.AccountId);
            ValidaTransferencia(transferenciaStoneModel);

            // CHAMADA REALIZAÇÃO TRANSFERENCIA
            var transferenciaContasResponse = new StoneOpenBankingModulo().TransferenciaOutrosBancos(Payload.TransferenciaExternaStone);

            // CHAMADA INSERÇÃO DADOS FIN_TRANSF_STONE
            transferenciaStoneModel.Id = transferenciaContasResponse.Id;
            transferenciaStoneModel.Valor = transferenciaContasResponse.Amount / (decimal)100;
            transferenciaStoneModel.Status = transferenciaContasResponse.Status;
            // External responses carry the schedule date in ScheduledToEffective rather than
            // ScheduledTo.
            if (transferenciaContasResponse.ScheduledToEffective != null)
                transferenciaStoneModel.DataAgendamento = transferenciaContasResponse.ScheduledToEffective;

            InsereFinTransferenciaStone(transferenciaStoneModel, false, true);

            return transferenciaStoneModel;
        }

        /// <summary>
        /// Builds the SELECT by appending a clause for each filter that is set, then binds the
        /// Filtro object itself as the parameter source. Empresa is always required.
        /// </summary>
        public List<FinTransferenciaStoneModel> BuscaDadosTransferencia(TransferenciaStoneFiltroRequest Filtro)
        {
            var _query = @"SELECT  Id AS Id,
                                    Account_Id AS AccountId,
                                    Empresa AS Empresa, 
                                    Revenda AS Revenda, 
                                    Departamento AS Departamento, 
                                    Dta_Emissao AS DataEmissao, 
                                    Dta_Agendamento AS DataAgendamento, 
                                    Valor AS Valor, 
                                    Tipo AS Tipo, 
                                    Status AS Status, 
                                    Compensado AS Compensado,
                                    Revenda_Entrada AS RevendaEntrada, 
                                    Banco_Entrada AS BancoEntrada, 
                                    Transacao_Entrada AS TransacaoEntrada,
                                    Grupo_Entrada AS GrupoEntrada, 
                                    Origem_Entrada AS OrigemEntrada, 
                                    Revenda_Saida AS RevendaSaida, 
                                    Banco_Saida AS BancoSaida, 
                                    Transacao_Saida AS TransacaoSaida, 
                                    Grupo_Saida AS GrupoSaida, 
                                    Origem_Saida AS OrigemSaida,
                                    Historico AS Historico,
                                    EMPRESA_TITULO AS EmpresaTitulo,
                                    REVENDA_TITULO AS RevendaTitulo,
                                    TITULO AS Titulo,
                                    DUPLICATA AS Duplicata,
                                    CLIENTE AS Cliente,
                                    TIPO_TITULO AS TipoTitulo
                            FROM FIN_TRANSF_STONE 
                            WHERE Empresa = :Empresa";
            if (Filtro.RevendaEntrada != null)
                _query += " AND REVENDA_ENTRADA = :RevendaEntrada";
            if (Filtro.RevendaSaida != null)
                _query += " AND REVENDA_SAIDA = :RevendaSaida";
            if (Filtro.BancoEntrada != null)
                _query += " AND BANCO_ENTRADA = :BancoEntrada";
            if (Filtro.BancoSaida != null)
                _query += " AND BANCO_SAIDA = :BancoSaida";
            // Status values are written into the SQL text, not bound as parameters. Each value is
            // trimmed, has its single quotes doubled and is wrapped by Quoted before being joined
            // with commas into an IN list.
            if (Filtro.Status?.Count > 0)
            {
                var lstAux = new List<string>();
                Filtro.Status.ForEach(i => lstAux.Add(i.Trim().Replace("'", "''").Quoted()));
                _query += $" AND STATUS in ({string.Join(',', lstAux)})";
            }
            // "A" in Compensado or Tipo means no filter on that column, the same as leaving it
            // empty.
            if (!string.IsNullOrEmpty(Filtro.Compensado) && Filtro.Compensado != "A")
                _query += " AND COMPENSADO = :Compensado";
            if (!string.IsNullOrEmpty(Filtro.Tipo) && Filtro.Tipo != "A")
                _query += " AND TIPO = :Tipo";
            // The date clauses are always present, so every bound date must have a value. Missing
            // bounds default to 1899-12-31 and DateTime.MaxValue, and supplied ones are adjusted
            // with PrimeiraHora or UltimaHora. These changes are written back into the caller's
            // Filtro object.
            _query += " AND DTA_EMISSAO >= :DataEmissaoIni AND DTA_EMISSAO <= :DataEmissaoFim";
            if (Filtro.DataEmissaoIni == null)
                Filtro.DataEmissaoIni = new DateTime(1899, 12, 31);
            else
                Filtro.DataEmissaoIni = Filtro.DataEmissaoIni.Value.PrimeiraHora();
            if (Filtro.DataEmissaoFim == null)
                Filtro.DataEmissaoFim = DateTime.MaxValue;
            else
                Filtro.DataEmissaoFim = Filtro.DataEmissaoFim.Value.UltimaHora();

            // Rows with no DTA_AGENDAMENTO always pass the schedule range, so unscheduled
            // transfers appear whatever schedule dates are given.
            _query += " AND ((DTA_AGENDAMENTO >= :DataAgendamentoIni AND DTA_AGENDAMENTO <= :DataAgendamentoFim) or DTA_AGENDAMENTO IS NULL)";
            if (Filtro.DataAgendamentoIni == null)
                Filtro.DataAgendamentoIni = new DateTime(1899, 12, 31);
            else
                Filtro.DataAgendamentoIni = Filtro.DataAgendamentoIni.Value.PrimeiraHora();
            if (Filtro.DataAgendamentoFim == null)
                Filtro.DataAgendamentoFim = DateTime.MaxValue;
            else
                Filtro.DataAgendamentoFim = Filtro.DataAgendamentoFim.Value.UltimaHora();

            return DbContext.ObterLista<FinTransferenciaStoneModel>(_query, Filtro);
        }

        /// <summary>
        /// Both dates are cut to their Date part before saving. DataCriacao is filled with the
        /// current time only when the caller left it null.
        /// </summary>
        public void InsereFinTransferenciaStone(FinTransferenciaStoneModel Transferencia, bool Valida = true, bool CancelaTransferencia = false)
        {
            Transferencia.DataEmissao = Transferencia.DataEmissao.Date;
            if (Transferencia.DataAgendamento != null)
                Transferencia.DataAgendamento = Transferencia.DataAgendamento.Value.Date;
            if (Valida)
                ValidaTransferencia(Transferencia);
            if (Transferencia.DataCriacao == null)
                Transferencia.DataCriacao = DateTime.Now;
            try
            {
                var _query = @"INSERT INTO FIN_TRANSF_STONE
                            (Id, Account_Id, Empresa, Revenda, 
                            Revenda_Entrada, Banco_Entrada, Origem_Entrada, Transacao_Entrada, Grupo_Entrada,
                            Revenda_Saida, Banco_Saida, Origem_Saida, Transacao_Saida, Grupo_Saida,
                            Departamento, USUARIO, Dta_Emissao, Dta_Agendamento, Historico, Valor, Tipo, Status, Compensado,
                            EMPRESA_TITULO, REVENDA_TITULO, TITULO, DUPLICATA, CLIENTE, TIPO_TITULO, DTA_CRIACAO)
                        VALUES
                            (:Id, :AccountId, :Empresa, :Revenda, 
                            :RevendaEntrada, :BancoEntrada, :OrigemEntrada, :TransacaoEntrada, :GrupoEntrada,
                            :RevendaSaida, :BancoSaida, :OrigemSaida, :TransacaoSaida, :GrupoSaida,
                            :Departamento, :Usuario, :DataEmissao, :DataAgendamento, :Historico, :Valor, :Tipo, :Status, :Compensado,
                            :EmpresaTitulo, :RevendaTitulo, :Titulo, :Duplicata, :Cliente, :TipoTitulo, :DataCriacao)";
                DbContext.Execute(_query, Transferencia);
            }
            catch (Exception)
            {
                // When CancelaTransferencia is set, the Stone transfer identified by
                // Transferencia.Id and Tipo is cancelled. The original database exception is then
                // rethrown unchanged.
                if (CancelaTransferencia)
                    CancelaTransferenciaStone(Transferencia.Id, Transferencia.Tipo);
                throw;
            }
        }

        /// <summary>
        /// Stone is called first. If that cancellation throws, the UPDATE is skipped and the row
        /// keeps its current status. The row is marked 'CANCELLED' with COMPENSADO 'N'.
        /// </summary>
        public void CancelarTransferencia(FinTransferenciaStoneModel Transferencia)
        {
            string _transferenciaId = Transferencia.Id;
            var openBankingModulo = new StoneOpenBankingModulo();
            string _queryCancelar = "UPDATE FIN_TRANSF_STONE SET STATUS = 'CANCELLED', COMPENSADO = 'N' WHERE ID = :Id";

            if (Transferencia.Tipo == TRANSFERENCIA_INTERNA)
                openBankingModulo.CancelaUmaTransferenciaInternaAgendada(_transferenciaId);
            else
                openBankingModulo.CancelaUmaTransferenciaExternaAgendada(_transferenciaId);
            DbContext.Execute(_queryCancelar, new { Id = _transferenciaId });
        }

        /// <summary>
        /// Loads one row by Stone id, with the same column mapping as BuscaDadosTransferencia.
        /// </summary>
        public FinTransferenciaStoneModel BuscarTransferencia(string Id)
        {
            var _query = @"SELECT Id AS Id,
                                    Account_Id AS AccountId,
                                    Empresa AS Empresa, 
                                    Revenda AS Revenda, 
                                    Departamento AS Departamento, 
                                    Dta_Emissao AS DataEmissao, 
                                    Dta_Agendamento AS DataAgendamento, 
                                    Valor AS Valor, 
                                    Tipo AS Tipo, 
                                    Status AS Status, 
                                    Compensado AS Compensado,
                                    Revenda_Entrada AS RevendaEntrada, 
                                    Banco_Entrada AS BancoEntrada, 
                                    Transacao_Entrada AS TransacaoEntrada,
                                    Grupo_Entrada AS GrupoEntrada, 
                                    Origem_Entrada AS OrigemEntrada, 
                                    Revenda_Saida AS RevendaSaida, 
                                    Banco_Saida AS BancoSaida, 
                                    Transacao_Saida AS TransacaoSaida, 
                                    Grupo_Saida AS GrupoSaida, 
                                    Origem_Saida AS OrigemSaida,
                                    Historico AS Historico,
                                    EMPRESA_TITULO AS EmpresaTitulo,
                                    REVENDA_TITULO AS RevendaTitulo,
                                    TITULO AS Titulo,
                                    DUPLICATA AS Duplicata,
                                    CLIENTE AS Cliente,
                                    TIPO_TITULO AS TipoTitulo
                            FROM FIN_TRANSF_STONE 
                                WHERE ID = :Id";

            return DbContext.Obter<FinTransferenciaStoneModel>(_query, new { Id });
        }

        /// <summary>
        /// Only STATUS and COMPENSADO change. The row is chosen by the Id argument, and
        /// Transferencia.Id is ignored.
        /// </summary>
        public void AtualizaTransferencia(string Id, FinTransferenciaStoneModel Transferencia)
        {
            var _query = @"UPDATE FIN_TRANSF_STONE 
                            SET STATUS = :Status,
                                COMPENSADO = :Compensado
                            WHERE ID = :Id";

            DbContext.Execute(_query, new { Transferencia.Status, Transferencia.Compensado, Id });
        }

        /// <summary>
        /// Returns a fixed, multi-select list of eight status codes with their descriptions. It
        /// uses "." between fields and "," between records, and the code is the key.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> SelRegistroStatus()
        {
            var selRegistroListMes = new SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel>()
            {
                fChaveTipoString = true,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 1,
                fMultiplaEscolha = true
            };

            var listMeses = new List<SelRegistroListaFixaStringCodigoModel>()
            {
                new SelRegistroListaFixaStringCodigoModel{codigo = "CRIADO", descricao = "Transferência criada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "REJEITADO", descricao = "Transferência rejeitada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "EXPIRADO", descricao = "Transferência expirada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "APROVADO", descricao = "Transferência aprovada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "AGENDADO", descricao = "Transferência agendada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "FALHA", descricao = "Falha na transferência", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "FINALIZADO", descricao = "Transferência finalizada", },
                new SelRegistroListaFixaStringCodigoModel{codigo = "CANCELADO", descricao = "Transferência cancelada", }
            };

            // The list and the "codigo"/"descricao" property names are handed to
            // SelRegistroDadosMocados, which builds the selection from in-memory data instead of a
            // query.
            return selRegistroListMes.SelRegistroDadosMocados(listMeses, new List<string>() { "codigo", "descricao" }, selRegistroListMes);
        }

        /// <summary>
        /// Lists a client's registered bank accounts for single selection. Cliente is an int, so
        /// interpolating it can only insert a number. The key combines account and description,
        /// separated by ";".
        /// </summary>
        public SelRegistro SelecionarBanco(int Cliente)
        {
            var query = $@"SELECT 
                                    CONTA_CORRENTE, 
                                    DES_BANCO
                                FROM FAT_CLIENTE_BANCO 
                                WHERE 
                                    CLIENTE = {Cliente}";

            var _selecionar = new SelRegistro()
            {
                fMultiplaEscolha = false,
                fCommandText = query,
                fCampoChave = "Conta Corrente;Descrição",
                Colunas = new[] { "Conta Corrente", "Descrição" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = ""
            };

            // The query runs here, so the returned object already holds its rows.
            _selecionar.execute();

            return _selecionar;
        }

        /// <summary>
        /// When no row matches, an empty DadosBancoModel comes back instead of null.
        /// </summary>
        public DadosBancoModel BuscaDadosBanco(int Cliente, string ContaCorrente)
        {
            var dadosBanco = new DadosBancoModel();

            var _query = $@"SELECT DIGITO_CONTA, DIGITO_AGENCIA, NRO_AGENCIA, TIPO_CONTA, NRO_BANCO FROM FAT_CLIENTE_BANCO
                            WHERE CLIENTE = :Cliente 
                                AND CONTA_CORRENTE = :ContaCorrente";

            var dicionario = DbContext.ToDictionary(_query, new { Cliente, ContaCorrente });
            if (dicionario != null && dicionario.Count > 0)
            {
                // The account and agency values are formed by appending each check digit to its
                // number. For example, account "12345" with digit "6" becomes "123456".
                dadosBanco.Conta = ContaCorrente + dicionario["DIGITO_CONTA"]?.ToString();
                dadosBanco.Agencia = dicionario["NRO_AGENCIA"]?.ToString() + dicionario["DIGITO_AGENCIA"]?.ToString();
                // The bank number is left-padded to three digits, so 1 becomes "001".
                dadosBanco.NumeroBanco = dicionario["NRO_BANCO"]?.ToString().PadLeft(3, '0');
                var TIPO_CONTA = dicionario["TIPO_CONTA"]?.ToString();
                // TIPO_CONTA "0" maps to "CC" and any other non-empty value to "PP". An empty or
                // null TIPO_CONTA leaves Tipo unset.
                if (!string.IsNullOrEmpty(TIPO_CONTA))
                    dadosBanco.Tipo = TIPO_CONTA.Equals("0") ? "CC" : "PP";
            }
            return dadosBanco;
        }

        /// <summary>
        /// Supplies default outgoing routing fields and department. It uses the row whose
        /// DTA_CRIACAO equals the latest creation time in the whole table, and returns it only when
        /// that row also has the given Empresa and Revenda.
        /// </summary>
        public DadosIniciaisStoneResult DadosIniciaisStoneSaida(int Empresa, int Revenda)
        {
            var _query = $@"SELECT REVENDA_SAIDA as RevendaSaida, BANCO_SAIDA as BancoSaida,
                                  ORIGEM_SAIDA as OrigemSaida, TRANSACAO_SAIDA as TransacaoSaida,
                                  GRUPO_SAIDA as GrupoSaida, DEPARTAMENTO as Departamento
                                        FROM FIN_TRANSF_STONE
                                        WHERE DTA_CRIACAO = (SELECT MAX(DTA_CRIACAO) FROM FIN_TRANSF_STONE) 
                                        AND EMPRESA = :Empresa AND Revenda = :Revenda";

            return DbContext.Obter<DadosIniciaisStoneResult>(_query, new { Empresa, Revenda });
        }
    }
}
