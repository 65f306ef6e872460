/*
 * Moves a CRM contact from one revenda to another. GetDadosTransferencia first runs
 * ValidaDadosContato to reject contacts that have a sales proposal or were already transferred. It
 * then collects the client name, department and origin label for display. TransfereContato checks
 * the destination with ValidaTransferencia, takes the next destination contact number, writes one
 * history text for each side and hands everything to GravaTransferencia. Inside one transaction,
 * GravaTransferencia closes the origin contact, writes a providência on both sides, inserts the
 * destination contact carrying the origin keys in its *_ORIGEM_TRANS columns, and re-points the
 * interest and formação rows. Those *_ORIGEM_TRANS columns are what ValidaDadosContato searches to
 * block a second transfer of the same contact.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class TransfereContatoModulo : BaseModulo
    {
        /// <summary>
        /// Returns normally when the contact can be transferred. Otherwise it throws
        /// BeltaroException, checking the proposal rule before the already-transferred rule.
        /// </summary>
        public void ValidaDadosContato(int empresaOrigem, int revendaOrigem, long contatoOrigem)
        {
            {
                var param = new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem, contatoOrigem = contatoOrigem };
                string command = @"SELECT COUNT(*)
                                  FROM VEI_PROPOSTA
                                 WHERE EMPRESA = :empresaOrigem
                                   AND REVENDA = :revendaOrigem
                                   AND CONTATO = :contatoOrigem";

                // A single VEI_PROPOSTA row for this contact is enough to block the transfer.
                if (DbContext.ExecuteScalar<int>(command, param) > 0)
                    throw new BeltaroException("Já existe proposta de venda para este contato.");

                command = @"SELECT EMPRESA,
                                REVENDA,
                                CONTATO
                           FROM CAC_CONTATO
                          WHERE EMPRESA_ORIGEM_TRANS = :empresaOrigem
                            AND REVENDA_ORIGEM_TRANS = :revendaOrigem
                            AND CONTATO_ORIGEM_TRANS = :contatoOrigem";

                // A non-null result means some contact already names this one as its transfer
                // origin. The message shows that copy's company, revenda and contact.
                var resultado = DbContext.ToDictionary(command, param);
                if (resultado != null)
                    throw new BeltaroException(
                        $"Este contato já foi transferido para:\r\n" +
                        $"Empresa: {resultado["EMPRESA"]}\r\n" +
                        $"Revenda: {resultado["REVENDA"]}\r\n" +
                        $"Contato: {resultado["CONTATO"]}\r\n");
            }
        }

        /// <summary>
        /// Validates first, so an invalid contact throws before any display data is read. The
        /// returned model is meant to pre-fill the transfer form.
        /// </summary>
        public DadosTransferenciaModel GetDadosTransferencia(int empresaOrigem, int revendaOrigem, long contatoOrigem)
        {
            ValidaDadosContato(empresaOrigem, revendaOrigem, contatoOrigem);
            // The destination revenda defaults to the origin revenda. The user is expected to
            // change it through the revenda selection list.
            DadosTransferenciaModel retorno = new() { Contato = contatoOrigem, RevendaDestino = revendaOrigem };
            {
                // Reads the client name and the contact's department. If no row matches, Cliente
                // stays unset and DepartamentoDestino keeps its default until the check below.
                string command = @"SELECT CLI.NOME,
                                       CAC.DEPARTAMENTO
                                  FROM CAC_CONTATO CAC
                            INNER JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CAC.CLIENTE)
                                 WHERE EMPRESA = :empresaOrigem
                                   AND REVENDA = :revendaOrigem
                                   AND CONTATO = :contatoOrigem";
                {
                    var param = new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem, contatoOrigem = contatoOrigem };
                    var resultado = DbContext.ToDictionary(command, param);
                    if (resultado != null)
                    {
                        retorno.Cliente = resultado["NOME"].ToString();
                        retorno.DepartamentoDestino = Convert.ToInt32(resultado["DEPARTAMENTO"]);
                    }
                }

                // Confirms that the contact's department exists in the origin revenda's
                // GER_DEPARTAMENTO. If it does not, the department becomes -1. Example: department
                // 5 with no row for company 1, revenda 2 gives -1.
                command = @"SELECT DEPARTAMENTO
                           FROM GER_DEPARTAMENTO
                          WHERE EMPRESA = :empresaOrigem
                            AND REVENDA = :revendaOrigem
                            AND DEPARTAMENTO = :DepartamentoDestino";
                var departamento = DbContext.ExecuteScalar<int?>(command, new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem, DepartamentoDestino = retorno.DepartamentoDestino });
                if (departamento != null)
                {
                    retorno.DepartamentoDestino = departamento.Value;
                }
                else
                {
                    retorno.DepartamentoDestino = -1;
                }
            }

            {
                // When a trade name exists, RevendaOrigem becomes "company.revenda - name", for
                // example "1.2 - CENTRO". When the name is null or empty, the field is left unset.
                string command = @"SELECT NOME_FANTASIA
                           FROM GER_REVENDA
                          WHERE EMPRESA = :empresaOrigem
                            AND REVENDA = :revendaOrigem";
                {
                    var param = new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem };
                    var resultado = DbContext.ExecuteScalar<string>(command, param);
                    if (!string.IsNullOrEmpty(resultado))
                        retorno.RevendaOrigem = empresaOrigem.ToString() + "." + revendaOrigem.ToString() + " - " + resultado;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Throws BeltaroException when the destination revenda, or the department within it, is
        /// not registered. Both queries share one anonymous parameter object, and the first query
        /// simply ignores departamentoDestino.
        /// </summary>
        public void ValidaTransferencia(int empresaDestino, int revendaDestino, int departamentoDestino)
        {
            var param = new { empresaDestino = empresaDestino, revendaDestino = revendaDestino, departamentoDestino = departamentoDestino};
            string select = @"SELECT REVENDA
                                  FROM GER_REVENDA
                                 WHERE EMPRESA = :empresaDestino
                                   AND REVENDA = :revendaDestino";
            // An empty or null REVENDA value means no matching GER_REVENDA row, so the transfer is
            // refused.
            if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(select, param)))
                throw new BeltaroException($"Revenda [{revendaDestino}] não cadastrada.");

            select = @"SELECT DEPARTAMENTO
                           FROM GER_DEPARTAMENTO
                          WHERE EMPRESA = :empresaDestino
                            AND REVENDA = :revendaDestino
                            AND DEPARTAMENTO = :departamentoDestino";
            // The department must exist under the destination company and revenda, not merely
            // somewhere in the table.
            if (DbContext.ExecuteScalar<int?>(select, param) == null)
                throw new BeltaroException($"Departamento [{param.departamentoDestino}] não cadastrado na revenda [{param.revendaDestino}]");
        }

        /// <summary>
        /// Returns a confirmation text on success and throws BeltaroException on failure. The
        /// origin contact is not checked again here, so callers are expected to have gone through
        /// GetDadosTransferencia.
        /// </summary>
        public string TransfereContato(TransfereContatoModel dados)
        {
            // The destination is validated before a contact number is requested, so an invalid
            // destination throws before that number is taken.
            ValidaTransferencia(dados.EmpresaDestino, dados.RevendaDestino, dados.DepartamentoDestino);

            var descricaoOrigem =
                "ATENDIMENTO VEICULO\r\n" +
                "Transferência de contato entre revendas.\r\n" +
                $"Origem: Emp: {dados.EmpresaOrigem}  " +
                $"Rev: {dados.RevendaOrigem}  " +
                $"Contato: {dados.ContatoOrigem}";
            // The number returned by FuncoesGerais for CAC_CONTATO.CONTATO under the destination
            // company and revenda does two jobs. It is shown in the destination text, and it
            // becomes the new contact's key in GravaTransferencia.
            var proximoContatoDestino = new FuncoesGerais().BuscaProximoNumeroTran(dados.EmpresaDestino, dados.RevendaDestino, "CAC_CONTATO", "CONTATO", 1, "", 0);
            var descricaoDestino =
                "ATENDIMENTO VEICULO\r\n" +
                "Transferência de contato entre revendas.\r\n" +
                $"Destino: Emp: {dados.EmpresaDestino}  " +
                $"Rev: {dados.RevendaDestino}  " +
                $"Contato: {proximoContatoDestino}";

            string erro = "";
            // The named arguments cross over. The origin providência gets the text that names the
            // destination, and the destination records get the text that names the origin, so each
            // side says where the contact went to or came from.
            if (GravaTransferencia(
                            erro: ref erro,
                            empresaOrigem: dados.EmpresaOrigem,
                            revendaOrigem: dados.RevendaOrigem,
                            contatoOrigem: dados.ContatoOrigem,
                            empresaDestino: dados.EmpresaDestino,
                            revendaDestino: dados.RevendaDestino,
                            contatoDestino: proximoContatoDestino,
                            departamentoDestino: dados.DepartamentoDestino,
                            descricaoOrigem: descricaoDestino,
                            descricaoDestino: descricaoOrigem,
                            usuarioAplicacao: dados.UsuarioAplicacao))
            {
                // Example: contact 10 moved to company 1, revenda 3 as contact 45 yields "Contato
                // [10] Encerrado." followed by "Transferido para a Revenda [1.3] contato [45].".
                return $"Contato [{dados.ContatoOrigem}] Encerrado.\r\n" +
                            $"Transferido para a Revenda [{dados.EmpresaDestino}.{dados.RevendaDestino}] " +
                            $"contato [{proximoContatoDestino}].";
            }
            else
            {
                // erro holds the exception message captured inside GravaTransferencia and is
                // appended directly after the fixed text.
                throw new BeltaroException("Não foi possível realizar a transferência do contato." + erro);
            }
        }

        /// <summary>
        /// Writes the whole transfer in one transaction and reports the outcome through its return
        /// value instead of an exception. It returns true after commit. If any step throws, it
        /// rolls back, puts the message in erro and returns false. A transaction is opened only
        /// when conexao is null; every statement runs on conexao.
        /// </summary>
        public bool GravaTransferencia(
                        ref string erro,
                        int empresaOrigem, 
                        int revendaOrigem,
                        long contatoOrigem,
                        int empresaDestino, 
                        int revendaDestino,
                        long contatoDestino,
                        int departamentoDestino,
                        string descricaoOrigem,
                        string descricaoDestino,
                        int usuarioAplicacao,
                        DbTransaction conexao = null)
        {
            try
            {
                if (conexao == null)
                {
                    conexao = DbContext.BeginTrasaction();
                }

                // The database type decides how CNPUtils.DataHoraPSql formats date literals. Those
                // literals are pasted into the SQL text rather than bound as parameters.
                var banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
                // One timestamp serves as the closing date, both providência dates and the new
                // contact's date, so all of them match exactly.
                var hoje = DateTime.Now;
                int proximoOrigem = 1;
                // Loaded first from the origin row, then reused for the origin providência, the
                // destination contact insert and the destination providência.
                IDictionary<string, object> contatoOrigem_Contato;

                {
                    var param = new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem, contatoOrigem = contatoOrigem };
                    #region obtém dados do contato origem

                    string command = @"SELECT FORMA_CONTATO,
                                           ATIVO_PASSIVO,
                                           TIPO_CONTATO,
                                           SUB_TIPO_CONTATO,
                                           CLIENTE,
                                           ORIGEM,
                                           ORIGEM_TRAFEGO,
                                           SUBTIPO_TRAFEGO,
                                           PESSOA_CONTATO,
                                           DTA_NOVO_CONTATO,
                                           MELHOR_HORARIO,
                                           MELHOR_TELEFONE,
                                           DDD_1,
                                           TELEFONE_1,
                                           DDD_2,
                                           TELEFONE_2,
                                           DDD_3,
                                           TELEFONE_3,
                                           MELHOR_PERIODO,
                                           FORMA_CONTATO_NOVO,
                                           NOVO_USADO
                                      FROM CAC_CONTATO
                                     WHERE EMPRESA = :empresaOrigem
                                       AND REVENDA = :revendaOrigem
                                       AND CONTATO = :contatoOrigem";
                    // If the origin contact is missing, later indexing into this dictionary
                    // throws. The catch block then rolls back and returns false.
                    contatoOrigem_Contato = DbContext.ToDictionary(command, param, conexao);

                    #endregion

                    #region finaliza o contato origem

                    // The origin contact is closed with SITUACAO 'F' before its providência is
                    // written. The {dtaFechamento} placeholder is replaced as text with the
                    // formatted date.
                    command = @"UPDATE CAC_CONTATO
                                 SET SITUACAO = 'F',
                                     DTA_FECHAMENTO = {dtaFechamento}
                               WHERE EMPRESA = :empresaOrigem
                                 AND REVENDA = :revendaOrigem
                                 AND CONTATO = :contatoOrigem";
                    DbContext.Execute(command.Replace("{dtaFechamento}", CNPUtils.DataHoraPSql(hoje, banco)), param, conexao);

                    #endregion

                    #region obtém o proximo numero de providência da origem

                    command = @"SELECT MAX(PROVIDENCIA) PROVIDENCIA
                              FROM CAC_PROVIDENCIA
                             WHERE EMPRESA = :empresaOrigem
                               AND REVENDA = :revendaOrigem
                               AND CONTATO = :contatoOrigem";
                    // MAX returns null when the contact has no providências, and numbering then
                    // starts at 1. Example: an existing maximum of 4 gives 5.
                    int? proximo = DbContext.ExecuteScalar<int?>(command, param, conexao);
                    if (proximo.HasValue)
                        proximoOrigem = proximo.Value + 1;
                    else
                        proximoOrigem = 1;

                    #endregion

                    #region evita duplicidade em provi
                    var paramOrigem = new { empresaOrigem = empresaOrigem, revendaOrigem = revendaOrigem, contatoOrigem = contatoOrigem, proximo = proximoOrigem };
                    command = @"SELECT CONTATO
                               FROM CAC_PROVIDENCIA
                              WHERE EMPRESA = :empresaOrigem
                                AND REVENDA = :revendaOrigem
                                AND CONTATO = :contatoOrigem
                                AND PROVIDENCIA = :proximo";
                    // The providência is inserted only when no row with the computed number
                    // exists, so a duplicate key is never attempted.
                    if (DbContext.ExecuteScalar<long?>(command, paramOrigem, conexao) == null)
                    {
                        #region grava um providência no contato origem

                        {
                            // FORMA_CONTATO is copied from the origin contact. dtaProvidencia is
                            // carried here only so it can be spliced into the INSERT text below.
                            var paramProvi = new
                            {
                                empresaOrigem = empresaOrigem,
                                revendaOrigem = revendaOrigem,
                                contatoOrigem = contatoOrigem,
                                proximo = proximoOrigem,
                                usuarioAplicacao = usuarioAplicacao,
                                formaContato = contatoOrigem_Contato["FORMA_CONTATO"].ToString().ToInt(),
                                dtaProvidencia = CNPUtils.DataHoraPSql(hoje, banco),
                                descricaoOrigem = descricaoOrigem
                            };
                            // The literal codes are written unchanged. This origin insert uses
                            // TIPO_PROVIDENCIA 'F', while the destination insert further down uses
                            // 'C'.
                            command = @"INSERT INTO CAC_PROVIDENCIA 
                                             (EMPRESA,
                                              REVENDA,
                                              CONTATO,
                                              PROVIDENCIA,
                                              USUARIO,
                                              FORMA_CONTATO,
                                              SUB_TIPO_PROVIDENCIA,
                                              ATIVO_PASSIVO,
                                              USUARIO_ENCAMINHADO,
                                              TIPO_PROVIDENCIA,
                                              AGENDA_TIPO_PROV,
                                              DTA_PROVIDENCIA,
                                              DES_PROVIDENCIA,
                                              POSSIBILIDADE_FECHAR)
                                      VALUES (:empresaOrigem,
                                              :revendaOrigem,
                                              :contatoOrigem,
                                              :proximo,
                                              :usuarioAplicacao,
                                              :formaContato,
                                              'N',
                                              'P',
                                              :usuarioAplicacao,
                                              'F',
                                              'V',
                                              {dtaProvidencia},
                                              :descricaoOrigem,
                                              0)";
                            DbContext.Execute(command.Replace("{dtaProvidencia}", paramProvi.dtaProvidencia), paramProvi, conexao);
                        }

                        #endregion
                    }
                    #endregion
                }

                #region grava o contato no destino
                {
                    // Checks whether the destination key is already taken. The insert runs only
                    // when no contact with that number exists, and the later steps run either way.
                    string command = @"SELECT CONTATO
                               FROM CAC_CONTATO
                              WHERE EMPRESA = :empresaDestino
                                AND REVENDA = :revendaDestino
                                AND CONTATO = :contatoDestino";
                    long? destino = 0;
                    destino = DbContext.ExecuteScalar<long?>(command, new
                    {
                        empresaDestino = empresaDestino,
                        revendaDestino = revendaDestino,
                        contatoDestino = contatoDestino
                    }, conexao);

                    if (destino == null)
                    {
                        // Copies the origin contact's fields into the new record. Values read with
                        // ?. become null parameters when the dictionary entry is null. The two
                        // dates become either a formatted literal or the word NULL, because they
                        // are spliced into the SQL text. The origin keys are kept as parameters
                        // for the *_ORIGEM_TRANS columns.
                        var paramDestino = new
                        {
                            empresaDestino = empresaDestino,
                            revendaDestino = revendaDestino,
                            contatoDestino = contatoDestino,
                            dtaContato = CNPUtils.DataHoraPSql(hoje, banco),
                            descricaoDestino = descricaoDestino,
                            ativoPassivo = contatoOrigem_Contato["ATIVO_PASSIVO"].ToString(),
                            departamentoDestino = departamentoDestino,
                            tipoContato = contatoOrigem_Contato["TIPO_CONTATO"].ToString().ToLong(),
                            subtipoContato = contatoOrigem_Contato["SUB_TIPO_CONTATO"].ToString().ToLong(),
                            usuarioAplicacao = usuarioAplicacao,
                            cliente = contatoOrigem_Contato["CLIENTE"].ToString().ToInt(),
                            formaContato = contatoOrigem_Contato["FORMA_CONTATO"].ToString().ToInt(),
                            origem = contatoOrigem_Contato["ORIGEM"].ToString(),
                            origemTrafego = contatoOrigem_Contato["ORIGEM_TRAFEGO"]?.ToString().ToInt(),
                            subtipoTrafego = contatoOrigem_Contato["SUBTIPO_TRAFEGO"]?.ToString().ToInt(),
                            pessoaContato = contatoOrigem_Contato["PESSOA_CONTATO"]?.ToString(),
                            dtaNovoContato = (contatoOrigem_Contato["DTA_NOVO_CONTATO"] == null ? "NULL" :
                                                CNPUtils.DataHoraPSql(contatoOrigem_Contato["DTA_NOVO_CONTATO"].ToString().ToDateTime(), banco)),
                            melhorHorario = (contatoOrigem_Contato["MELHOR_HORARIO"] == null ? "NULL" :
                                                CNPUtils.DataHoraPSql(contatoOrigem_Contato["MELHOR_HORARIO"].ToString().ToDateTime(), banco)),
                            melhorTelefone = contatoOrigem_Contato["MELHOR_TELEFONE"]?.ToString().ToInt(),
                            ddd1 = contatoOrigem_Contato["DDD_1"]?.ToString().ToInt(),
                            telefone1 = contatoOrigem_Contato["TELEFONE_1"]?.ToString().ToLong(),
                            ddd2 = contatoOrigem_Contato["DDD_2"]?.ToString().ToInt(),
                            telefone2 = contatoOrigem_Contato["TELEFONE_2"]?.ToString().ToLong(),
                            ddd3 = contatoOrigem_Contato["DDD_3"]?.ToString().ToInt(),
                            telefone3 = contatoOrigem_Contato["TELEFONE_3"]?.ToString().ToLong(),
                            melhorPeriodo = contatoOrigem_Contato["MELHOR_PERIODO"]?.ToString(),
                            formaContatoNovo = contatoOrigem_Contato["FORMA_CONTATO_NOVO"]?.ToString().ToInt(),
                            novoUsado = contatoOrigem_Contato["NOVO_USADO"]?.ToString(),
                            empresaOrigem = empresaOrigem, 
                            revendaOrigem = revendaOrigem,
                            contatoOrigem = contatoOrigem
                        };

                        // The new contact opens with SITUACAO 'A'. The application user fills
                        // USUARIO_ABRIU, USUARIO_ENCAMINHADO_ORIGINAL and USUARIO_ENCAMINHADO. The
                        // last three columns link the copy back to its origin, which is what
                        // ValidaDadosContato looks up.
                        command = $@"INSERT INTO CAC_CONTATO
                                              (EMPRESA,
                                               REVENDA,
                                               CONTATO,
                                               DTA_CONTATO,
                                               SITUACAO,
                                               DES_CONTATO,
                                               ATIVO_PASSIVO,
                                               DEPARTAMENTO,
                                               TIPO_CONTATO,
                                               SUB_TIPO_CONTATO,
                                               USUARIO_ABRIU,
                                               USUARIO_ENCAMINHADO_ORIGINAL,
                                               USUARIO_ENCAMINHADO,
                                               CLIENTE,
                                               FORMA_CONTATO,
                                               ORIGEM,
                                               ORIGEM_TRAFEGO,
                                               SUBTIPO_TRAFEGO,
                                               PESSOA_CONTATO,
                                               DTA_NOVO_CONTATO,
                                               MELHOR_HORARIO,
                                               MELHOR_TELEFONE,
                                               DDD_1,
                                               TELEFONE_1,
                                               DDD_2,
                                               TELEFONE_2,
                                               DDD_3,
                                               TELEFONE_3,
                                               MELHOR_PERIODO,
                                               FORMA_CONTATO_NOVO,
                                               NOVO_USADO,
                                               EMPRESA_ORIGEM_TRANS,
                                               REVENDA_ORIGEM_TRANS,
                                               CONTATO_ORIGEM_TRANS)
                                       VALUES (:empresaDestino,
                                               :revendaDestino,
                                               :contatoDestino,
                                               {paramDestino.dtaContato},
                                               'A',
                                               :descricaoDestino,
                                               :ativoPassivo,
                                               :departamentoDestino,
                                               :tipoContato,
                                               :subtipoContato,
                                               :usuarioAplicacao,
                                               :usuarioAplicacao,
                                               :usuarioAplicacao,
                                               :cliente,
                                               :formaContato,
                                               :origem,
                                               :origemTrafego,
                                               :subtipoTrafego,
                                               :pessoaContato,
                                               {paramDestino.dtaNovoContato},
                                               {paramDestino.melhorHorario},
                                               :melhorTelefone,
                                               :ddd1,
                                               :telefone1,
                                               :ddd2,
                                               :telefone2,
                                               :ddd3,
                                               :telefone3,
                                               :melhorPeriodo,
                                               :formaContatoNovo,
                                               :novoUsado,
                                               :empresaOrigem,
                                               :revendaOrigem,
                                               :contatoOrigem)";
                        DbContext.Execute(command, paramDestino, conexao);
                    }
                }
                #endregion

                #region obtém o proximo numero de providência do destino

                // Uses the same numbering rule on the destination contact: maximum plus one, or 1
                // if there is none. The result is stored in the proximoOrigem variable.
                string select = @"SELECT MAX(PROVIDENCIA) PROVIDENCIA
                              FROM CAC_PROVIDENCIA
                             WHERE EMPRESA = :empresaDestino
                               AND REVENDA = :revendaDestino
                               AND CONTATO = :contatoDestino";
                int? proximoDestino = null;
                proximoDestino = DbContext.ExecuteScalar<int?>(select, new
                {
                    empresaDestino = empresaDestino,
                    revendaDestino = revendaDestino,
                    contatoDestino = contatoDestino
                }, conexao);
                if (proximoDestino.HasValue)
                    proximoOrigem = proximoDestino.Value + 1;
                else
                    proximoOrigem = 1;

                #endregion

                #region evita duplicidade em provi
                // Same guard as on the origin side, using the destination keys and the number just
                // computed.
                select = @"SELECT CONTATO
                               FROM CAC_PROVIDENCIA
                              WHERE EMPRESA = :empresaDestino
                                AND REVENDA = :revendaDestino
                                AND CONTATO = :contatoDestino
                                AND PROVIDENCIA = :proximo";
                long? resultado = null;
                resultado = DbContext.ExecuteScalar<long?>(select, new
                {
                    empresaDestino = empresaDestino,
                    revendaDestino = revendaDestino,
                    contatoDestino = contatoDestino,
                    proximo = proximoOrigem
                }, conexao);
                if (resultado == null)
                {
                    #region grava um providência no contato destino

                    {
                        // FORMA_CONTATO again comes from the origin contact, so both providências
                        // carry the same form of contact.
                        var param = new
                        {
                            empresaDestino = empresaDestino,
                            revendaDestino = revendaDestino,
                            contatoDestino = contatoDestino,
                            proximo = proximoOrigem,
                            usuarioAplicacao = usuarioAplicacao,
                            formaContato = contatoOrigem_Contato["FORMA_CONTATO"].ToString().ToInt(),
                            dtaProvidencia = CNPUtils.DataHoraPSql(hoje, banco),
                            descricaoDestino = descricaoDestino
                        };
                        // An interpolated string puts the formatted date directly into the
                        // statement, and the other values stay bound parameters.
                        select = $@"INSERT INTO CAC_PROVIDENCIA 
                                             (EMPRESA,
                                              REVENDA,
                                              CONTATO,
                                              PROVIDENCIA,
                                              USUARIO,
                                              FORMA_CONTATO,
                                              SUB_TIPO_PROVIDENCIA,
                                              ATIVO_PASSIVO,
                                              USUARIO_ENCAMINHADO,
                                              TIPO_PROVIDENCIA,
                                              AGENDA_TIPO_PROV,
                                              DTA_PROVIDENCIA,
                                              DES_PROVIDENCIA,
                                              POSSIBILIDADE_FECHAR)
                                      VALUES (:empresaDestino,
                                              :revendaDestino,
                                              :contatoDestino,
                                              :proximo,
                                              :usuarioAplicacao,
                                              :formaContato,
                                              'N',
                                              'P',
                                              :usuarioAplicacao,
                                              'C',
                                              'V',
                                              {param.dtaProvidencia},
                                              :descricaoDestino,
                                              0)";
                        DbContext.Execute(select, param, conexao);
                    }

                    #endregion
                }
                #endregion

                #region leva o interesse para o contato destino

                {
                    var param = new
                    {
                        empresaDestino = empresaDestino,
                        revendaDestino = revendaDestino,
                        contatoDestino = contatoDestino,
                        empresaOrigem = empresaOrigem,
                        revendaOrigem = revendaOrigem,
                        contatoOrigem = contatoOrigem
                    };
                    // Interest rows are moved by rewriting their keys to the destination contact.
                    // The subqueries in SET read the row's values before the update, so
                    // CAC_INTERESSE.EMPRESA there is still the origin company. Each subquery looks
                    // for the same category or purchase-term code under the destination revenda.
                    // When no such code exists, the subquery returns NULL and the column is
                    // cleared.
                    string command = @"UPDATE CAC_INTERESSE
                                SET EMPRESA = :empresaDestino,
                                    REVENDA = :revendaDestino,
                                    CONTATO = :contatoDestino,
                                    CATEGORIA_INTERESSE = (SELECT CATEGORIA_INTERESSE
                                                             FROM CAC_CATEGORIA_INTERESSE
                                                            WHERE EMPRESA = CAC_INTERESSE.EMPRESA
                                                              AND REVENDA = :revendaDestino
                                                              AND CATEGORIA_INTERESSE = CAC_INTERESSE.CATEGORIA_INTERESSE),
                                    PRAZO_INTENCAO_COMPRA = (SELECT PRAZO_INTENCAO_COMPRA  
                                                               FROM CAC_PRAZO_INTENCAO_COMPRA
                                                              WHERE EMPRESA = CAC_INTERESSE.EMPRESA
                                                                AND REVENDA = :revendaDestino
                                                                AND PRAZO_INTENCAO_COMPRA = CAC_INTERESSE.PRAZO_INTENCAO_COMPRA)
                              WHERE EMPRESA = :empresaOrigem
                                AND REVENDA = :revendaOrigem
                                AND CONTATO = :contatoOrigem";
                    DbContext.Execute(command, param, conexao);
                }

                #endregion

                #region leva o a formação para o contato destino

                {
                    var param = new
                    {
                        empresaDestino = empresaDestino,
                        revendaDestino = revendaDestino,
                        contatoDestino = contatoDestino,
                        empresaOrigem = empresaOrigem,
                        revendaOrigem = revendaOrigem,
                        contatoOrigem = contatoOrigem
                    };
                    // Formação rows are re-keyed to the destination contact, and their PROPOSTA
                    // link is cleared.
                    string command = @"UPDATE VEI_FORMACAO
                                SET EMPRESA =  :empresaDestino,
                                    REVENDA = :revendaDestino,
                                    CONTATO = :contatoDestino,
                                    PROPOSTA = NULL
                              WHERE EMPRESA = :empresaOrigem
                                AND REVENDA = :revendaOrigem
                                AND CONTATO = :contatoOrigem";
                    DbContext.Execute(command, param, conexao);
                }

                #endregion

                // The commit runs only after every step has succeeded. Any exception before this
                // point leaves everything to the rollback in the catch block.
                DbContext.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                // The message is saved before the rollback so the caller can show the cause. The
                // method then reports failure through its false return value.
                erro = e.Message;
                DbContext.RollbackTransaction();
                return false;
            }
        }
    }
}
