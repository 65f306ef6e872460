/*
 * Runs a database-backed work queue in GER_FILA_PROCESSO, with optional child rows in
 * GER_FILA_PROCESSO_ITEM. Requests are queued with status 'P' through InsereRelatorio or
 * InsereProcesso, which both go through Insere; Insere allocates the Id and writes the header and
 * the item in one transaction. Workers then read the pending rows, mark them 'R', and close them
 * as 'C' or 'E' through FinalizaEmissao and the Altera* methods. Users later list the rows,
 * download them (status 'B') or purge them. The helper modules share this instance's DbContext, so
 * a transaction handed to them covers both tables, and the two static log helpers swallow their
 * own errors.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace MelveLin.Geral.Modulos
{
    public class GerFilaProcessoModulo : BaseModulo
    {
        /// <summary>
        /// These helper modules are built on this instance's DbContext in the constructor. Their
        /// methods take the transaction opened here, so header and item writes commit or roll back
        /// together.
        /// </summary>
        private GerFilaProcessoItemModulo gerFilaProcessoItemModulo;
        private GerFilaParametroModulo gerFilaParametroModulo;
        private GerMensagemModulo gerMensagemModulo;

        /// <summary>
        /// Delegates with a null context, so the base constructor decides what DbContext holds, and
        /// the helper modules then receive that same value.
        /// </summary>
        public GerFilaProcessoModulo()
            : this(null)
        {
        }

        public GerFilaProcessoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // The helpers read the DbContext property after base(dbContext) has run, not the raw
            // argument, so all three share whatever context the base set up.
            gerFilaProcessoItemModulo = new GerFilaProcessoItemModulo(DbContext);
            gerFilaParametroModulo = new GerFilaParametroModulo(DbContext);
            gerMensagemModulo = new GerMensagemModulo(DbContext);
        }

        /// <summary>
        /// Insere um registro na tabela principal e em seguida chama o método 
        /// para inserir o registro na tabela de item. Por fim, retorna o Id 
        /// da tabela principal
        /// </summary>
        /// <param name="model">Modelo a ser utilizado na tabela principal</param>
        /// <returns>Retorna o Id da tabela principal</returns>
        public int Insere(GerFilaProcessoModel model)
        {
            // Id 0 asks for a new key. A non-zero Id is inserted exactly as the caller gave it.
            if (model.Id == 0)
            {
                // Buscar o próximo número com a passagem do 1, para que o método 
                // crie com base na tabela real e não na sequencia
                model.Id = new FuncoesGerais().BuscaProximoNumero("GER_FILA_PROCESSO", "ID", 1, "", 0);

                // Busca o max do ID
                var max = ObtemMax();

                // Compara o altual com o retorno do max, para se necessário passar
                // o próximo número com base no max do id
                if (model.Id <= max)
                {
                    // Example: if the first request yields 40 and MAX(ID) is 45, a second request
                    // seeded with 46 is made. If the first request already yields 46, it is kept
                    // and this call is skipped.
                    model.Id = new FuncoesGerais().BuscaProximoNumero("GER_FILA_PROCESSO", "ID", (max + 1), "", 0);
                }
            }

            // The Id lookups above run outside this transaction. Only the header insert and the
            // optional item insert are covered by trans.
            var trans = DbContext.BeginTrasaction();

            try
            {
                // The placeholders use the model's own property names, because the model itself is
                // the parameter object passed to Execute below.
                var comando = @"  Insert into GER_FILA_PROCESSO 
                                    (ID,
                                    NOME_DLL,
                                    NOME_FUNCAO,
                                    DTA_SOLICITACAO,
                                    DTA_EXECUCAO,
                                    STATUS,
                                    USUARIO,
                                    ERRO,
                                    NOME_RELATORIO,
                                    PARAMETRO_RELATORIO)
                                  Values
                                    (:Id, 
                                    :NomeDll, 
                                    :NomeFuncao,
                                    :DataSolicitacao,
                                    :DataExecucao,
                                    :Status,
                                    :Usuario,
                                    :Erro,
                                    :NomeRelatorio,
                                    :ParametroRelatorio)";

                DbContext.Execute(comando, model, trans);

                // Só chama o método de inserir o item, se o modelo do item estiver preenchido
                if (model.Item is not null)
                {
                    // Coloca o Id da tabela principal no item
                    model.Item.IdGerFilaProcesso = model.Id;

                    // Insere registro na tabela de item
                    gerFilaProcessoItemModulo.Insere(model.Item, trans);
                }

                // Commit happens only after the item insert has also succeeded. An exception from
                // either statement reaches the catch, rolls both back and is rethrown.
                DbContext.CommitTransaction(trans);

                // Retorna o Id do registro da tabela principal
                return model.Id;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Altera um registro da tabela GER_FILA_PROCESSO
        /// </summary>
        /// <param name="pId">Id do registro que será alterado</param>
        /// <param name="model">Modelo com as informações que serão alteradas</param>
        public void Altera(int pId, GerFilaProcessoModel model)
        {
            // ERRO, NOME_RELATORIO and PARAMETRO_RELATORIO are not in the SET list, so Altera
            // leaves them untouched whatever the model carries.
            var comando = @"Update GER_FILA_PROCESSO Set
                                NOME_DLL = :NomeDll,
                                NOME_FUNCAO = :NomeFuncao,
                                DTA_SOLICITACAO = :DataSolicitacao,
                                DTA_EXECUCAO = :DataExecucao,
                                STATUS = :Status,
                                USUARIO = :Usuario
                            Where ID = :Id";

            var trans = DbContext.BeginTrasaction();

            try
            {
                // pId overrides any Id already in the model, because :Id in the WHERE clause is
                // read from the model.
                model.Id = pId;
                DbContext.Execute(comando, model, trans);

                // Se o modelo do item estiver preenchido
                if (model.Item is not null)
                {
                    // The item is linked to pId before its own update runs in the same
                    // transaction, so both tables change together or not at all.
                    model.Item.IdGerFilaProcesso = pId;
                    gerFilaProcessoItemModulo.Altera(model.Item, trans);
                }

                DbContext.CommitTransaction(trans);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

        /// <summary>
        /// Solicitações do usuário em todos os status.
        /// </summary>
        public List<GerFilaProcessoModel> ObterLista(int usuario) => ObterLista(null, usuario);

        /// <summary>
        /// Obtenção de lista de solicitações no processo
        /// </summary>
        /// <param name="status">Status das solicitações</param>
        /// <param name="usuario">Usuário responsável pelas solicitações</param>
        /// <returns></returns>
        public List<GerFilaProcessoModel> ObterLista(string status, int usuario)
        {
            // The CASE turns the one-letter STATUS into a label, and any other code, 'R' included,
            // falls to the pending label. The inner join with GER_USUARIO drops queue rows whose
            // USUARIO has no user record.
            var comando = @"Select  GFP.ID Id,
                                    GFP.NOME_DLL NomeDll,
                                    GFP.NOME_FUNCAO NomeFuncao,
                                    GFP.DTA_SOLICITACAO DataSolicitacao,
                                    GFP.DTA_EXECUCAO DataExecucao,
                                    GFP.STATUS Status,
                                    Case 
                                        When GFP.STATUS = 'P' Then 'Geração Pendente'
                                        When GFP.STATUS = 'E' Then 'Erro na geração'
                                        When GFP.STATUS = 'C' Then 'Gerado com sucesso'
                                        When GFP.STATUS = 'B' Then 'Download realizado'
                                        Else 'Geração Pendente'
                                    End NomeStatus,
                                    GFP.USUARIO Usuario,
                                    GU.NOME NomeUsuario,
                                    GFP.ERRO Erro,
                                    GFP.NOME_RELATORIO NomeRelatorio
                            From GER_FILA_PROCESSO GFP
                                Inner Join GER_USUARIO GU on
                                    (GFP.USUARIO = GU.USUARIO)
                            Where GFP.USUARIO = :Usuario
                                " + (string.IsNullOrEmpty(status) ? "" : " and GFP.STATUS = :Status ") + @"
                            Order by GFP.ID desc";

            // The status clause is appended only for a non-empty status, so an empty string
            // behaves like null. Rows come newest first through ORDER BY ID desc.
            return DbContext.ObterLista<GerFilaProcessoModel>(comando, new { Status = status, Usuario = usuario });
        }

        /// <summary>
        /// Obtêm um registro da tabela GER_FILA_PROCESSO
        /// </summary>
        /// <param name="pId">Id do registro</param>
        /// <returns>Retorna um modelo com dados da tabelas GER_FILA_PROCESSO e GER_FILA_PROCESSO_ITEM</returns>
        public GerFilaProcessoModel Obter(int pId)
        {
            // Same projection and user join as ObterLista, filtered by a single ID, so a row whose
            // user is missing is not found here either.
            var comando = @"Select  GFP.ID Id,
                                    GFP.NOME_DLL NomeDll,
                                    GFP.NOME_FUNCAO NomeFuncao,
                                    GFP.DTA_SOLICITACAO DataSolicitacao,
                                    GFP.DTA_EXECUCAO DataExecucao,
                                    GFP.STATUS Status,
                                    Case 
                                        When GFP.STATUS = 'P' Then 'Geração Pendente'
                                        When GFP.STATUS = 'E' Then 'Erro na geração'
                                        When GFP.STATUS = 'C' Then 'Gerado com sucesso'
                                        When GFP.STATUS = 'B' Then 'Download realizado'
                                        Else 'Geração Pendente'
                                    End NomeStatus,
                                    GFP.USUARIO Usuario,
                                    GU.NOME NomeUsuario,
                                    GFP.ERRO Erro,
                                    GFP.NOME_RELATORIO NomeRelatorio
                            From GER_FILA_PROCESSO GFP
                                Inner Join GER_USUARIO GU on
                                    (GFP.USUARIO = GU.USUARIO)
                            Where GFP.ID = :Id";

            // The item is fetched from the item module using the queue Id, and BaixarArquivo tests
            // it for null before reading the file.
            var registro = DbContext.Obter<GerFilaProcessoModel>(comando, new { Id = pId });

            if (registro is not null)
            {
                // Obtêm registros da tabela item
                registro.Item = gerFilaProcessoItemModulo.Obter(pId);
                return registro;
            }

            // When no row matches, a new default model is returned instead of null.
            return new GerFilaProcessoModel();
        }

        /// <summary>
        /// Busca o arquivo gerado baseado no id passado. 
        /// Retorna o arquivo zipado e altera o status do processo para
        /// baixado.
        /// </summary>
        /// <param name="pId">Id do registro</param>
        /// <param name="pNome">Nome do arquivo</param>
        /// <returns>Retorna o arquivo em formato binário</returns>
        public byte[] BaixarArquivo(int pId, out string pNome)
        {
            var registro = Obter(pId);

            pNome = "";

            // ARQUIVO is decoded as Base64 after every backslash is stripped from it. A null value
            // or text that is not valid Base64 throws here, before the status is changed.
            if (registro is not null && registro.Item is not null)
            {
                // Pegar o arquivo da coluna ARQUIVO e converte-lo a partir de Base64
                byte[] arquivoSalvo = Convert.FromBase64String(registro.Item.Arquivo.Replace(@"\", ""));
                // The report name is cut from the raw JSON text by position. The start is the
                // index of NomeRelatorio plus 16, and the length is the index of Marca minus that
                // index plus 19. Example: with NomeRelatorio at 2 and Marca at 40, the slice
                // starts at 18 and is 19 characters long. It is then suffixed as _ddMMyyyy_Id.zip.
                // Without JSON the name stays empty.
                if (registro.Item.JsonSolicitacao is not null)
                {
                    // Pegar o nome do relatório a partir do JSON que está na coluna JSON_SOLICITACAO
                    pNome = registro.Item.JsonSolicitacao.Substring(registro.Item.JsonSolicitacao.IndexOf("NomeRelatorio") + 16, registro.Item.JsonSolicitacao.IndexOf("Marca") - (registro.Item.JsonSolicitacao.IndexOf("NomeRelatorio") + 19));

                    // Incrementar no nome zip (o Id do processo)
                    pNome = pNome + "_" + registro.DataSolicitacao.ToString("ddMMyyyy") + "_" + registro.Id.ToString() + ".zip";
                }

                // Altera o status do processo para B - Download realizado
                AlteraStatus(pId, "B");

                // The status is set to 'B' by its own statement, outside any transaction, before
                // the bytes reach the caller, so it stays set whatever the caller does next.
                return arquivoSalvo;
            }

            // Reached when Obter gave no item, so a download request with nothing stored ends in
            // this exception.
            throw new BeltaroException("Nenhum dado encontrado para exportação.");
        }

        /// <summary>
        /// Altera o status de um registro da tabela GER_FILA_PROCESSO
        /// </summary>
        /// <param name="pId">Id do registro que terá o status alterado</param>
        /// <param name="pStatus">Status a ser atualizado na base</param>
        public void AlteraStatus(int pId, string pStatus)
        {
            // This update runs without a transaction, and no row count is checked, so an Id that
            // matches nothing goes unnoticed here.
            var comando = @"Update GER_FILA_PROCESSO Set
                                STATUS = :Status
                            Where ID = :Id";

            DbContext.Execute(comando, new { Id = pId, Status = pStatus });
        }

        /// <summary>
        /// Busca todos usuários 
        /// </summary>
        /// <returns>Lista de Usuarios ativos .</returns>
        public List<cadastroUsuarioEnvioAlerta> ObterUsuario()
        {
            // A users module is created on the same DbContext, and its alert-recipient list is
            // returned unchanged.
            var parceirosRepositorio = new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo(DbContext);
            return parceirosRepositorio.GetUsuariosEnvioAlerta();
        }

        /// <summary>
        /// Obtem o ultimo id da tabela de Fila de processos
        /// </summary>
        /// <returns>Retorna o número max da coluna id</returns>
        private int ObtemMax()
        {
            // This runs outside Insere's transaction, so the value is a snapshot; a row added
            // concurrently after the read is not reflected in Insere's comparison.
            return DbContext.ObterScalar<int>("Select MAX(ID) From GER_FILA_PROCESSO");
        }

        /// <summary>
        /// Metodo que realiza a inserção na Fila de processos e adiciona arquivo de parametros do relatorio Json
        /// </summary>
        /// <param name="registro"></param>
        public void InsereRelatorio(RelatorioBeltaroAutoIntegradorParametrosModel registro)
        {
            // The whole parameter object is serialized with Newtonsoft defaults into
            // PARAMETRO_RELATORIO. Item is null, so Insere writes only the header row. The
            // requesting user comes from the request context through Convert.ToInt32.
            GerFilaProcessoModel gerFilaProcesso = new GerFilaProcessoModel()
            {
                NomeDll = "BeltaroAutoIntegrador.exe",
                NomeFuncao = "BeltaroAutoIntegrador.exe",
                DataSolicitacao = DateTime.Now,
                DataExecucao = null,
                Status = "P",
                Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                Item = null,
                NomeRelatorio = registro.Relatorio,
                ParametroRelatorio = JsonConvert.SerializeObject(registro),
            };

            // The Id returned by Insere is not kept or passed back to the caller.
            Insere(gerFilaProcesso);

        }

        /// <summary>
        /// Metodo que realiza a inserção na Fila de processos
        /// </summary>
        /// <param name="nomeFuncao"></param>
        /// <param name="usuario"></param>
        public void InsereProcesso(string nomeFuncao, int usuario, object parameter = null)
        {
            // Unlike InsereRelatorio, an empty item model is attached here, so Insere also writes
            // an item row linked to the new Id. The joined queries below, such as
            // ConsultaExecucaoPendente, use an inner join and see only queue rows that have such
            // an item. A null parameter leaves PARAMETRO_RELATORIO null.
            GerFilaProcessoModel gerFilaProcesso = new GerFilaProcessoModel()
            {
                NomeDll = "MelveLinPrincipal",
                NomeFuncao = nomeFuncao,
                DataSolicitacao = DateTime.Now,
                DataExecucao = null,
                Status = "P",
                Usuario = usuario,
                Item = new GerFilaProcessoItemModel(),
                NomeRelatorio = null,
                ParametroRelatorio = parameter != null ? JsonConvert.SerializeObject(parameter) : null,
            };

            Insere(gerFilaProcesso);

        }

        /// <summary>
        /// Metodo para buscar se existe relatorio com as execuções pendente ou com erro
        /// </summary>
        public bool ExisteRelatorioPendente()
        {
            // Failed 'E' rows count as pending here too, so one failed report keeps this true
            // until its status changes or the row is deleted.
            return ExisteRegistro($"GER_FILA_PROCESSO", "STATUS in ('E', 'P') and NOME_DLL = :NomeDll", new { NomeDll = "BeltaroAutoIntegrador.exe" });
        }

        /// <summary>
        /// Metodo para buscar lista de relatorios com as execuções pendente ou com erro
        /// </summary>
        public List<RelatorioBeltaroAutoIntegradorGerFilaProcessoModel> ObterListaRelatorioPendente()
        {
            // Both pending and failed report rows are returned, so a caller that processes this
            // list picks up earlier failures again. No order is imposed.
            var comando = @" Select ID Id,
                                    USUARIO Usuario,
                                    NOME_RELATORIO NomeRelatorio,
                                    PARAMETRO_RELATORIO ParametroRelatorio
                             From GER_FILA_PROCESSO
                             Where STATUS in ('E', 'P')
                                and NOME_DLL = :NomeDll";

            return DbContext.ObterLista<RelatorioBeltaroAutoIntegradorGerFilaProcessoModel>(comando, new { NomeDll = "BeltaroAutoIntegrador.exe" });
        }

        /// <summary>
        /// Only 'P' rows with the default process NOME_DLL are returned. Rows already moved to 'R'
        /// by AlteraProcessoExecutando are excluded, so a process that has been claimed is not
        /// listed again. The Dta* aliases match GerFilaProcessoCompletoModel.
        /// </summary>
        public List<GerFilaProcessoCompletoModel> ObterListaProcessosPendente()
        {
            var comando = @" Select 
                                ID Id,
						        NOME_DLL NomeDll,
						        NOME_FUNCAO NomeFuncao,
						        DTA_SOLICITACAO DtaSolicitacao,
						        DTA_EXECUCAO DtaExecucao,
						        STATUS Status,
						        USUARIO Usuario,
						        ERRO Erro,
						        NOME_RELATORIO NomeRelatorio,
						        PARAMETRO_RELATORIO ParametroRelatorio
                             From GER_FILA_PROCESSO
                             Where STATUS in ('P')
                                and NOME_DLL = :NomeDll";

            return DbContext.ObterLista<GerFilaProcessoCompletoModel>(comando, new { NomeDll = "MelveLinPrincipal" });
        }

        /// <summary>
        /// Metodo para buscar instancia de relatorio com as execuções pendente ou com erro
        /// </summary>
        public ConsultaProcessoItemModel ConsultaExecucaoPendente(string nomeFuncao, string nomeDll = "MelveLinPrincipal")
        {
            // Both 'P' and running 'R' rows match, and the inner join limits the result to rows
            // that have an item. The descending ID order puts the newest match first for the
            // single-row Obter.
            var comando = @"  Select 
                                GFP.ID Id,
						        GFP.NOME_DLL NomeDll,
						        GFP.NOME_FUNCAO NomeFuncao,
						        GFP.DTA_SOLICITACAO DtaSolicitacao,
						        GFP.DTA_EXECUCAO DtaExecucao,
						        GFP.STATUS Status,
						        GFP.USUARIO Usuario,
						        GFP.ERRO Erro,
						        GFP.NOME_RELATORIO NomeRelatorio,
						        GFP.PARAMETRO_RELATORIO ParametroRelatorio,
								GFPI.ID IdTem,
								GFPI.JSON_SOLICITACAO JsonSolicitacao,
								GFPI.JSON_RESPOSTA JsonResposta,
								GFPI.ARQUIVO Arquivo 
                             From GER_FILA_PROCESSO GFP
							 INNER JOIN GER_FILA_PROCESSO_ITEM GFPI ON (GFPI.ID_GER_FILA_PROCESSO = GFP.ID)
                             Where STATUS in ('P', 'R')
                                and NOME_DLL = :NomeDll
                                and NOME_FUNCAO = :NomeFuncao
                              order by ID desc ";

            return DbContext.Obter<ConsultaProcessoItemModel>(comando, new { NomeDll = nomeDll, NomeFuncao = nomeFuncao });
        }


        public ConsultaProcessoItemModel UltimaInfoExecutadaProcesso(string nomeFuncao, string nomeDll = "MelveLinPrincipal")
        {
            // Same projection, but with STATUS 'C' or 'R', so a run still in progress is returned
            // in place of an older completed one when its Id is higher.
            var comando = @"  Select 
                                GFP.ID Id,
						        GFP.NOME_DLL NomeDll,
						        GFP.NOME_FUNCAO NomeFuncao,
						        GFP.DTA_SOLICITACAO DtaSolicitacao,
						        GFP.DTA_EXECUCAO DtaExecucao,
						        GFP.STATUS Status,
						        GFP.USUARIO Usuario,
						        GFP.ERRO Erro,
						        GFP.NOME_RELATORIO NomeRelatorio,
						        GFP.PARAMETRO_RELATORIO ParametroRelatorio,
								GFPI.ID IdTem,
								GFPI.JSON_SOLICITACAO JsonSolicitacao,
								GFPI.JSON_RESPOSTA JsonResposta,
								GFPI.ARQUIVO Arquivo 
                             From GER_FILA_PROCESSO GFP
							 INNER JOIN GER_FILA_PROCESSO_ITEM GFPI ON (GFPI.ID_GER_FILA_PROCESSO = GFP.ID)
                             Where STATUS in ('C', 'R')
                                and NOME_DLL = :NomeDll
                                and NOME_FUNCAO = :NomeFuncao
                              order by ID desc ";

            return DbContext.Obter<ConsultaProcessoItemModel>(comando, new { NomeDll = nomeDll, NomeFuncao = nomeFuncao });
        }

        /// <summary>
        /// Finaliza a emissão do relatorio
        /// </summary>
        /// <param name="pId"></param>
        /// <param name="pCaminhoArquivo"></param>
        public void FinalizaEmissao(int pId, string pCaminhoArquivo)
        {
            // ERRO is cleared, so a row that failed earlier and was later completed carries no
            // leftover message.
            var comando = @"Update GER_FILA_PROCESSO Set
                                DTA_EXECUCAO = :DtaExecucao,
                                STATUS = :Status,
                                ERRO = NULL
                            Where ID = :Id";

            var trans = DbContext.BeginTrasaction();

            try
            {
                DbContext.Execute(comando, new { Id = pId, DtaExecucao = DateTime.Now, Status = "C" }, trans);
                // A new item row with Id 0 is added with the file path in ARQUIVO. ObterRelatorio
                // later asks the item module for this path. The status update and this insert
                // commit or roll back together.
                gerFilaProcessoItemModulo.Insere(new GerFilaProcessoItemModel { Id = 0, IdGerFilaProcesso = pId, Arquivo = pCaminhoArquivo }, trans);
                DbContext.CommitTransaction(trans);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

        /// <summary>
        /// Atualiza processo com erro e registro da exceção para reprocessamento
        /// </summary>
        /// <param name="pId"></param>
        /// <param name="pException"></param>
        public void AlteraRelatorioErro(int pId, Exception pException)
        {
            // Only the exception's Message is stored. Status 'E' keeps the row visible to
            // ExisteRelatorioPendente and ObterListaRelatorioPendente.
            var comando = @"Update GER_FILA_PROCESSO Set
                                DTA_EXECUCAO = :DtaExecucao,
                                STATUS = :Status,
                                ERRO = :Erro
                            Where ID = :Id";

            DbContext.Execute(comando, new { Id = pId, DtaExecucao = DateTime.Now, Status = "E", Erro = pException.Message });
        }

        /// <summary>
        /// Atualiza processo agendamento com erro e registro da exceção para reprocessamento
        /// </summary>
        /// <param name="pId"></param>
        /// <param name="pException"></param>
        public void AlteraProcessoErro(int pId, AggregateException pException)
        {
            // The lookup yields 'S' when this Id has the default NOME_DLL and the function name
            // from NomeFuncoes.ProcessoAgendamento. In that case the method returns without
            // updating or logging. A null result becomes an empty string, so Equals is never
            // called on null.
            if ((DbContext.Obter<string>("SELECT  'S' Existe\r\n                                            FROM    GER_FILA_PROCESSO\r\n                                            WHERE   NOME_DLL = 'MelveLinPrincipal'\r\n                                            AND     NOME_FUNCAO = :NomeFuncao\r\n                                            AND     ID = :Id", new
            {
                Id = pId,
                NomeFuncao = NomeFuncoes.ProcessoAgendamento.ObterDescricao()
            }) ?? string.Empty).Equals("S"))
            {
                return;
            }

            var comando = @"Update GER_FILA_PROCESSO Set
                                DTA_EXECUCAO = :DtaExecucao,
                                STATUS = :Status,
                                ERRO = :Erro
                            Where ID = :Id";

            // The row is marked 'E' with the message text, and then the full exception goes to the
            // system log with the Id in the description.
            DbContext.Execute(comando, new { Id = pId, DtaExecucao = DateTime.Now, Status = "E", Erro = pException.Message });
            GerarLogExcecaoExecuteProcess($"Processo Id:{pId} ocorreu erro!", pException);
        }

        /// <summary>
        /// Atualiza processo em execução
        /// </summary>
        /// <param name="pId"></param>
        public void AlteraProcessoExecutando(int pId)
        {
            // 'R' is the state that ObterListaProcessosPendente skips and that
            // ConsultaExecucaoPendente still reports.
            AlteraStatus(pId, "R");
        }

        /// <summary>
        /// Atualiza processo agendamento com sucesso
        /// </summary>
        /// <param name="pId"></param>
        /// <param name="resposta"></param>
        public void AlteraProcessoSucesso(int pId, object resposta)
        {
            // Same 'S' lookup as in AlteraProcessoErro: when it matches, nothing is updated or
            // logged.
            if ((DbContext.Obter<string>("SELECT  'S' Existe\r\n                                            FROM    GER_FILA_PROCESSO\r\n                                            WHERE   NOME_DLL = 'MelveLinPrincipal'\r\n                                            AND     NOME_FUNCAO = :NomeFuncao\r\n                                            AND     ID = :Id", new
            {
                Id = pId,
                NomeFuncao = NomeFuncoes.ProcessoAgendamento.ObterDescricao()
            }) ?? string.Empty).Equals("S"))
            {
                return;
            }

            var comando = @"Update GER_FILA_PROCESSO Set
                                DTA_EXECUCAO = :DtaExecucao,
                                STATUS = :Status
                            Where ID = :Id";

            DbContext.Execute(comando, new { Id = pId, DtaExecucao = DateTime.Now, Status = "C" });
            // This item module is built with the parameterless constructor rather than from
            // DbContext like the field. It runs after the status update with no shared
            // transaction.
            new GerFilaProcessoItemModulo().AlteraProcessoItemJsonResposta(pId, resposta);
            GerarLogExecuteProcess($"Processo Id:{pId} realizado com sucesso!");
        }

        /// <summary>
        /// Deleta um registro da tabela
        /// </summary>
        /// <param name="pId">Id do registro</param>
        public void Deleta(int pId)
        {
            // The item rows are removed before the header row, and both deletes run in one
            // transaction that is rolled back and rethrown on any failure.
            var trans = DbContext.BeginTrasaction();

            var comando = @"Delete from GER_FILA_PROCESSO Where ID = :Id";

            try
            {
                gerFilaProcessoItemModulo.Deleta(pId, trans);
                DbContext.Execute(comando, new { Id = pId }, trans);
                DbContext.CommitTransaction(trans);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

        /// <summary>
        /// Deleta os relatórios solicitados até a data informada
        /// </summary>
        /// <param name="pDataFim">Data limite da solicitação</param>
        /// <returns>Retorna a lista de arquivos dos relatórios deletados</returns>
        public List<string> DeletaRelatorio(DateTime pDataFim)
        {
            // The ARQUIVO values are read first, inside the transaction and with the same date and
            // NOME_DLL filter, because after the deletes they can no longer be selected. The list
            // is returned only after the commit. The filter uses <=, so a request made exactly at
            // pDataFim is included.
            var trans = DbContext.BeginTrasaction();

            var comando = @"Delete from GER_FILA_PROCESSO Where DTA_SOLICITACAO <= :DataFim and NOME_DLL = :NomeDll";

            var comandoGetArquivo = @"  Select GFPI.ARQUIVO 
                                                From GER_FILA_PROCESSO GFP 
                                                    Inner Join GER_FILA_PROCESSO_ITEM GFPI on
                                                        (GFPI.ID_GER_FILA_PROCESSO = GFP.ID)
                                                Where GFP.DTA_SOLICITACAO <= :DataFim
                                                    and GFP.NOME_DLL = :NomeDll";

            try
            {
                var retorno = DbContext.ObterListaScalar<string>(comandoGetArquivo, new { DataFim = pDataFim, NomeDll = "BeltaroAutoIntegrador.exe" }, trans);
                gerFilaProcessoItemModulo.Deleta(pDataFim, "BeltaroAutoIntegrador.exe", trans);
                DbContext.Execute(comando, new { DataFim = pDataFim, NomeDll = "BeltaroAutoIntegrador.exe" }, trans);
                DbContext.CommitTransaction(trans);

                return retorno;
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

        /// <summary>
        /// Busca o diretório de armazenamento para os relatórios
        /// </summary>
        /// <param name="pEmpresa">Id da empresa</param>
        /// <param name="pRevenda">Id da revenda</param>
        /// <returns>Retorna string com o diretório</returns>
        public string ObterDiretorioArmazenamento(int pEmpresa, int pRevenda)
        {
            // Delegates to the parameter module, keyed by empresa and revenda.
            return gerFilaParametroModulo.ObterDiretorioArmazenamento(pEmpresa, pRevenda);
        }

        /// <summary>
        /// Verifica se o cliente utilizar o gerenciador de relatórios
        /// </summary>
        /// <param name="pEmpresa">Id da empresa</param>
        /// <param name="pRevenda">Id da revenda</param>
        /// <returns>Retorna um booleano com a resposta</returns>
        public bool UtilizaGerenciador(int pEmpresa, int pRevenda)
        {
            // Delegates to the parameter module, keyed by empresa and revenda.
            return gerFilaParametroModulo.UtilizaGerenciador(pEmpresa, pRevenda);
        }

        /// <summary>
        /// Notifica que o relatório foi gerado para o usuário
        /// </summary>
        /// <param name="pEmpresa">Id da empresa</param>
        /// <param name="pRevenda">Id da revenda</param>
        /// <param name="pUsuario">Id do usuário</param>
        /// <param name="pNomeRelatorio">Nome do relatório</param>
        public void NotificaUsuario(int pEmpresa, int pRevenda, int pUsuario, string pNomeRelatorio)
        {
            // A message is posted only when the parameter module enables notification for this
            // empresa and revenda. It is sent from UsuarioOrigem 0 with Situacao 'N'.
            if (gerFilaParametroModulo.NotificaUsuario(pEmpresa, pRevenda))
            {
                // Any failure while building or posting the message is swallowed by the empty
                // catch, so notification never makes the caller fail.
                try
                {
                    GerMensagemModel gerMensagemModel = new GerMensagemModel()
                    {
                        UsuarioOrigem = 0,
                        UsuarioDestino = pUsuario,
                        Assunto = "Geração do relatório",
                        Mensagem = $"O relatório [{pNomeRelatorio}] foi gerado com sucesso. Acesse o menu <> para baixar o relatório.",
                        Situacao = 'N'
                    };

                    gerMensagemModulo.PostGerMensagem(gerMensagemModel);
                }
                catch { }
            }
        }

        /// <summary>
        /// Busca a lista de relatórios com base no filtro
        /// </summary>
        /// <param name="filtro">Filtro de relatórios</param>
        /// <returns>Retorna lista de relatórios</returns>
        public List<GerFilaProcessoRelatorioResultadoModel> ObterListaRelatorio(GerFilaProcessoRelatorioModel filtro)
        {
            // The date range clause is always appended, and only DataFim varies between the
            // branches. The filter object is changed in place, so the caller sees the adjusted
            // dates.
            var filtroSql = " and DTA_SOLICITACAO between :DataInicio and :DataFim ";

            filtro.DataInicio = filtro.DataInicio.Date;
            if (filtro.DataFim.HasValue)
            {
                filtroSql = " and DTA_SOLICITACAO between :DataInicio and :DataFim ";
                // Example: DataInicio at 10:30 on some day becomes 00:00:00 of that day. With no
                // DataFim the end is the same day at 23:59:59, so exactly one calendar day down to
                // the whole second is searched.
                filtro.DataFim = filtro.DataFim.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            else
            {
                filtro.DataFim = filtro.DataInicio.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // Codes outside the CASE, such as 'B' or 'R', get an empty DescricaoStatus.
            var comando = @" Select ID Id,
                                    DTA_SOLICITACAO DataSolicitacao,
                                    DTA_EXECUCAO DataExecucao,
                                    STATUS Status,
                                    Case 
                                        When STATUS = 'P' Then 'Pendente'
                                        When STATUS = 'E' Then 'Com erro'
                                        When STATUS = 'C' Then 'Gerado'
                                        Else ''
                                    End DescricaoStatus,
                                    ERRO Erro,
                                    NOME_RELATORIO NomeRelatorio                                    
                             From GER_FILA_PROCESSO
                             Where NOME_DLL = :NomeDll
                                and USUARIO = :Usuario
                                " + filtroSql;

            // Results are limited to the report NOME_DLL and to the user taken from the request
            // context, whatever the filter holds.
            return DbContext.ObterLista<GerFilaProcessoRelatorioResultadoModel>(comando, new { NomeDll = "BeltaroAutoIntegrador.exe", Usuario = Convert.ToInt32(ContextRequest.ContextUser()), DataInicio = filtro.DataInicio, DataFim = filtro.DataFim });
        }

        /// <summary>
        /// Busca o arquivo gerado do relatório
        /// </summary>
        /// <param name="pId">Id do relatório</param>
        /// <param name="pNomeArquivo">Nome do arquivo</param>
        /// <returns>Retorna o arquivo em formato de array de bytes</returns>
        public byte[] ObterRelatorio(int pId, out string pNomeArquivo)
        {
            // The checks run in order: row exists, path stored, file present on disk. Each failure
            // throws its own exception message.
            if (ExisteRegistro(pId))
            {
                var caminhoArquivo = gerFilaProcessoItemModulo.ObterArquivo(pId);

                if (!string.IsNullOrEmpty(caminhoArquivo))
                {
                    if (File.Exists(caminhoArquivo))
                    {
                        // The name is the text after the last backslash, with everything from the
                        // last dot removed. For example, C:\rel\vendas.zip gives vendas. If the
                        // name has no dot, LastIndexOf returns -1 and Substring throws.
                        pNomeArquivo = caminhoArquivo.Substring(caminhoArquivo.LastIndexOf('\\') + 1);
                        pNomeArquivo = pNomeArquivo.Substring(0, pNomeArquivo.LastIndexOf('.'));
                        return File.ReadAllBytes(caminhoArquivo);
                    }
                    else throw new BeltaroException($"O arquivo [{caminhoArquivo}] não foi localizado.");
                }
                else throw new BeltaroException($"Caminho do arquivo não foi localizado.");
            }
            else throw new BeltaroException($"O relatório [{pId}] não foi encontrado.");
        }

        /// <summary>
        /// Verifica se existe o registro do relatório
        /// </summary>
        /// <param name="pId">Id do relatório</param>
        /// <returns>Retorna booleano com a resposta</returns>
        public bool ExisteRegistro(int pId)
        {
            // Matches any row with this ID, whatever its NOME_DLL or status.
            return ExisteRegistro("GER_FILA_PROCESSO", $" ID = :Id", new { Id = pId });
        }

        /// <summary>
        /// The log write's result is not awaited, and the empty catch drops anything thrown while
        /// the entry is built or the call is started, so logging never fails a caller.
        /// </summary>
        public static void GerarLogExecuteProcess(string descricao, int operacao = 1)
        {
            try
            {
                SisLogBaseModel sisLog = new SisLogBaseModel();
                sisLog.Descricao = descricao;
                sisLog.Processo = EnumListaProcessos.MelveLinProcesso;
                sisLog.Operacao = operacao;

                SisLog.Modulo.SisLogSingleton.GravarLogAsync(sisLog);
            }
            catch 
            {
                
            }
           
        }

        /// <summary>
        /// Same pattern as GerarLogExecuteProcess, but the exception is passed along with the entry
        /// to the exception logger.
        /// </summary>
        public static void GerarLogExcecaoExecuteProcess(string descricao, Exception e, int operacao = 1)
        {
            try
            {
                SisLogBaseModel sisLog = new SisLogBaseModel();
                sisLog.Operacao = operacao;
                sisLog.Processo = EnumListaProcessos.MelveLinProcesso;
                sisLog.Descricao = descricao;

                SisLog.Modulo.SisLogSingleton.GravarLogExcecaoAsync(sisLog, e);
            }
            catch 
            {                
            }
        }

        /// <summary>
        /// Busca a ultima processo requisitado
        /// </summary>
        /// <param name="nomeDll">Nome da DLL</param>
        /// <param name="nomeFuncao">Nome da função</param>
        /// <returns>Retorna o modelo do processo</returns>
        public GerFilaProcessoModel ObterInfoUltimaRequisicao(string nomeDll, string nomeFuncao)
        {
            // Starting from an empty model means the caller gets a default instance, not null,
            // when nothing matches.
            GerFilaProcessoModel model = new GerFilaProcessoModel();

            // The subquery finds the latest request time for this NOME_DLL and NOME_FUNCAO, and
            // the outer filter keeps rows with that exact time. Two requests with the same
            // timestamp both satisfy it. The user join applies as in Obter.
            var comando = @"Select  GFP.ID Id,
                                    GFP.NOME_DLL NomeDll,
                                    GFP.NOME_FUNCAO NomeFuncao,
                                    GFP.DTA_SOLICITACAO DataSolicitacao,
                                    GFP.DTA_EXECUCAO DataExecucao,
                                    GFP.STATUS Status,
                                    Case 
                                        When GFP.STATUS = 'P' Then 'Geração Pendente'
                                        When GFP.STATUS = 'E' Then 'Erro na geração'
                                        When GFP.STATUS = 'C' Then 'Gerado com sucesso'
                                        When GFP.STATUS = 'B' Then 'Download realizado'
                                        Else 'Geração Pendente'
                                    End NomeStatus,
                                    GFP.USUARIO Usuario,
                                    GU.NOME NomeUsuario,
                                    GFP.ERRO Erro,
                                    GFP.NOME_RELATORIO NomeRelatorio
                            From GER_FILA_PROCESSO GFP
                                Inner Join GER_USUARIO GU on
                                    (GFP.USUARIO = GU.USUARIO)
                            Where GFP.DTA_SOLICITACAO = (Select max(FP2.DTA_SOLICITACAO) from GER_FILA_PROCESSO FP2 
                                                          where FP2.NOME_DLL = :nomeDll
                                                            and FP2.NOME_FUNCAO = :nomeFuncao)
                              and GFP.NOME_DLL = :nomeDll
                              and GFP.NOME_FUNCAO = :nomeFuncao";

            var registro = DbContext.Obter<GerFilaProcessoModel>(comando, new { nomeDll = nomeDll, nomeFuncao = nomeFuncao });

            if (registro != null)
            {
                model = registro;
            }

            return model;
        }

        /// <summary>
        /// Every execution of one function that has an item row is returned, newest first. Status
        /// here holds the label, not the code, and any code missing from the CASE, such as 'B',
        /// gives NULL.
        /// </summary>
        public List<ConsultaProcessoHistoricoModel> ObtemTodasExecucoesDoProcesso(string nomeFuncao, string nomeDll = "MelveLinPrincipal")
        {
            var comando = @"  Select 
                                GFP.ID Id,
						        GFP.NOME_DLL NomeDll,
						        GFP.NOME_FUNCAO NomeFuncao,
						        GFP.DTA_SOLICITACAO DtaSolicitacao,
						        GFP.DTA_EXECUCAO DtaExecucao,
                                Case 
                                        When GFP.STATUS = 'P' Then 'Execução Pendente'
                                        When GFP.STATUS = 'R' Then 'Execução em Andamento'
                                        When GFP.STATUS = 'E' Then 'Erro na Execução'
                                        When GFP.STATUS = 'C' Then 'Execução Concluída'
                                        When GFP.STATUS = 'U' Then 'Execução Cancelada'
                                End Status,
						        GFP.USUARIO Usuario,
						        GFP.ERRO Erro,
						        GFP.NOME_RELATORIO NomeRelatorio,
						        GFP.PARAMETRO_RELATORIO ParametroRelatorio,
								GFPI.ID IdTem,
								GFPI.JSON_SOLICITACAO JsonSolicitacao,
								GFPI.JSON_RESPOSTA JsonResposta,
								GFPI.ARQUIVO Arquivo 
                             From GER_FILA_PROCESSO GFP
							 INNER JOIN GER_FILA_PROCESSO_ITEM GFPI ON (GFPI.ID_GER_FILA_PROCESSO = GFP.ID)
                             Where NOME_DLL = :NomeDll
                                and NOME_FUNCAO = :NomeFuncao
                              order by ID desc ";

            return DbContext.ObterLista<ConsultaProcessoHistoricoModel>(comando, new { NomeDll = nomeDll, NomeFuncao = nomeFuncao });
        }

    }
}
