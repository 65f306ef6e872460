/*
 * Imports a spreadsheet of dealer activity rows for one salesperson and turns each customer's rows
 * into records on that customer. Rows are grouped by customer name. For each group, the first row
 * becomes the parent: it resolves the customer, updates the customer–salesperson links, finds or
 * creates one contact and one service record, and then adds one follow-up record per row. Each
 * group runs in its own database transaction. Results for every row go into a list that is
 * returned and also saved as a CSV file in the company's configured input directory.
 */
using MelveLin.Application.Geral;
using MelveLin.CacCarteiraVendedor.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Excel;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Fabrica.RENNOTIA.Modulos
{
    public class ImpDealerPrimeRennotiaModulo : BaseModulo
    {
        /// <summary>
        /// Returns one result for each row of every grouped customer, in group order with the
        /// parent first. A group that fails is rolled back and marked failed without stopping the
        /// other groups.
        /// </summary>
        public List<ImpDealerPrimeRennotiaResponse> ImportaDealerPrimeRENNOTIA(ImpDealerPrimeRennotiaRequest request)
        {
            var retorno = new List<ImpDealerPrimeRennotiaResponse>();
            // The salesperson's linked user is needed before anything else, because it is stored
            // as the opener and assignee of the contact and follow-up records.
            var usuario = ObterUsuario(request);

            if (usuario == null || usuario == 0)
            {
                throw new BeltaroException("Vendedor não possui um usuário vinculado (FAT_VENDEDOR)!");
            }

            // Throws if the sheet has no data, so nothing is written to the database and no CSV is
            // produced.
            var dadosArquivo = ObterDadosValidosDoArquivoJaAgrupado(request);
            foreach (var item in dadosArquivo)
            {
                // The first row of the group, in file order, becomes the parent. Removing it from
                // the list leaves only the child rows, so the later helpers never process the
                // parent twice.
                var itemPai = item.Value[0];
                item.Value.Remove(itemPai);
                var providencias = new List<ImpDealerPrimeRennotiaResponse>();
                var processamento = itemPai.ObterProcessamento(usuario.Value);

                // A new transaction is opened per customer group, so a failure in one group cannot
                // undo groups that were already committed.
                var transacao = DbContext.IniciaTransacao();
                try
                {
                    // When the helper returns false it has already rolled back and added the
                    // result rows. The continue statement leaves the try block, so the Add calls
                    // after the catch are skipped and nothing is added twice.
                    var continua = ProcessarLoop(string.IsNullOrWhiteSpace(itemPai.Cliente), usuario.Value, processamento, item.Value, ref retorno, transacao);
                    if (!continua) continue;

                    // The lookup also writes the resolved id into the parent's result row, so a
                    // failed or unmatched group still reports which customer was found, if any.
                    var cliente = ObterCliente(itemPai, ref processamento);
                    continua = ProcessarLoop(cliente == null || cliente == 0, usuario.Value, processamento, item.Value, ref retorno, transacao);
                    if (!continua || cliente == null || cliente == 0) continue;

                    // These calls must run before the contact is created, so the customer is in
                    // the salesperson's portfolio inside the same transaction as the contact.
                    AtualizarCliente(request, cliente.Value, transacao);
                    InserirClienteNaCarteiraDoVendedor(request, cliente.Value, transacao);

                    // Contact, service record and follow-ups depend on each other in this order:
                    // the follow-ups need the contact id that CriarContato returns.
                    var contato = CriarContato(request, itemPai, cliente.Value, usuario.Value, transacao, ref processamento);
                    CriarAtendimento(request, usuario.Value, contato, transacao);
                    // Failures in individual child rows are caught inside this call and do not
                    // reach the catch below. A failure on the parent row does reach it and rolls
                    // back the whole group.
                    ProcessarProvidencias(request, itemPai, item.Value, cliente.Value, usuario.Value, contato, transacao, ref providencias);

                    DbContext.CommitTransaction(transacao);
                    processamento.Sucesso = true; //marca sucesso depois de processar e salvar corretamente
                }
                catch (Exception ex)
                {
                    // Undoes everything written for this group, including child follow-ups that
                    // had already been reported as successful.
                    DbContext.RollbackTransaction(transacao);
                    processamento.Sucesso = false;
                    processamento.Descricao = ex.ToString();
                    // If the exception happened before every child had a result, the child results
                    // are rebuilt from the rows, one per child. If every child already had a
                    // result, those entries are reused.
                    if (providencias.Count < item.Value.Count)
                    {
                        providencias = item.Value.Select(x => x.ObterProcessamento(usuario.Value)).ToList();
                    }
                    // Every child is marked failed with the same exception text, because the
                    // rollback discarded all of them together.
                    providencias.ForEach(x =>
                    {
                        x.Sucesso = false;
                        x.Descricao = ex.ToString();
                    });
                }

                // The parent's result is added before its children's results, which keeps each
                // group together in the output.
                retorno.Add(processamento);
                retorno.AddRange(providencias);
            }

            // The CSV is written only after every group has been processed, so it matches the list
            // returned to the caller.
            var pasta = new RENNOTIAParametroModulo(this.DbContext).ObterDiretorioEntrada(request.Empresa, request.Revenda);
            ExportarArquivoCsvService.SalvarComoCsv<ImpDealerPrimeRennotiaResponse>(retorno, pasta, "ArquivoDealerPrimeProcessado.csv");

            return retorno;
        }
        /// <summary>
        /// Returns true and does nothing when deveInterromper is false. Otherwise it records the
        /// parent and all children as failed with a customer-not-found message, then rolls back the
        /// group's transaction. The caller must skip the rest of the group when it gets false.
        /// </summary>
        private bool ProcessarLoop(bool deveInterromper, int usuario, ImpDealerPrimeRennotiaResponse processamento, List<DealerPrimeRennotiaXlsx> providencias, ref List<ImpDealerPrimeRennotiaResponse> retorno, System.Data.IDbTransaction transacao)
        {
            if (!deveInterromper) return true;
            var mensagem = $"Cliente '{processamento.ClienteNome}' não encontrado.";
            processamento.Descricao = mensagem;
            // Result rows are added here directly, because the caller's continue statement
            // bypasses its own Add calls.
            retorno.Add(processamento);
            retorno.AddRange(providencias.Select(x =>
            {
                var proc = x.ObterProcessamento(usuario);
                proc.Descricao = mensagem;
                return proc;
            }));

            DbContext.RollbackTransaction(transacao); //para garantir que não vai realizar comandos inseridos em metodos antigos
            return false;
        }
        /// <summary>
        /// Reads the uploaded sheet and returns rows keyed by the exact customer text. Keys are
        /// compared case-sensitively, so "Acme" and "ACME" form separate groups, even though the
        /// customer lookup later ignores case.
        /// </summary>
        private Dictionary<string, List<DealerPrimeRennotiaXlsx>> ObterDadosValidosDoArquivoJaAgrupado(ImpDealerPrimeRennotiaRequest request)
        {
            // Maps the sheet's columns by fixed position, 0 to 10. The date in column 3 is read
            // with the day-first pattern given to ObterData.
            Func<NPOI.SS.UserModel.IRow, DealerPrimeRennotiaXlsx> mapperDadosExcel = (row) =>
            {
                return new DealerPrimeRennotiaXlsx
                {
                    Dealer = LerPlanilhaExcel.ObterString(row, 0),
                    Codigo = LerPlanilhaExcel.ObterLong(row, 1),
                    UnidadeDeNegocio = LerPlanilhaExcel.ObterString(row, 2),
                    DataHora = LerPlanilhaExcel.ObterData(row, 3, "dd/MM/yyyy HH:mm:ss"),
                    RealizadoPor = LerPlanilhaExcel.ObterString(row, 4),
                    ResponsavelOportunidade = LerPlanilhaExcel.ObterString(row, 5),
                    Tipo = LerPlanilhaExcel.ObterString(row, 6),
                    Cliente = LerPlanilhaExcel.ObterString(row, 7),
                    Temperatura = LerPlanilhaExcel.ObterString(row, 8),
                    Comentario = LerPlanilhaExcel.ObterString(row, 9),
                    VendaPerdida = LerPlanilhaExcel.ObterString(row, 10)
                };
            };

            var dados = LerPlanilhaExcel.ObterDados(request.Arquivo.OpenReadStream(), mapperDadosExcel, true);

            if (dados == null || !dados.Any())
            {
                throw new BeltaroException("O arquivo selecionado está vazio. Por favor, escolha um arquivo com dados.");
            }

            // Rows with a blank customer name and rows that LinhaEmBranco marks as blank are
            // dropped before grouping. A file with data but no usable customer names therefore
            // fails with the second message rather than the first.
            var dadosGroup = dados.Where(x => !string.IsNullOrWhiteSpace(x.Cliente) && !x.LinhaEmBranco()).GroupBy(x => x.Cliente).ToDictionary(group => group.Key, group => group.ToList());
            if (!dadosGroup.Any())
            {
                throw new BeltaroException("O arquivo selecionado está vazio ou não possui todas as colunas. [Dealer, Código, Unidade De Negócio, Data Hora, Realizado Por, Responsável Oportunidade, Tipo, Cliente, Temperatura, Comentário, Venda Perdida]");
            }

            return dadosGroup;
        }
        /// <summary>
        /// Returns the USUARIO column of FAT_VENDEDOR for the company, branch and salesperson in
        /// the request. The caller treats both null and 0 as having no linked user.
        /// </summary>
        private int? ObterUsuario(ImpDealerPrimeRennotiaRequest request)
        {
            string sql = @"SELECT USUARIO FROM FAT_VENDEDOR WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND VENDEDOR = :Vendedor ";
            var usuario = DbContext.ObterScalar<int?>(sql, new
            {
                request.Empresa,
                request.Revenda,
                request.Vendedor
            });

            return usuario;
        }
        private int? ObterCliente(DealerPrimeRennotiaXlsx item, ref ImpDealerPrimeRennotiaResponse processamento)
        {
            // COUNT(*) = 1 makes the query return null when there is no match or more than one
            // match. An ambiguous name is therefore treated the same as a missing one.
            string sql = "SELECT CASE WHEN COUNT(*) = 1 THEN MAX(CLIENTE) END FROM FAT_CLIENTE WHERE UPPER ( NOME ) = :Cliente";
            // Percent signs are stripped from the name. A single exact case-insensitive match is
            // preferred; otherwise a case-insensitive prefix is used only when exactly one customer
            // matches. "ACME" also matches "ACME TRANSPORTES" when no other customer matches.
            var nome = item.Cliente.Replace("%", "").ToUpper();
            processamento.ClienteId = DbContext.ObterScalar<int?>(sql, new { Cliente = nome });
            if (processamento.ClienteId == null)
            {
                // This prefix search runs only when the exact search returned null, whether that
                // was from no match or from several matches.
                sql = "SELECT CASE WHEN COUNT(*) = 1 THEN MAX(CLIENTE) END FROM FAT_CLIENTE WHERE UPPER ( NOME ) LIKE :Cliente";
                processamento.ClienteId = DbContext.ObterScalar<int?>(sql, new { Cliente = $"{nome}%" });
            }

            return processamento.ClienteId;
        }
        /// <summary>
        /// Makes sure a FAT_CLIENTE_VENDEDOR row exists for this customer and salesperson with
        /// CARTEIRA_VEP set to 'S'. It inserts the row through the other module when missing and
        /// otherwise only updates the flag, so repeated imports never add duplicate links.
        /// </summary>
        private void AtualizarCliente(ImpDealerPrimeRennotiaRequest request, int cliente, System.Data.IDbTransaction transaction)
        {
            string sqlWhere = @"WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CLIENTE = :Cliente AND VENDEDOR = :Vendedor ";

            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                cliente,
                request.Vendedor
            };

            string sqlCount = $"SELECT COUNT(*) FROM FAT_CLIENTE_VENDEDOR {sqlWhere}";
            int count = DbContext.ObterScalar<int>(sqlCount, parametros);

            // A new link also records the request's department and the current time as the
            // inclusion date. An existing link keeps its department and inclusion date.
            if (count == 0)
            {
                var _fatClienteVendedorModulo = new FatClienteVendedorModulo();
                var clienteVendedor = new FatClienteVendedorModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = cliente,
                    Vendedor = request.Vendedor,
                    Departamento = request.Departamento,
                    CarteiraVep = 'S',
                    DtaInclusao = DateTime.Now
                };
                _fatClienteVendedorModulo.PostClienteVendedor(clienteVendedor, transaction);
            }
            else
            {
                string sqlUpdateCarteira = $"UPDATE FAT_CLIENTE_VENDEDOR SET CARTEIRA_VEP = 'S' {sqlWhere}";
                DbContext.Execute(sqlUpdateCarteira, parametros, transaction);
            }
        }
        /// <summary>
        /// Adds the customer to CAC_CARTEIRA_VENDEDOR only when no row exists for that company,
        /// branch, salesperson and customer. Existing rows are left unchanged.
        /// </summary>
        private void InserirClienteNaCarteiraDoVendedor(ImpDealerPrimeRennotiaRequest request, int cliente, System.Data.IDbTransaction transaction)
        {
            string sqlWhere = @"WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CLIENTE = :Cliente AND VENDEDOR = :Vendedor ";

            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                cliente,
                request.Vendedor
            };

            string sqlCount = $"SELECT COUNT(*) FROM CAC_CARTEIRA_VENDEDOR {sqlWhere}";
            int count = DbContext.ObterScalar<int>(sqlCount, parametros);
            if (count == 0)
            {
                var cacCarteiraVendedor = new CacCarteiraVendedorModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Vendedor = request.Vendedor,
                    Cliente = cliente,
                    DtaAtualizacao = DateTime.Now
                };

                new CacCarteiraVendedorModulo().CriaRegistroCacCarteiraVendedor(cacCarteiraVendedor, transaction);
            }
        }
        /// <summary>
        /// Finds a contact whose every listed column equals the values this import would write, and
        /// otherwise creates a new one. The result is returned and also stored on the parent's
        /// result row.
        /// </summary>
        private long CriarContato(ImpDealerPrimeRennotiaRequest request, DealerPrimeRennotiaXlsx item, int cliente, int usuario, System.Data.IDbTransaction transaction, ref ImpDealerPrimeRennotiaResponse processamento)
        {
            // The match includes DTA_CONTATO and the comment text. Re-importing the same parent
            // row finds the contact made earlier, while a changed comment or date creates a new
            // contact.
            string sqlWhere = $@"WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CLIENTE = :Cliente AND DES_CONTATO = :DesContato AND DTA_CONTATO = :DataContato AND USUARIO_ABRIU = :Usuario AND USUARIO_ENCAMINHADO_ORIGINAL = :Usuario AND USUARIO_ENCAMINHADO = :Usuario ";
            sqlWhere += @"AND DEPARTAMENTO = :Departamento AND TIPO_CONTATO = :Tipo AND SUB_TIPO_CONTATO = :SubTipo AND FORMA_CONTATO = :Forma AND ORIGEM_TRAFEGO = :OrigemTrafego AND ORIGEM = :Origem AND SITUACAO = :Situacao AND ATIVO_PASSIVO = :AtivoPassivo ";

            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                cliente,
                DesContato = item.Comentario,
                DataContato = item.DataHora,
                Usuario = usuario,
                request.Departamento,
                Tipo = request.TipoContato,
                SubTipo = request.SubTipoContato,
                Forma = request.FormaContato,
                OrigemTrafego = request.OrigemTrafego,
                Origem = "V",
                Situacao = "A",
                AtivoPassivo = "A"
            };

            string sqlContato = $"SELECT CONTATO FROM CAC_CONTATO {sqlWhere}";
            processamento.Contato = DbContext.ObterScalar<long?>(sqlContato, parametros);
            if (processamento.Contato != null && processamento.Contato > 0)
            {
                return processamento.Contato.Value;
            }
            else
            {
                // The new contact is created with the import's fixed codes: situation "A",
                // active/passive "A" and origin "V". These are the same values the lookup above
                // filters on.
                processamento.Contato = new FuncoesGeraisVeiculoModulo().NovoContatoTran(
                    request.Empresa,
                    request.Revenda,
                    "A",
                    item.Comentario,
                    "A",
                    "V",
                    request.Departamento,
                    request.TipoContato,
                    request.SubTipoContato,
                    usuario,
                    usuario,
                    cliente,
                    request.FormaContato,
                    request.OrigemTrafego,
                    "", "",
                    null, null, null, null, null,
                    transaction);

                // The creation call takes no date, so the spreadsheet's date is written
                // afterwards. Without this, the date-based lookup above would not find this
                // contact on a later import.
                sqlContato = @"UPDATE CAC_CONTATO SET DTA_CONTATO = :DataContato WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ";
                DbContext.Execute(sqlContato, new
                {
                    request.Empresa,
                    request.Revenda,
                    processamento.Contato,
                    DataContato = item.DataHora
                }, transaction);

                return processamento.Contato.Value;
            }
        }
        /// <summary>
        /// Inserts one OFI_ATENDIMENTO row for the contact, with origin 'P', situation 0 and
        /// request flag 1, only if an identical row is not already there.
        /// </summary>
        private void CriarAtendimento(ImpDealerPrimeRennotiaRequest request, int usuario, long contato, System.Data.IDbTransaction transaction)
        {
            string sqlWhere = $@"WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND ORIGEM = :Origem AND SITUACAO = :Situacao AND USUARIO = :Usuario AND BRIRAZO_SOLICITACAO = :BrirazoSolicitacao ";

            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                Usuario = usuario,
                Contato = contato,
                Origem = 'P',
                Situacao = 0,
                BrirazoSolicitacao = 1,
            };

            string sqlContato = $"SELECT COUNT(*) FROM OFI_ATENDIMENTO {sqlWhere}";
            var existeAtendimento = DbContext.ObterScalar<int>(sqlContato, parametros);

            if (existeAtendimento == 0)
            {
                sqlContato = $@"INSERT INTO OFI_ATENDIMENTO (
                            EMPRESA,
                            REVENDA,
                            CONTATO,
                            ORIGEM,
                            SITUACAO,
						    USUARIO,
						    BRIRAZO_SOLICITACAO
						) 
                        VALUES (
                            :Empresa,
                            :Revenda,
                            :Contato,
                            :Origem,
                            :Situacao,
							:Usuario,
							:BrirazoSolicitacao
						)";
                DbContext.Execute(sqlContato, parametros, transaction);
            }
        }
        /// <summary>
        /// Follow-ups are numbered per contact: the parent row gets 1, and the children get 2, 3
        /// and so on in file order. Because of this, re-importing the same file produces the same
        /// numbers, and the existence check in CriarProvidencia finds them.
        /// </summary>
        private void ProcessarProvidencias(ImpDealerPrimeRennotiaRequest request, DealerPrimeRennotiaXlsx itemPai, List<DealerPrimeRennotiaXlsx> providencias, int cliente, int usuario, long contato, System.Data.IDbTransaction transaction, ref List<ImpDealerPrimeRennotiaResponse> listaProvidencias)
        {
            int contadorProvidencia = 1;
            // This call sits outside the per-child try, so a failure on the parent row reaches the
            // caller and fails the whole group.
            CriarProvidencia(request, itemPai, cliente, usuario, contato, contadorProvidencia, transaction);
            foreach (var item in providencias)
            {
                var processamento = item.ObterProcessamento(usuario, cliente, contato);
                try
                {
                    // The counter is increased before the call. The first child therefore gets 2,
                    // even if an earlier child failed.
                    CriarProvidencia(request, item, cliente, usuario, contato, ++contadorProvidencia, transaction);
                    processamento.Sucesso = true;
                }
                catch (Exception ex)
                {
                    // The error is only recorded, and processing continues with the next child.
                    // The group is still committed unless something later throws.
                    processamento.Descricao = ex.ToString();
                }
                listaProvidencias.Add(processamento);
            }
        }
        /// <summary>
        /// Writes one CAC_PROVIDENCIA row for a spreadsheet row, unless a row with the same values
        /// in every listed column already exists.
        /// </summary>
        private void CriarProvidencia(ImpDealerPrimeRennotiaRequest request, DealerPrimeRennotiaXlsx item, int cliente, int usuario, long contato, int contadorProvidencia, System.Data.IDbTransaction transaction)
        {
            // The closing-chance score comes from the Temperatura text: 3 for SUPER, 2 for QUENTE,
            // 1 for MORNO and 0 for anything else or null. SUPER is checked first, because a value
            // such as "Super quente" also contains QUENTE and would otherwise score 2.
            var temperatura = 0;
            if (item.Temperatura != null)
            {
                if (item.Temperatura.ToUpper().Contains("SUPER")) { temperatura = 3; }
                else if (item.Temperatura.ToUpper().Contains("QUENTE")) { temperatura = 2; }
                else if (item.Temperatura.ToUpper().Contains("MORNO")) { temperatura = 1; }
            }

            // The existence check compares every inserted column. A row that differs only in its
            // comment, date or temperature is treated as new and gets inserted, even if a row with
            // the same follow-up number exists.
            string sqlWhere = $@" WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND CLIENTE = :Cliente AND PROVIDENCIA = :Providencia 
                            AND USUARIO = :Usuario AND FORMA_CONTATO = :FormaContato AND TIPO_PROVIDENCIA = :TipoProvidencia AND SUB_TIPO_PROVIDENCIA = :SubTipoProvidencia 
                            AND DTA_PROVIDENCIA = :DataProvidencia AND DES_PROVIDENCIA = :DescricaoProvidencia AND ATIVO_PASSIVO = :AtivoPassivo 
                            AND POSSIBILIDADE_FECHAR = :PossibilidadeFechar AND USUARIO_ENCAMINHADO = :UsuarioEncaminhado ";

            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                Contato = contato,
                Cliente = cliente,
                Providencia = contadorProvidencia,
                request.FormaContato,
                TipoProvidencia = 'C',
                SubTipoProvidencia = 'N',
                DataProvidencia = item.DataHora,
                DescricaoProvidencia = item.Comentario,
                AtivoPassivo = 'A',
                PossibilidadeFechar = temperatura,
                UsuarioEncaminhado = usuario,
                Usuario = usuario,

            };

            string sqlContato = $"SELECT COUNT(*) FROM CAC_PROVIDENCIA {sqlWhere}";
            var existe = DbContext.ObterScalar<int>(sqlContato, parametros);
            if (existe == 0)
            {
                sqlContato = $@"INSERT INTO CAC_PROVIDENCIA (
						    EMPRESA,
						    REVENDA,
						    CONTATO,
                            CLIENTE,
						    PROVIDENCIA,
						    USUARIO,
						    FORMA_CONTATO,
						    TIPO_PROVIDENCIA,
						    SUB_TIPO_PROVIDENCIA,
						    DTA_PROVIDENCIA,
						    DES_PROVIDENCIA,
						    ATIVO_PASSIVO,
                            POSSIBILIDADE_FECHAR,
						    USUARIO_ENCAMINHADO
					    ) VALUES (
						    :Empresa,
						    :Revenda,
						    :Contato,
                            :Cliente,
						    :Providencia,
						    :Usuario,
						    :FormaContato,
						    :TipoProvidencia,
						    :SubTipoProvidencia,
						    :DataProvidencia,
						    :DescricaoProvidencia,
						    :AtivoPassivo,
                            :PossibilidadeFechar,
						    :UsuarioEncaminhado
					    )";
                DbContext.Execute(sqlContato, parametros, transaction);
            }
        }
    }
}
