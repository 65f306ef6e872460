/*
 * Reads, validates, generates, edits and deletes purchase suggestions stored in TOY_SUGESTAO. Each
 * suggestion is keyed by the company, revenda and suggestion number that the instance carries.
 * GerarToySugestao is the main path: it cancels open suggestions that have no order, loads
 * candidate stock items for the selected suppliers, sizes a quantity per item from ideal stock,
 * availability and pending demand, and writes the header, items, purchase orders and pending-part
 * updates in one transaction. Edits load the whole suggestion with GetToySugestao, change the item
 * list in memory and write header and items back through AtualizaSugestao, which opens its own
 * transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Compartilhado;

using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;

using MelveLin.Pecas.Modulos;
using MelveLin.Oficina.Modulo;
using System.Diagnostics;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Database module that works on a single suggestion key at a time. Most queries bind the
    /// Empresa, Revenda and Sugestao properties, so set those before calling instance methods. The
    /// methods that take empresa, revenda or pedido as arguments use those arguments instead of the
    /// properties.
    /// </summary>
    public class ToySugestaoModulo : BaseModulo, IToySugestaoModulo
    {
        /// <summary>
        /// Company part of the key, bound as :Empresa in almost every query. ValidaParametros
        /// treats a value of zero or less as not informed.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Suggestion number. It is zero when the short constructor's default is used, which suits
        /// GerarToySugestao because that method takes a new number from BuscaProximoNumeroTran.
        /// </summary>
        public int Sugestao { get; set; }
        /// <summary>
        /// Database kind read from the connection. Queries compare it with "ORACLE" to choose
        /// between ROWNUM and TOP 1 and to decide whether CUSTO_REPOS gets a "dbo." prefix.
        /// </summary>
        private string BancoDados { get; set; }

        /// <summary>
        /// Only the four-argument constructor sets BancoDados. After this constructor or the next
        /// one it stays null, so every "ORACLE" comparison is false and the non-Oracle SQL text is
        /// used.
        /// </summary>
        public ToySugestaoModulo() : this(null) { }

        public ToySugestaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        public ToySugestaoModulo(int empresa, int revenda, int sugestao = 0) : this(empresa, revenda, sugestao, null) { }

        /// <summary>
        /// Sets the key and caches the database kind from the base connection data. The base
        /// constructor runs first with the given context, or with null when a shorter overload is
        /// used.
        /// </summary>
        public ToySugestaoModulo(int empresa, int revenda, int sugestao, IMelveLinDbContext dbContext) : base(dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            Sugestao = sugestao;
            BancoDados = this.ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Returns the highest suggestion number for the company and revenda, or 0 when none
        /// exists, because coalesce turns the empty max into 0.
        /// </summary>
        public int GetUltimaToySugestaoCompra()
        {
            string sql = @"select coalesce(max(SUGESTAO),0)
                                                  from TOY_SUGESTAO
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda });
        }

        /// <summary>
        /// Loads the header with the supplier name, supplier CGC and user name. The inner joins
        /// need matching rows in FAT_CLIENTE, FAT_PESSOA_JURIDICA and GER_USUARIO. If any of them
        /// is absent, no row comes back and the method returns a new object with default field
        /// values, not null.
        /// </summary>
        public ToySugestaoDetalhes GetToySugestaoCompra()
        {
            ToySugestaoDetalhes toySugestaoDetalhes = new ToySugestaoDetalhes();
            string sql = @"select TS.*,
                                                           FC.NOME as NOME_FORNECEDOR,
                                                           FPJ.CGC as CGC_FORNECEDOR,
                                                           GU.NOME as NOME_USUARIO
                                                      from TOY_SUGESTAO TS, FAT_CLIENTE FC, FAT_PESSOA_JURIDICA FPJ, GER_USUARIO GU
                                                     where TS.EMPRESA = :Empresa
                                                       and TS.REVENDA = :Revenda
                                                       and TS.SUGESTAO = :Sugestao
                                                       and TS.FORNECEDOR = FC.CLIENTE
                                                       and FPJ.CLIENTE = FC.CLIENTE
                                                       and TS.USUARIO = GU.USUARIO";
            IDictionary<string, object> sugestao = DbContext.ToDictionary(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao });

            if (sugestao != null)
            {
                toySugestaoDetalhes.empresa = Int32.Parse(sugestao["EMPRESA"].ToString());
                toySugestaoDetalhes.revenda = Int32.Parse(sugestao["REVENDA"].ToString());
                toySugestaoDetalhes.sugestao = Int32.Parse(sugestao["SUGESTAO"].ToString());
                toySugestaoDetalhes.fornecedor = Int32.Parse(sugestao["FORNECEDOR"].ToString());
                toySugestaoDetalhes.usuario = Int32.Parse(sugestao["USUARIO"].ToString());
                toySugestaoDetalhes.dataSugestao = DateTime.Parse(sugestao["DATA_SUGESTAO"].ToString());
                toySugestaoDetalhes.status = sugestao["STATUS"].ToString();
                // PEDIDO may be absent on an open suggestion, so the null-conditional call leaves
                // pedido null instead of throwing.
                toySugestaoDetalhes.pedido = sugestao["PEDIDO"]?.ToString();
                toySugestaoDetalhes.nomeFornecedor = sugestao["NOME_FORNECEDOR"].ToString();
                toySugestaoDetalhes.cgcFornecedor = sugestao["CGC_FORNECEDOR"].ToString();
                toySugestaoDetalhes.nomeUsuario = sugestao["NOME_USUARIO"].ToString();

            }
            return toySugestaoDetalhes;
        }

        /// <summary>
        /// Same header query as GetToySugestaoCompra, plus the item list. The item module gets this
        /// instance's key and is built without the shared context. Items are read only when the
        /// header row is found.
        /// </summary>
        public ToySugestaoItens GetToySugestao()
        {
            ToySugestaoItens toySugestaoItens = new ToySugestaoItens();
            ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
            string sql = @"select TS.*,
                                                           FC.NOME as NOME_FORNECEDOR,
                                                           FPJ.CGC as CGC_FORNECEDOR,
                                                           GU.NOME as NOME_USUARIO
                                                      from TOY_SUGESTAO TS, FAT_CLIENTE FC, FAT_PESSOA_JURIDICA FPJ, GER_USUARIO GU
                                                     where TS.EMPRESA = :Empresa
                                                       and TS.REVENDA = :Revenda
                                                       and TS.SUGESTAO = :Sugestao
                                                       and TS.FORNECEDOR = FC.CLIENTE
                                                       and FPJ.CLIENTE = FC.CLIENTE
                                                       and TS.USUARIO = GU.USUARIO";
            IDictionary<string, object> sugestao = DbContext.ToDictionary(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao });

            if (sugestao != null)
            {
                toySugestaoItens.empresa = Int32.Parse(sugestao["EMPRESA"].ToString());
                toySugestaoItens.revenda = Int32.Parse(sugestao["REVENDA"].ToString());
                toySugestaoItens.sugestao = Int32.Parse(sugestao["SUGESTAO"].ToString());
                toySugestaoItens.fornecedor = Int32.Parse(sugestao["FORNECEDOR"].ToString());
                toySugestaoItens.usuario = Int32.Parse(sugestao["USUARIO"].ToString());
                toySugestaoItens.dataSugestao = DateTime.Parse(sugestao["DATA_SUGESTAO"].ToString());
                toySugestaoItens.status = sugestao["STATUS"].ToString();
                toySugestaoItens.pedido = sugestao["PEDIDO"]?.ToString();
                toySugestaoItens.nomeFornecedor = sugestao["NOME_FORNECEDOR"].ToString();
                toySugestaoItens.cgcFornecedor = sugestao["CGC_FORNECEDOR"].ToString();
                toySugestaoItens.nomeUsuario = sugestao["NOME_USUARIO"].ToString();
                toySugestaoItens.itensSugestao = toyItemSugestaoModulo.GetToyItensSugestao();
            }
            return toySugestaoItens;
        }

        /// <summary>
        /// Returns the suggestion linked to an order through the arguments, not the instance key.
        /// It accepts a transaction so a caller can read rows it wrote earlier in the same
        /// transaction.
        /// </summary>
        public int GetToySugestaoPedido(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
        {
            string sql = @" select SUGESTAO
                             from TOY_SUGESTAO
                            where EMPRESA  = :Empresa
                              and REVENDA  = :Revenda
                              and PEDIDO   = :Pedido ";

            return DbContext.ExecuteScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, Pedido = Pedido }, transaction);
        }

        /// <summary>
        /// Returns the supplier of the current suggestion, or 0 through coalesce when the
        /// suggestion does not exist.
        /// </summary>
        public int GetToySugestaoFornecedor()
        {
            string sql = @"select coalesce(max(FORNECEDOR),0)
                             from TOY_SUGESTAO
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and SUGESTAO = :Sugestao";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao });
        }

        /// <summary>
        /// Builds the list of messages for the generation screen. The list starts with one empty
        /// string, so a caller that looks for real messages has to skip that first entry. The
        /// database checks for the lot date and the supplier's delivery-time setup run only when
        /// both company and revenda are positive, so a bad key does not trigger queries that bind
        /// zero.
        /// </summary>
        public List<string> ValidaParametros(ToySugestaoParametrosTela parametros)
        {
            List<string> ret = new List<string> { "" };

            if (Empresa <= 0)
            {
                ret.Add("Informe a Empresa!");
            }

            if (Revenda <= 0)
            {
                ret.Add("Informe a Revenda!");
            }

            if (parametros.fornecedorSugestao <= 0)
            {
                ret.Add("Informe o Fornecedor da Sugestão!");
            }

            // Length is compared through the null-conditional operator. A null string gives null,
            // and null <= 0 is false, so only an empty string adds this message.
            if (parametros.fornecedoresSelecionados?.Length <= 0)
            {
                ret.Add("Selecione ao menos um fornecedor da lista!");
            }

            if (Empresa > 0 && Revenda > 0)
            {
                string valida = ValidaLoteAtualizado();
                if (valida.Length > 0)
                {
                    ret.Add(valida);
                }

                if (parametros.fornecedorSugestao > 0)
                {
                    valida = ValidaFornecedorSugestao(parametros.fornecedorSugestao);
                    if (valida.Length > 0)
                    {
                        ret.Add(valida);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Collects the reasons why the current suggestion cannot be edited, using the same leading
        /// empty string convention as ValidaParametros. Each check is its own query. For a
        /// suggestion that does not exist, the cancelled and ordered checks also return false, so
        /// only the not-found message is added.
        /// </summary>
        public List<string> PodeAlterar()
        {
            List<string> ret = new List<String> { "" };

            if (!ExisteToySugestao())
            {
                ret.Add($"Não encontrou a Sugestão (Empresa:{Empresa} Revenda:{Revenda} Sugestão:{Sugestao}).");
            }

            if (ToySugestaoCancelada())
            {
                ret.Add($"Sugestão cancelada não pode ser alterada (Empresa:{Empresa} Revenda:{Revenda} Sugestão:{Sugestao}).");
            }

            if (ToySugestaoProjetada())
            {
                ret.Add($"Sugestão com Pedido gerado não pode ser alterada (Empresa:{Empresa} Revenda:{Revenda} Sugestão:{Sugestao}).");
            }
            return ret;
        }

        /// <summary>
        /// Looks only at the most recent 'frmImpLoteCompraSelrozo' run for the pair. An empty return
        /// means the purchase lot is current. Any non-empty return is a message for the user.
        /// </summary>
        private string ValidaLoteAtualizado()
        {
            string sql;
            string ret = "";

            // Oracle has no TOP, so the Oracle text sorts in a subquery and keeps the first row
            // with ROWNUM. Both texts return the latest run.
            if (BancoDados == "ORACLE")
            {
                sql = @"SELECT DTA_PROCESSO, STATUS_COMUNICACAO
                           FROM (select DTA_PROCESSO, STATUS_COMUNICACAO
                                   from TOY_PROCESSOS
                                  where PROCESSO = 'frmImpLoteCompraSelrozo'
                                    and EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                  order by DTA_PROCESSO desc)
                          WHERE ROWNUM = 1";
            }
            else
            {
                sql = @"select TOP 1 DTA_PROCESSO, STATUS_COMUNICACAO
                               from TOY_PROCESSOS
                              where PROCESSO = 'frmImpLoteCompraSelrozo'
                                and EMPRESA = :Empresa
                                and REVENDA = :Revenda
                              order by DTA_PROCESSO desc";
            }

            IDictionary<string, object> dicionario = DbContext.ToDictionary(sql, new { Empresa = Empresa, Revenda = Revenda });

            if (dicionario != null)
            {
                // The latest run must be from today or later. Example: a run at 23:00 yesterday is
                // earlier than today's midnight and gives the message, while a run at 00:05 today
                // passes this check.
                if (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0) > DateTime.Parse(dicionario["DTA_PROCESSO"].ToString()))
                {
                    ret = "Lote de compra não atualizado - Atualize o lote de compra através do menu: [Fábrica Selrozo - Peças - Importa Lote de Compra]";
                }
                else if (dicionario["STATUS_COMUNICACAO"].ToString().ToUpper().Contains("ERRO"))
                {
                    ret = "Lote de compra não atualizado - Atualize o lote de compra através do menu: [Fábrica Selrozo - Peças- Importa Lote de Compra]";
                }
            }
            else
            {
                ret = "Lote de compra não atualizado - Atualize o lote de compra através do menu: [Fábrica Selrozo - Peças - Importa Lote de Compra]";
            }

            return ret;
        }

        /// <summary>
        /// Checks that the supplier has a row in TOY_FORNECEDOR_TEMPO_ENTREGA for this company and
        /// revenda. The scalar is the supplier code itself, so a result of zero or less is taken as
        /// "no row" and produces the message.
        /// </summary>
        private string ValidaFornecedorSugestao(int fornecedor)
        {
            string ret = "";

            string sqlFornecedoresSugestao = @"select FORNECEDOR
                                                         from TOY_FORNECEDOR_TEMPO_ENTREGA
                                                        where FORNECEDOR = :fornecedor
                                                          and EMPRESA = :Empresa
                                                          and REVENDA = :Revenda";
            var existeFornecedorComComponentes = DbContext.ObterScalar<int>(sqlFornecedoresSugestao, new { fornecedor = fornecedor, Empresa = Empresa, Revenda = Revenda });

            if (existeFornecedorComComponentes <= 0)
            {
                ret = "Faltam componentes intervalo de tempo TOY_FORNECEDOR_TEMPO_ENTREGA";
            }
            return ret;
        }

        /// <summary>
        /// The existence checks all use coalesce(max(SUGESTAO),0), so no match gives 0 and the
        /// result is false. This depends on suggestion numbers being positive.
        /// </summary>
        public bool ExisteToySugestao()
        {
            string sql = @"select coalesce(max(SUGESTAO),0) as SUGESTAO
                                                   from TOY_SUGESTAO
                                                  where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and SUGESTAO = :Sugestao";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao }) > 0;
        }

        /// <summary>
        /// Status 'C' marks a cancelled suggestion; DesativaSugestaoSemPedido writes it.
        /// </summary>
        public bool ToySugestaoCancelada()
        {
            string sql = @"select coalesce(max(SUGESTAO),0) as SUGESTAO
                                                   from TOY_SUGESTAO
                                                  where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and SUGESTAO = :Sugestao
                                                    and STATUS = 'C'";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao }) > 0;
        }

        /// <summary>
        /// Status 'P' marks a suggestion with an order; AtualizaStatus writes it together with
        /// PEDIDO.
        /// </summary>
        public bool ToySugestaoProjetada()
        {
            string sql = @"select coalesce(max(SUGESTAO),0) as SUGESTAO
                                                   from TOY_SUGESTAO
                                                  where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and SUGESTAO = :Sugestao
                                                    and STATUS = 'P'";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao }) > 0;
        }

        /// <summary>
        /// Looks across the whole company and revenda, not the current number, for suggestions in
        /// status 'G' or 'I' with no order. GerarToySugestao uses it to decide whether to run
        /// DesativaSugestaoSemPedido.
        /// </summary>
        public bool ExisteToySugestaoSemPedido()
        {
            string sql = @"select coalesce(max(SUGESTAO),0) as SUGESTAO
                                                   from TOY_SUGESTAO
                                                  where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and STATUS in ('G', 'I')
                                                    and PEDIDO is null";
            return DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda }) > 0;
        }

        /// <summary>
        /// Inserts the header. The model's property names must match the lower-case bind names such
        /// as :dataSugestao, because the model itself is passed as the parameter object.
        /// </summary>
        private void GravaToySugestao(ToySugestaoModel toySugestaoModel, IDbTransaction transaction = null)
        {
            string sql = $@"insert into toy_sugestao (EMPRESA,  REVENDA,   SUGESTAO,  FORNECEDOR,  USUARIO,  DATA_SUGESTAO, STATUS,  PEDIDO) 
                                              values(:empresa, :revenda, :sugestao, :fornecedor, :usuario, :dataSugestao, :status, :pedido)";

            ExecutaSql(sql, toySugestaoModel, transaction);
        }

        /// <summary>
        /// Updates supplier, user, status and order by key. EMPRESA, REVENDA, SUGESTAO and
        /// DATA_SUGESTAO are not changed.
        /// </summary>
        public void AtualizaToySugestao(ToySugestaoModel toySugestaoModel, IDbTransaction transaction = null)
        {
            string sql = $@"update TOY_SUGESTAO 
                              set FORNECEDOR = :fornecedor,
                                  USUARIO = :usuario,
                                  STATUS = :status,
                                  PEDIDO = :pedido
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and SUGESTAO = :sugestao";

            ExecutaSql(sql, toySugestaoModel, transaction);
        }

        private void ExcluiToySugestao(IDbTransaction transaction = null)
        {
            string sql = @"delete from TOY_SUGESTAO 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and SUGESTAO = :Sugestao";

            DbContext.Execute(sql, new { Empresa = Empresa, Revenda = Revenda, Sugestao = Sugestao }, transaction);
        }

        /// <summary>
        /// An empty or single-space order number is changed to null before writing. The "PEDIDO is
        /// null" filters in ExisteToySugestaoSemPedido and DesativaSugestaoSemPedido then still
        /// treat the suggestion as having no order. Note that this changes the caller's model.
        /// </summary>
        private void ExecutaSql(string sql, ToySugestaoModel toySugestaoModel, IDbTransaction transaction = null)
        {
            if (toySugestaoModel.pedido != null)
                toySugestaoModel.pedido = toySugestaoModel.pedido.Length == 0 || toySugestaoModel.pedido == " " ? null : toySugestaoModel.pedido;

            DbContext.Execute(sql, toySugestaoModel, transaction);
        }

        /// <summary>
        /// Reads the conversion factor of a unit, with 1 when the column is null, rounded to two
        /// decimals. ProcessarItens divides by it, so a stored zero would make those divisions
        /// infinite or NaN.
        /// </summary>
        private double BuscaFatorConverao(string unidadeMedida)
        {
            string sql = @"select coalesce(FATOR_CONVERSAO_MEDIDA, 1) as FATOR_CONVERSAO_MEDIDA
                                                                 from PEC_UNIDADE_MEDIDA
                                                                where UNIDADE_MEDIDA = :unidadeMedida";

            return Math.Round(DbContext.ObterScalar<double>(sql, new { unidadeMedida = unidadeMedida }), 2);
        }

        /// <summary>
        /// Runs the generation steps in order and keeps the current step text in processo, which
        /// prefixes the error messages. Steps 1 to 3 run outside the write transaction. The
        /// cancellations in step 1 commit on their own, so a later failure does not undo them. An
        /// empty item list at step 2 or 3 throws with HTTP status 412 before anything is written
        /// for the new suggestion.
        /// </summary>
        public string GerarToySugestao(ToySugestaoParametros parametros)
        {
            string processo = "1/5 - Verificando sugestões sem pedido e em aberto.";
            if (ExisteToySugestaoSemPedido())
            {
                processo = "1/5 - Desativando sugestões sem pedido e em aberto.";
                DesativaSugestaoSemPedido();
            }

            processo = "2/5 - Carregando lista de itens para geração da sugestão a partir dos fornecedores selecionados.";
            var toySugestaoProdutos = CarregarItens(parametros.fornecedoresSelecionados);
            if (toySugestaoProdutos.Count == 0)
            {
                throw new BeltaroException($"{processo} Nenhum registro encontrado para geração da sugestão.", httpStatusCode: 412);
            }

            processo = "3/5 - Processando itens de estoque.";
            var toyItensSugestao = ProcessarItens(toySugestaoProdutos, parametros);
            if (toyItensSugestao.Count == 0)
            {
                throw new BeltaroException($"{processo} Nenhum produto encontrado para geração da sugestao.", httpStatusCode: 412);
            }

            processo = "4/5 - Gravando sugestão.";
            // Only the writes of the new suggestion share this transaction. Any failure rolls back
            // the header, items, purchase orders and pending-part updates together and is rethrown
            // wrapped with the step text.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                int sugestao = GravarItens(toyItensSugestao, parametros, transaction);
                DbContext.FazCommit(transaction);

                return $"Sugestão : {sugestao} gerada com sucesso";
            }
            catch (Exception e)
            {
                base.DbContext.FazRollback(transaction);
                throw new BeltaroException(e, processo, e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Cancels every open suggestion without an order for the company and revenda. Each one
        /// gets status 'C'. From each item's quantity, the quantity that came from workshop pending
        /// parts is taken away. Example: quantity 10 with quantidadePendenteBO 4 is written back as
        /// 6. Each suggestion is saved by AtualizaSugestao in its own transaction. The inner joins
        /// mean a suggestion without matching supplier or user rows is not picked up here, even
        /// though ExisteToySugestaoSemPedido counts it.
        /// </summary>
        public void DesativaSugestaoSemPedido()
        {
            String sql = @"select TS.*,
                                                               FC.NOME as NOME_FORNECEDOR,
                                                               FPJ.CGC as CGC_FORNECEDOR,
                                                               GU.NOME as NOME_USUARIO
                                                          from TOY_SUGESTAO TS, FAT_CLIENTE FC, FAT_PESSOA_JURIDICA FPJ, GER_USUARIO GU
                                                         where TS.EMPRESA = :Empresa
                                                           and TS.REVENDA = :Revenda
                                                           and TS.STATUS in ('G', 'I')
                                                           and TS.PEDIDO is null
                                                           and TS.FORNECEDOR = FC.CLIENTE
                                                           and FPJ.CLIENTE = FC.CLIENTE
                                                           and TS.USUARIO = GU.USUARIO";

            List<IDictionary<string, object>> sugestoesToy = DbContext.ToListDictionary(sql, new { Empresa = Empresa, Revenda = Revenda });

            foreach (var sugestaoRow in sugestoesToy)
            {
                ToySugestaoItens toySugestao = new ToySugestaoItens();
                toySugestao.empresa = Int32.Parse(sugestaoRow["EMPRESA"].ToString());
                toySugestao.revenda = Int32.Parse(sugestaoRow["REVENDA"].ToString());
                toySugestao.sugestao = Int32.Parse(sugestaoRow["SUGESTAO"].ToString());
                toySugestao.fornecedor = Int32.Parse(sugestaoRow["FORNECEDOR"].ToString());
                toySugestao.usuario = Int32.Parse(sugestaoRow["USUARIO"].ToString());
                toySugestao.dataSugestao = DateTime.Parse(sugestaoRow["DATA_SUGESTAO"].ToString());
                // The status is set on the object only; the database row changes when
                // AtualizaSugestao writes the header.
                toySugestao.status = "C";
                toySugestao.pedido = sugestaoRow["PEDIDO"]?.ToString();
                toySugestao.nomeFornecedor = sugestaoRow["NOME_FORNECEDOR"].ToString();
                toySugestao.cgcFornecedor = sugestaoRow["CGC_FORNECEDOR"].ToString();
                toySugestao.nomeUsuario = sugestaoRow["NOME_USUARIO"].ToString();

                // A new item module per suggestion, because the suggestion number is fixed at
                // construction.
                ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(Empresa, Revenda, toySugestao.sugestao);
                toySugestao.itensSugestao = toyItemSugestaoModulo.GetToyItensSugestao();

                foreach (var item in toySugestao.itensSugestao)
                {
                    item.quantidade -= item.quantidadePendenteBO;
                }

                AtualizaSugestao(toySugestao);
            }

        }

        /// <summary>
        /// fornecedoresSelecionados is a comma-separated list of supplier codes. Each code is
        /// parsed as an integer and bound as one value of the "in" list.
        /// </summary>
        private List<ToySugestaoProdutos> CarregarItens(string fornecedoresSelecionados)
        {
            // Each candidate row carries the packaging, units, lot and factory flag from
            // PEC_ITEM_ESTOQUE. It also carries the free quantity: the book quantity minus all
            // reserved and committed quantities. The five correlated subqueries differ only in
            // TIPO_PEDIDO_SELROZO. Each sums ordered minus received quantity on order lines of
            // that type, skips orders in SITUACAO 9 and lines in SITUACAO 3 or 9, and gives 0 when
            // nothing matches. DISTINCT folds the duplicates that appear when an item has several
            // rows in PEC_ITEM_FORNECEDOR.
            string sql = $@"select distinct PIR.ITEM_ESTOQUE as itemEstoque,
                                   PIE.QTD_EMBALAGEM as embalagem,
                                   PIE.UNIDADE_MEDIDA as unidade,
                                   PIE.UNIDADE_MEDIDA_CONVERSAO as unidadeConversao,
                                   coalesce(PIE.LOTE_COMPRA, 0) as loteCompra,
                                   PIE.ITEM_DE_FABRICA as itemDeFabrica,
                                   1 as fatorConversao,
                                   (PIR.QTD_CONTABIL -
                                   (PIR.QTD_NEGOCIACAO +
                                    PIR.QTD_BOUTIQUE +
                                    PIR.QTD_RES_OFICINA +
                                    PIR.QTD_ALOCADA +
                                    PIR.QTD_ORCADA +
                                    PIR.QTD_LITIGIO +
                                    PIR.QTD_TERCEIROS +
                                    PIR.QTD_CONFERENCIA +
                                    PIR.QTD_COMPROMETIDA)) as disponivel,
                                   coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                               from PEC_PEDIDO PP
                                              inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                             and PP.REVENDA = PIP.REVENDA
                                                                             and PP.PEDIDO  = PIP.PEDIDO)
                                              where PIP.EMPRESA = PIR.EMPRESA
                                                and PIP.REVENDA = PIR.REVENDA
                                                and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                and PP.TIPO_PEDIDO_SELROZO = '3'
                                                and PP.SITUACAO != 9
                                                and PIP.SITUACAO NOT IN (3,9)), 0) as pendente,
                                   coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                               from PEC_PEDIDO PP
                                              inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                             and PP.REVENDA = PIP.REVENDA
                                                                             and PP.PEDIDO  = PIP.PEDIDO)
                                              where PIP.EMPRESA = PIR.EMPRESA
                                                and PIP.REVENDA = PIR.REVENDA
                                                and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                and PP.TIPO_PEDIDO_SELROZO = '1'
                                                and PP.SITUACAO != 9
                                                and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteVOR,
                                   coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                               from PEC_PEDIDO PP
                                              inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                             and PP.REVENDA = PIP.REVENDA
                                                                             and PP.PEDIDO  = PIP.PEDIDO)
                                              where PIP.EMPRESA = PIR.EMPRESA
                                                and PIP.REVENDA = PIR.REVENDA
                                                and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                and PP.TIPO_PEDIDO_SELROZO = '2'
                                                and PP.SITUACAO != 9
                                                and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteURG,
                                   coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                               from PEC_PEDIDO PP
                                              inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                             and PP.REVENDA = PIP.REVENDA
                                                                             and PP.PEDIDO  = PIP.PEDIDO)
                                              where PIP.EMPRESA = PIR.EMPRESA
                                                and PIP.REVENDA = PIR.REVENDA
                                                and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                and PP.TIPO_PEDIDO_SELROZO = 'S'
                                                and PP.SITUACAO != 9
                                                and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteESP,
                                   coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                               from PEC_PEDIDO PP
                                              inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                             and PP.REVENDA = PIP.REVENDA
                                                                             and PP.PEDIDO  = PIP.PEDIDO)
                                              where PIP.EMPRESA = PIR.EMPRESA
                                                and PIP.REVENDA = PIR.REVENDA
                                                and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                and PP.TIPO_PEDIDO_SELROZO = '4'
                                                and PP.SITUACAO != 9
                                                and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteBAL,
                                   {(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIR.ITEM_ESTOQUE) as precoReposicao
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             inner join PEC_ITEM_FORNECEDOR PIF on (PIR.EMPRESA = PIF.EMPRESA and PIR.ITEM_ESTOQUE = PIF.ITEM_ESTOQUE)
                              left join (select case when TICE.CLASSE_ESP_PRIORITARIA = '  ' 
                                                       OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                       OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                       OR TICE.CLASSE_ESP_PRIORITARIA IS NULL
                                                   then TICE.CLASSE_ESPECIAL
                                                   else TICE.CLASSE_ESP_PRIORITARIA 
                                                end CLASSE_ESPECIAL,
                                                TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE
                                           from TOY_ITEM_CLASSE_ESPECIAL TICE
                                        ) TICE ON (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select coalesce(max(TCE.FAZ_SUGESTAO), 'X') FAZ_SUGESTAO,
                                                TCE.EMPRESA,
                                                TCE.REVENDA,
                                                TCE.CLASSE_ESPECIAL
										   from TOY_CLASSE_ESPECIAL TCE
										   group by TCE.EMPRESA,
                                                    TCE.REVENDA,
                                                    TCE.CLASSE_ESPECIAL
                                        ) TCE ON (TCE.EMPRESA = PIR.EMPRESA and TCE.REVENDA = PIR.REVENDA and TCE.CLASSE_ESPECIAL = TICE.CLASSE_ESPECIAL)
                              left join (select max(TDS.ANO_SEMANA) ANO_SEMANA,
                                                TDS.EMPRESA,
                                                TDS.REVENDA,
                                                TDS.ITEM_ESTOQUE
										   from TOY_DEMANDA_SEMANA TDS
										   group by TDS.EMPRESA,
                                                    TDS.REVENDA,
                                                    TDS.ITEM_ESTOQUE
                                        ) TDS ON (TDS.EMPRESA = PIR.EMPRESA and TDS.REVENDA = PIR.REVENDA and TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select TDS.ANO_SEMANA,
                                                TDS.EMPRESA,
                                                TDS.REVENDA,
                                                TDS.ITEM_ESTOQUE,
                                                TDS.INCORPORADO
										   from TOY_DEMANDA_SEMANA TDS
                                        ) TDS2 ON (TDS2.EMPRESA = TDS.EMPRESA and TDS2.REVENDA = TDS.REVENDA and TDS2.ITEM_ESTOQUE = TDS.ITEM_ESTOQUE AND TDS2.ANO_SEMANA = TDS.ANO_SEMANA)
                             where PIR.EMPRESA = :Empresa
                               and PIR.REVENDA = :Revenda
                               and PIF.FORNECEDOR in :fornecedoresSelecionados
                               and 'S' = coalesce(TCE.FAZ_SUGESTAO,COALESCE(TDS2.INCORPORADO,'X'))
                               and not exists (select PRE.ITEM_PUBLICO 
                                                 from PEC_ITEM_RELACAO PRE 
                                                where PIR.EMPRESA = PRE.EMPRESA 
                                                  and PIR.ITEM_ESTOQUE = PRE.ITEM_PUBLICO 
                                                  and PRE.ITEM_ESTOQUE <> PRE.ITEM_PUBLICO)";
            // A null supplier string becomes an empty list. Empty entries from doubled or trailing
            // commas are dropped. A non-numeric entry makes int.Parse throw.
            return DbContext.ObterLista<ToySugestaoProdutos>(sql, new { Empresa = Empresa, Revenda = Revenda, fornecedoresSelecionados = (fornecedoresSelecionados ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(f => int.Parse(f)).ToList() });
        }

        /// <summary>
        /// Turns candidate items into suggestion lines. Each item is classified over the requested
        /// weeks, filtered by class and incorporation, and merged with the stock and pending
        /// quantities of related items. Its need is computed, workshop pending parts are added to
        /// it, and the result is rounded up to whole packages and, for factory items, whole
        /// purchase lots. Only lines with a positive quantity are returned. The quantity and the
        /// list of pending parts for each line travel together in one object that GravarItens
        /// reads.
        /// </summary>
        private List<ToyItemSugestaoPecaPendete> ProcessarItens(List<ToySugestaoProdutos> toySugestaoProdutos,
            ToySugestaoParametros parametros)
        {
            ToyDemandaSemanaModulo toyDemandaSemanaModulo = new ToyDemandaSemanaModulo(Empresa, Revenda);
            OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo();

            List<ToyItemSugestaoPecaPendete> toyItensSugestao = new List<ToyItemSugestaoPecaPendete>();
            ToyDemandaSemanaModulo DemandaSemanaModulo = new ToyDemandaSemanaModulo(Empresa, Revenda);

            foreach (var produto in toySugestaoProdutos)
            {
                ToyItemSugestaoPecaPendete ItemSugestaoPecaPendete = new ToyItemSugestaoPecaPendete();
                ItemClasseEstoqueIdealMediaMensal classificacaoItem = toyDemandaSemanaModulo
                    .RetornaClassificacaoItem(produto.itemEstoque, parametros.periodoSemanas, parametros.fornecedorSugestao);

                // Skips an item only when its monthly average is zero and its class is N2, N3 or
                // NN. Example: average 0 with class N1 continues; average 0 with class N2 is
                // skipped; average 3 with class NN continues.
                if (!classificacaoItem.mediaMensal.IsEqual(0) || (classificacaoItem.classeEspecial != "N2" && classificacaoItem.classeEspecial != "N3" && classificacaoItem.classeEspecial != "NN"))
                {
                    if (DemandaSemanaModulo.ItemIncorporado(produto.itemEstoque))
                    {
                        // Packaging and lot are floored at 1, so the divisions and modulo below
                        // never use zero or a negative size.
                        produto.embalagem = produto.embalagem < 1 ? 1 : produto.embalagem;
                        produto.loteCompra = produto.loteCompra <= 0 ? 1 : produto.loteCompra;
                        produto.fatorConversao = 1;

                        // The factor is looked up only when a conversion unit exists and differs
                        // from the base unit; otherwise the factor stays 1.
                        if (produto.unidadeConversao != null && produto.unidadeConversao.Length > 0 && produto.unidade != produto.unidadeConversao)
                        {
                            produto.fatorConversao = BuscaFatorConverao(produto.unidadeConversao);
                        }

                        // Selects the stock items that are the public code of a relation to this
                        // product, with the same free and pending quantities as CarregarItens. The
                        // next loop adds them to the product so its need counts stock held under
                        // those codes.
                        string sql = $@"select distinct PIR.ITEM_ESTOQUE as itemEstoque,
                                       (PIR.QTD_CONTABIL -
                                       (PIR.QTD_NEGOCIACAO +
                                        PIR.QTD_BOUTIQUE +
                                        PIR.QTD_RES_OFICINA +
                                        PIR.QTD_ALOCADA +
                                        PIR.QTD_ORCADA +
                                        PIR.QTD_LITIGIO +
                                        PIR.QTD_TERCEIROS +
                                        PIR.QTD_CONFERENCIA +
                                        PIR.QTD_COMPROMETIDA)) as disponivel,
                                        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                                    from PEC_PEDIDO PP
                                                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                                  and PP.REVENDA = PIP.REVENDA
                                                                                  and PP.PEDIDO  = PIP.PEDIDO)
                                                   where PIP.EMPRESA = PIR.EMPRESA
                                                     and PIP.REVENDA = PIR.REVENDA
                                                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                     and PP.TIPO_PEDIDO_SELROZO = '3'
                                                     and PP.SITUACAO != 9
                                                     and PIP.SITUACAO NOT IN (3,9)), 0) as pendente,
                                        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                                    from PEC_PEDIDO PP
                                                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                                  and PP.REVENDA = PIP.REVENDA
                                                                                  and PP.PEDIDO  = PIP.PEDIDO)
                                                   where PIP.EMPRESA = PIR.EMPRESA
                                                     and PIP.REVENDA = PIR.REVENDA
                                                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                     and PP.TIPO_PEDIDO_SELROZO = '1'
                                                     and PP.SITUACAO != 9
                                                     and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteVOR,
                                        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                                    from PEC_PEDIDO PP
                                                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                                  and PP.REVENDA = PIP.REVENDA
                                                                                  and PP.PEDIDO  = PIP.PEDIDO)
                                                   where PIP.EMPRESA = PIR.EMPRESA
                                                     and PIP.REVENDA = PIR.REVENDA
                                                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                     and PP.TIPO_PEDIDO_SELROZO = '2'
                                                     and PP.SITUACAO != 9
                                                     and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteURG,
                                        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                                    from PEC_PEDIDO PP
                                                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                                  and PP.REVENDA = PIP.REVENDA
                                                                                  and PP.PEDIDO  = PIP.PEDIDO)
                                                   where PIP.EMPRESA = PIR.EMPRESA
                                                     and PIP.REVENDA = PIR.REVENDA
                                                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                     and PP.TIPO_PEDIDO_SELROZO = 'S'
                                                     and PP.SITUACAO != 9
                                                     and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteESP,
                                        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda
                                                    from PEC_PEDIDO PP
                                                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA
                                                                                  and PP.REVENDA = PIP.REVENDA
                                                                                  and PP.PEDIDO  = PIP.PEDIDO)
                                                   where PIP.EMPRESA = PIR.EMPRESA
                                                     and PIP.REVENDA = PIR.REVENDA
                                                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                     and PP.TIPO_PEDIDO_SELROZO = '4'
                                                     and PP.SITUACAO != 9
                                                     and PIP.SITUACAO NOT IN (3,9)), 0) as pendenteBAL,
                                        {(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(:Empresa,:Revenda,PIR.ITEM_ESTOQUE) as precoReposicao
                                   from PEC_ITEM_REVENDA PIR
                                  where PIR.EMPRESA = :Empresa
                                    and PIR.REVENDA = :Revenda
                                    and exists (select PRE.ITEM_PUBLICO 
                                                  from PEC_ITEM_RELACAO PRE 
                                                 where PIR.EMPRESA = PRE.EMPRESA 
                                                   and PIR.ITEM_ESTOQUE = PRE.ITEM_PUBLICO 
                                                   and PRE.ITEM_ESTOQUE <> PRE.ITEM_PUBLICO
                                                   and PRE.ITEM_ESTOQUE = :itemEstoque)";

                        List<ToySugestaoProdutoRelacoes> toySugestaoProdutoRelacoes = DbContext.ObterLista<ToySugestaoProdutoRelacoes>(sql,
                            new { Empresa = Empresa, Revenda = Revenda, itemEstoque = produto.itemEstoque });

                        if (toySugestaoProdutoRelacoes.Count > 0)
                        {
                            foreach (var p in toySugestaoProdutoRelacoes)
                            {
                                produto.disponivel += p.disponivel;
                                produto.pendente += p.pendente;
                                produto.pendenteVOR += p.pendenteVOR;
                                produto.pendenteURG += p.pendenteURG;
                                produto.pendenteESP += p.pendenteESP;
                                produto.pendenteBAL += p.pendenteBAL;
                            }
                        }

                        // Only the free quantity is converted. The ideal stock is converted on the
                        // next line, while the pending quantities are subtracted without
                        // conversion. Example: ideal 20, factor 1, free 5, pending 3 and the other
                        // pending totals 0 gives pedir 12.
                        produto.disponivel /= produto.fatorConversao;
                        double pedir = Math.Round(classificacaoItem.estoqueIdeal / produto.fatorConversao, 2) - produto.disponivel - produto.pendente - produto.pendenteVOR - produto.pendenteURG - produto.pendenteESP - produto.pendenteBAL;

                        // Workshop pending parts for this item that match fixed status, action and
                        // type codes and have no demand created yet. Their total is added to the
                        // need. Example: pedir 12 with pending parts of 4 gives 16, and
                        // totalPecPendente becomes 4.
                        var listaOfiPecaPendente = ofiPecaPendenteModulo.RetornaOfiPecaPendente(new[]
                        {
                            $"EMPRESA = {Empresa}",
                            $"REVENDA = {Revenda}",
                            $"ITEM_ESTOQUE = {produto.itemEstoque}",
                            "STATUS_PROVIDENCIA = '0'",
                            "PROVIDENCIA = 'V'",
                            "TIPO_PROVIDENCIA = '1'",
                            "coalesce(DEMANDA_CRIADA, 'N') = 'N'"
                        });

                        if (listaOfiPecaPendente.Length > 0)
                        {
                            double soma = listaOfiPecaPendente.AsParallel().Sum(x => x.quantidade);
                            pedir += soma;
                            ItemSugestaoPecaPendete.totalPecPendente = Convert.ToInt32(soma);
                            ItemSugestaoPecaPendete.ofiPecaPendente = listaOfiPecaPendente.ToList();
                        }
                        else
                        {
                            ItemSugestaoPecaPendete.totalPecPendente = 0;
                            // The empty list is still stored, so GravarItens can loop over
                            // ofiPecaPendente without checking for null.
                            ItemSugestaoPecaPendete.ofiPecaPendente = listaOfiPecaPendente.ToList();
                        }

                        // A negative need is dropped. A positive need is kept. A need of exactly
                        // zero is kept only for classes other than N1, N2, N3 and NN, and the
                        // check a few lines below then raises it to one package.
                        if (pedir >= 0 &&
                           (!pedir.IsEqual(0) ||
                            (classificacaoItem.classeEspecial != "N1" &&
                             classificacaoItem.classeEspecial != "N2" &&
                             classificacaoItem.classeEspecial != "N3" &&
                             classificacaoItem.classeEspecial != "NN")))
                        {
                            // Rounds the need up to whole packages. Example: pedir 16 with
                            // packages of 6 gives 16/6 = 2.67, truncated to 2; the remainder 4 is
                            // above zero, so it becomes 3 packages and qt = 18. Rounding to two
                            // decimals first keeps tiny floating remainders from adding a package.
                            int totalEmbalagem = (int)Math.Truncate(Math.Round(pedir / produto.embalagem, 2));
                            if (Math.Round(pedir % produto.embalagem, 2) > 0)
                            {
                                totalEmbalagem++;
                            }

                            double qt = Math.Round(totalEmbalagem * produto.embalagem, 2);
                            // A zero result is raised to one package for classes outside N1, N2,
                            // N3 and NN. Example: pedir 0 with packages of 6 gives qt 6.
                            if (qt < produto.embalagem && classificacaoItem.classeEspecial != "N1" && classificacaoItem.classeEspecial != "N2" &&
                                classificacaoItem.classeEspecial != "N3" && classificacaoItem.classeEspecial != "NN")
                            {
                                qt = produto.embalagem;
                            }

                            // Factory items are then rounded up to whole purchase lots. Example:
                            // qt 18 with a lot of 5 gives 3.6 lots, so 4 × 5 = 20. An exact 20
                            // stays 20.
                            if (produto.itemDeFabrica == "S")
                            {
                                double lote = qt / produto.loteCompra;
                                qt = (lote - Math.Truncate(lote)) > 0 ? (Math.Truncate(lote) + 1) * produto.loteCompra : lote * produto.loteCompra;
                            }

                            if (qt > 0)
                            {
                                // The suggestion number is 0 here; GravarItens sets it once the
                                // number is reserved. The casts to int truncate any fraction. The
                                // suggested quantity leaves out the part that goes to workshop
                                // orders. Example: qt 20 with 4 pending gives 16.
                                ToyItemSugestaoModel toyItemSugestaoModel = new ToyItemSugestaoModel
                                {
                                    empresa = Empresa,
                                    revenda = Revenda,
                                    sugestao = 0,
                                    itemEstoque = produto.itemEstoque,
                                    precoUnitario = produto.precoReposicao,
                                    quantidade = (int)qt,
                                    quantidadeSugerida = (int)qt - ItemSugestaoPecaPendete.totalPecPendente,
                                    quantidadeDisponivel = (int)produto.disponivel,
                                    quantidadePendente = (int)produto.pendente,
                                    quantidadePendenteBO = ItemSugestaoPecaPendete.totalPecPendente,
                                    quantidadePendenteVOR = (int)produto.pendenteVOR,
                                    quantidadePendenteURG = (int)produto.pendenteURG,
                                    quantidadePendenteESP = (int)produto.pendenteESP,
                                    quantidadePendenteBAL = (int)produto.pendenteBAL
                                };

                                ItemSugestaoPecaPendete.itemSugestao = toyItemSugestaoModel;
                                toyItensSugestao.Add(ItemSugestaoPecaPendete);
                            }
                        }
                    }
                }
            }
            return toyItensSugestao;
        }

        /// <summary>
        /// Writes the suggestion inside the caller's transaction and returns its number. It
        /// reserves the suggestion number and inserts the header with status 'G'. It then writes
        /// one normal purchase order with origin 'F' and no contact, which receives the remainder
        /// of each item. For each item it writes the item row. For each workshop pending part, it
        /// also writes a separate purchase order with one line for that part's contact and
        /// quantity, and then marks the pending part as handled by this suggestion.
        /// </summary>
        private int GravarItens(List<ToyItemSugestaoPecaPendete> toyItensSugestao, ToySugestaoParametros parametros, IDbTransaction transaction = null)
        {
            FuncoesGerais gerFuncoes = new FuncoesGerais(base.DbContext);

            ToySugestao toySugestao = new ToySugestao();

            PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo(base.DbContext);
            PecPecaOrdemCompraModulo pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo(base.DbContext);

            ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(Empresa,
                Revenda, 0, base.DbContext);

            ToySugestaoModel toySugestaoModel = new ToySugestaoModel();
            OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo(base.DbContext);

            toySugestao.itens = toyItensSugestao;
            toySugestaoModel.empresa = Empresa;
            toySugestaoModel.revenda = Revenda;
            // The number is taken inside the transaction, so a rollback in GerarToySugestao also
            // discards this header.
            toySugestaoModel.sugestao = gerFuncoes.BuscaProximoNumeroTran(Empresa,
                Revenda, "TOY_SUGESTAO", "SUGESTAO", 1,
                "", 0, transaction);

            toySugestaoModel.fornecedor = parametros.fornecedorSugestao;
            toySugestaoModel.usuario = parametros.usuario;
            toySugestaoModel.dataSugestao = DateTime.Now;
            toySugestaoModel.status = "G";
            int ret = toySugestaoModel.sugestao;
            GravaToySugestao(toySugestaoModel, transaction);

            toySugestao.sugestao = toySugestaoModel;

            PecOrdemCompraModel pecOrdemCompraModel = new PecOrdemCompraModel();
            pecOrdemCompraModel.Empresa = Empresa;
            pecOrdemCompraModel.Revenda = Revenda;
            pecOrdemCompraModel.OrdemCompra = gerFuncoes.BuscaProximoNumeroTran(Empresa,
                Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1,
                "", 0, transaction);
            pecOrdemCompraModel.DtaOrdemCompra = DateTime.Now;
            pecOrdemCompraModel.Origem = 'F';
            pecOrdemCompraModel.Tipo = 'E';
            pecOrdemCompraModel.Situacao = 'N';
            pecOrdemCompraModel.Contato = null;
            pecOrdemCompraModel.Cotacao = null;
            pecOrdemCompraModel.ToySugestao = toySugestao.sugestao.sugestao;
            int ordemCompraNormal = pecOrdemCompraModel.OrdemCompra;
            //Gravar Ordem Compra Normal
            pecOrdemCompraModulo.GravarPecOrdemCompra(pecOrdemCompraModel, transaction);

            foreach (var item in toySugestao.itens)
            {
                // Items were built with suggestion 0 in ProcessarItens; the reserved number is set
                // here before each insert.
                item.itemSugestao.sugestao = toySugestao.sugestao.sugestao;
                toyItemSugestaoModulo.GravarToyItemSugestao(item.itemSugestao, transaction);

                foreach (var oficina in item.ofiPecaPendente)
                {
                    string origem = DbContext.ObterScalar<string>(@"select coalesce(ORIGEM,'')
                                                                       from OFI_ATENDIMENTO
                                                                      where EMPRESA = :Empresa
                                                                        and REVENDA = :Revenda
                                                                        and CONTATO = :contato",
                                                                    new { Empresa = Empresa, Revenda = Revenda, contato = oficina.contato },
                                                                    transaction);

                    // An atendimento origin of 'P' is stored on the order as 'B'; every other
                    // origin is kept as read.
                    origem = origem == "P" ? "B" : origem;

                    // Each pending part gets its own purchase order number, even when several
                    // parts share a contact.
                    pecOrdemCompraModel = new PecOrdemCompraModel();
                    pecOrdemCompraModel.Empresa = Empresa;
                    pecOrdemCompraModel.Revenda = Revenda;
                    pecOrdemCompraModel.OrdemCompra = gerFuncoes.BuscaProximoNumeroTran(Empresa,
                                                                                        Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1,
                                                                                        "", 0, transaction);
                    pecOrdemCompraModel.DtaOrdemCompra = DateTime.Now;
                    pecOrdemCompraModel.Origem = origem.ToChar();
                    pecOrdemCompraModel.Tipo = 'E';
                    pecOrdemCompraModel.Situacao = 'N';
                    pecOrdemCompraModel.Contato = oficina.contato;
                    pecOrdemCompraModel.Cotacao = null;
                    pecOrdemCompraModel.ToySugestao = toySugestao.sugestao.sugestao;
                    //Gravar Ordem Compra Oficina
                    pecOrdemCompraModulo.GravarPecOrdemCompra(pecOrdemCompraModel, transaction);

                    PecPecaOrdemCompraModel pecPecaOrdemCompraModel = new PecPecaOrdemCompraModel();
                    pecPecaOrdemCompraModel.Empresa = Empresa;
                    pecPecaOrdemCompraModel.Revenda = Revenda;
                    pecPecaOrdemCompraModel.Contato = oficina.contato;
                    pecPecaOrdemCompraModel.OrdemCompra = pecOrdemCompraModel.OrdemCompra;
                    pecPecaOrdemCompraModel.ItemEstoque = oficina.itemEstoque;
                    pecPecaOrdemCompraModel.Quantidade = oficina.quantidade;
                    pecPecaOrdemCompraModel.QtdeInformada = oficina.quantidade;
                    pecPecaOrdemCompraModel.CustoReposicao = null;
                    pecPecaOrdemCompraModel.Status = null;
                    //Gravar Pecas Ordem Compra Oficina
                    pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecPecaOrdemCompraModel, transaction);

                    // Moves the pending part out of the filter used in ProcessarItens, which
                    // expects STATUS_PROVIDENCIA '0', PROVIDENCIA 'V' and TIPO_PROVIDENCIA '1'. A
                    // later generation then does not count it again, and the part is linked to
                    // this suggestion.
                    oficina.statusProvidencia = "3";
                    oficina.providencia = "E";
                    oficina.tipoProvidencia = "5";
                    oficina.toySugestao = toySugestao.sugestao.sugestao;

                    //Atualiza Peca Pendente
                    ofiPecaPendenteModulo.AtualizaOfiPecaPendente(oficina, transaction);
                }

                //Gravar Pecas Ordem Compra Normal
                PecPecaOrdemCompraModel pecPecaOrdemCompraModelN = new PecPecaOrdemCompraModel();
                pecPecaOrdemCompraModelN.Empresa = Empresa;
                pecPecaOrdemCompraModelN.Revenda = Revenda;
                pecPecaOrdemCompraModelN.Contato = null;
                pecPecaOrdemCompraModelN.OrdemCompra = ordemCompraNormal;
                pecPecaOrdemCompraModelN.ItemEstoque = item.itemSugestao.itemEstoque;
                // The normal order receives what is left after workshop parts. Example: item
                // quantity 20 with 4 pending gives a line of 16. A result of zero or less writes
                // no line, while the normal order header stays in place.
                pecPecaOrdemCompraModelN.Quantidade = item.itemSugestao.quantidade - item.totalPecPendente;
                pecPecaOrdemCompraModelN.QtdeInformada = pecPecaOrdemCompraModelN.Quantidade;
                pecPecaOrdemCompraModelN.CustoReposicao = null;
                pecPecaOrdemCompraModelN.Status = null;
                if (pecPecaOrdemCompraModelN.Quantidade > 0)
                    pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecPecaOrdemCompraModelN, transaction);
            }

            return ret;
        }

        /// <summary>
        /// Writes only the header, in its own transaction; on failure it rolls back and rethrows
        /// the original exception.
        /// </summary>
        public void AtualizaSugestao(ToySugestaoDetalhes Sugestao)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                PutToySugestao(Sugestao, transaction);
                DbContext.FazCommit(transaction);
            }
            catch (Exception)
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// Writes the header and then the full item list in one transaction, using the suggestion's
        /// own key rather than this instance's key. The single-item and list edits below all end
        /// here.
        /// </summary>
        public void AtualizaSugestao(ToySugestaoItens Sugestao)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(Sugestao.empresa, Sugestao.revenda, Sugestao.sugestao, base.DbContext);
                PutToySugestao(Sugestao, transaction);
                toyItemSugestaoModulo.PutToyItemSugestao(Sugestao, transaction);
                DbContext.FazCommit(transaction);
            }
            catch (Exception)
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// Adds a new item to the current suggestion and writes the whole suggestion back. The
        /// quantity must be positive. The duplicate search compares the item's own company,
        /// revenda, suggestion and stock code with the lines loaded for this instance's key. A
        /// match throws with HTTP status 412.
        /// </summary>
        public void IncluirItemSugestao(ToyItemSugestaoDetalhes itemSugestao)
        {
            if (itemSugestao.quantidade <= 0)
            {
                throw new BeltaroException("Quantidade do item deve ser maior que 0.", httpStatusCode: 412);
            }

            ToySugestaoItens sugestao = GetToySugestao();

            var findResult = sugestao.itensSugestao.FindIndex(x => x.empresa == itemSugestao.empresa &&
                                                                   x.revenda == itemSugestao.revenda &&
                                                                   x.sugestao == itemSugestao.sugestao &&
                                                                   x.itemEstoque == itemSugestao.itemEstoque);

            if (findResult < 0)
            {
                sugestao.itensSugestao.Add(itemSugestao);
                AtualizaSugestao(sugestao);
                return;
            }
            throw new BeltaroException($"Empresa: {itemSugestao.empresa} Revenda: {itemSugestao.revenda} Sugestão : {itemSugestao.sugestao} item Estoque : {itemSugestao.itemEstoque} já informado na sugestão.", httpStatusCode: 412);
        }

        /// <summary>
        /// Copies the price, suggested quantity and pending fields onto the stored line. When the
        /// quantity changes, the whole suggestion is rewritten through AtualizaSugestao. Otherwise
        /// only that line is updated in a separate transaction. The stored quantidadePendenteBO is
        /// kept. A line that is not found throws with HTTP status 412.
        /// </summary>
        public void AtualizarItemSugestao(ToyItemSugestaoDetalhes itemSugestao)
        {
            ToySugestaoItens sugestao = GetToySugestao();

            int findResult = sugestao.itensSugestao.FindIndex(x => x.empresa == itemSugestao.empresa &&
                                            x.revenda == itemSugestao.revenda &&
                                            x.sugestao == itemSugestao.sugestao &&
                                            x.itemEstoque == itemSugestao.itemEstoque);
            if (findResult >= 0)
            {
                itemSugestao.quantidadePendenteBO = sugestao.itensSugestao[findResult].quantidadePendenteBO;

                sugestao.itensSugestao[findResult].precoUnitario = itemSugestao.precoUnitario;
                sugestao.itensSugestao[findResult].quantidadeDisponivel = itemSugestao.quantidadeDisponivel;
                sugestao.itensSugestao[findResult].quantidadePendente = itemSugestao.quantidadePendente;
                sugestao.itensSugestao[findResult].quantidadeSugerida = itemSugestao.quantidadeSugerida;
                sugestao.itensSugestao[findResult].quantidadePendenteVOR = itemSugestao.quantidadePendenteVOR;
                sugestao.itensSugestao[findResult].quantidadePendenteURG = itemSugestao.quantidadePendenteURG;
                sugestao.itensSugestao[findResult].quantidadePendenteESP = itemSugestao.quantidadePendenteESP;
                sugestao.itensSugestao[findResult].quantidadePendenteBAL = itemSugestao.quantidadePendenteBAL;

                if (sugestao.itensSugestao[findResult].quantidade != itemSugestao.quantidade)
                {
                    sugestao.itensSugestao[findResult].quantidade = itemSugestao.quantidade;
                    AtualizaSugestao(sugestao);
                    return;
                }

                IDbTransaction transaction = DbContext.IniciaTransacao();
                try
                {
                    ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(itemSugestao.empresa, itemSugestao.revenda, itemSugestao.sugestao, base.DbContext);
                    toyItemSugestaoModulo.AtualizarToyItemSugestao(sugestao.itensSugestao[findResult], transaction);
                    DbContext.FazCommit(transaction);
                }
                catch (Exception)
                {
                    DbContext.FazRollback(transaction);
                    throw;
                }
            }
            else
                throw new BeltaroException($"Empresa: {itemSugestao.empresa} Revenda: {itemSugestao.revenda} Sugestão : {itemSugestao.sugestao} item Estoque : {itemSugestao.itemEstoque} não encontrado para alteração.", httpStatusCode: 412);
        }

        /// <summary>
        /// Applies a batch of corrected quantities. Lines whose quantity equals the corrected value
        /// are ignored. Changed lines that exist get the new quantity. Changed lines that do not
        /// exist are loaded through GetItemDetalhes, given the corrected quantity and appended. The
        /// suggestion is written back only when at least one line changed.
        /// </summary>
        public void AtualizarItensSugestaoQuantidade(ToyItensSugestaoQuantidade SugestaoItens)
        {
            ToySugestaoItens sugestao = GetToySugestao();
            ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(SugestaoItens.empresa, SugestaoItens.revenda, SugestaoItens.sugestao);
            bool updateSugestao = false;

            foreach (var item in SugestaoItens.sugestaoItens)
            {
                if (item.quantidade != item.quantidadeCorrigir)
                {
                    updateSugestao = true;
                    int findResult = sugestao.itensSugestao.FindIndex(x => x.empresa == SugestaoItens.empresa &&
                                                                           x.revenda == SugestaoItens.revenda &&
                                                                           x.sugestao == SugestaoItens.sugestao &&
                                                                           x.itemEstoque == item.itemEstoque);
                    if (findResult >= 0)
                    {
                        sugestao.itensSugestao[findResult].quantidade = item.quantidadeCorrigir;
                    }
                    else
                    {
                        ToyItemSugestaoDetalhes itensSugestao = new ToyItemSugestaoDetalhes();
                        itensSugestao = toyItemSugestaoModulo.GetItemDetalhes(item.itemEstoque);
                        itensSugestao.quantidade = item.quantidadeCorrigir;
                        sugestao.itensSugestao.Add(itensSugestao);
                    }
                }
            }
            if (updateSugestao)
            {
                AtualizaSugestao(sugestao);
            }
        }

        /// <summary>
        /// Sets the line's quantity to 0 and rewrites the suggestion, instead of removing the line
        /// from the list. What happens to a zero-quantity line is up to PutToyItemSugestao.
        /// </summary>
        public void ExcluirItemSugestao(int itemEstoque)
        {
            ToySugestaoItens sugestao = GetToySugestao();

            int findResult = sugestao.itensSugestao.FindIndex(x => x.empresa == Empresa &&
                                                                   x.revenda == Revenda &&
                                                                   x.sugestao == Sugestao &&
                                                                   x.itemEstoque == itemEstoque);
            if (findResult >= 0)
            {
                sugestao.itensSugestao[findResult].quantidade = 0;
                AtualizaSugestao(sugestao);
                return;
            }
            throw new BeltaroException($"Empresa: {Empresa} Revenda: {Revenda} Sugestão : {Sugestao} item Estoque : {itemEstoque} não encontrado para exclusão.", httpStatusCode: 412);
        }

        /// <summary>
        /// Removes each stock code one at a time. Each call loads the suggestion again and commits
        /// in its own transaction, so a failure partway leaves the earlier removals saved.
        /// </summary>
        public void ExcluirListaItemSugestao(ToyItemSugestaoExclusao toyItemSugestaoExclusao)
        {
            int contadorLista = toyItemSugestaoExclusao.listaItemEstoque.Count;
            foreach (int item in toyItemSugestaoExclusao.listaItemEstoque)
            {
                contadorLista--;
                ExcluirItemSugestao(item);
            }
        }

        /// <summary>
        /// The details object is passed where AtualizaToySugestao expects a ToySugestaoModel, so
        /// only the fields that update writes are stored.
        /// </summary>
        public void PutToySugestao(ToySugestaoDetalhes Sugestao, IDbTransaction transaction = null)
        {
            AtualizaToySugestao(Sugestao, transaction);
        }

        /// <summary>
        /// Deletes the current suggestion unless it has status 'P' or a non-empty order, which
        /// throws with HTTP status 412. Each item is removed with its workshop pending quantity and
        /// the purchase order of the suggestion, and the header is deleted last. All of this runs
        /// in one transaction, so a failure keeps everything.
        /// </summary>
        public void DeleteToySugestao()
        {
            ToySugestaoItens toySugestao = GetToySugestao();
            if (toySugestao.status == "P" || !string.IsNullOrEmpty(toySugestao.pedido))
            {
                throw new BeltaroException($"Empresa: {Empresa} Revenda: {Revenda} Sugestão : {Sugestao} com pedido {(toySugestao.pedido ?? "")} gerado não pode ser excluído.", httpStatusCode: 412);
            }

            ToyItemSugestaoModulo toyItemSugestaoModulo = new ToyItemSugestaoModulo(Empresa, Revenda,
                Sugestao, base.DbContext);

            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                foreach (var item in toySugestao.itensSugestao)
                {
                    toyItemSugestaoModulo.ExcluirRegistro(item.itemEstoque,
                        item.quantidadePendenteBO, toyItemSugestaoModulo.BuscaOrdemCompraSugestao(transaction),
                        transaction);
                }
                ExcluiToySugestao(transaction);
                DbContext.FazCommit(transaction);
            }
            catch (Exception)
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// Defaults for the generation screen. The factory-parts supplier from TOY_PARAMETRO, or 0
        /// when it is not set, becomes both the suggestion supplier and the one-entry selection
        /// string that CarregarItens splits. For example, 150 becomes "150". The user is left at 0
        /// for the caller to set.
        /// </summary>
        public ToySugestaoParametrosTela GetParametros()
        {
            ToySugestaoParametrosTela toySugestaoParametrosTela = new ToySugestaoParametrosTela
            {
                empresa = Empresa,
                revenda = Revenda
            };

            toySugestaoParametrosTela.fornecedorSugestao = DbContext.ObterScalar<int>(@"select coalesce(max(FORNECEDOR_PECAS_FABRICA),0) as SUGESTAO
                                                                        from TOY_PARAMETRO
                                                                       where EMPRESA = :Empresa
                                                                         and REVENDA = :Revenda",
                                                 new { Empresa = Empresa, Revenda = Revenda });

            toySugestaoParametrosTela.fornecedoresSelecionados = toySugestaoParametrosTela.fornecedorSugestao.ToString();
            toySugestaoParametrosTela.usuario = 0;

            return toySugestaoParametrosTela;
        }

        public List<ToyFornecedoresSugestao> CarregaListaFornecedoresSugestao(int fornecedor)
        {
            // Lists suppliers that have delivery-time rows for the company in any revenda;
            // DISTINCT folds repeated rows. The supplier passed in is marked 'Sim' and all others
            // 'Não'.
            string sql = $@"select distinct (FC.NOME) as fornecedorNome,
                                   FPJ.CGC as fornecedorCGC,
                                   TFTE.FORNECEDOR as fornecedorCodigo,
                                   case when TFTE.FORNECEDOR = :fornecedor
                                        then 'Sim'
                                        else 'Não'
                                   end as selecionado
                              from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE
                             inner join FAT_CLIENTE FC on (TFTE.FORNECEDOR = FC.CLIENTE)
                             inner join FAT_PESSOA_JURIDICA FPJ on (TFTE.FORNECEDOR = FPJ.CLIENTE)
                             where TFTE.EMPRESA = :Empresa
                             order by FC.NOME";
            return DbContext.ObterLista<ToyFornecedoresSugestao>(sql, new { fornecedor, Empresa = Empresa });
        }

        /// <summary>
        /// Clears the order number on suggestions linked to an order and leaves STATUS unchanged. A
        /// suggestion in 'G' or 'I' becomes open again for DesativaSugestaoSemPedido. One in 'P'
        /// keeps blocking edits and deletion through its status.
        /// </summary>
        public void DeletaPedidosTabelaToySugestao(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
        {
            string sql = @" update TOY_SUGESTAO set PEDIDO  = NULL
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda 
                              and PEDIDO  = :Pedido ";

            DbContext.Execute(sql, new { Empresa = Empresa, Revenda = Revenda, Pedido = Pedido }, transaction);
        }

        /// <summary>
        /// Links a suggestion to an order and sets status 'P', after which PodeAlterar reports it
        /// and DeleteToySugestao refuses it. It runs in the caller's transaction when one is given.
        /// </summary>
        public void AtualizaStatus(int empresa, int revenda, int sugestao, string pedido, IDbTransaction transaction = null)
        {
            string sql = @" update TOY_SUGESTAO set PEDIDO = :pedido, STATUS = 'P'
                            where EMPRESA = :empresa
                              and REVENDA = :revenda 
                              and SUGESTAO = :sugestao ";

            DbContext.Execute(sql, new { empresa = empresa, revenda = revenda, sugestao = sugestao, pedido = pedido}, transaction);
        }

        /// <summary>
        /// Only the brand code "TOYO" gets the Selrozo order types. Any other brand gets the
        /// standard list.
        /// </summary>
        public List<String> SelecionarTipoPedidoPorMarca(int empresa, int revenda)
        {
            // The brand is read through a new module built with its default constructor, so it is
            // a separate lookup from this instance's context.
            string marca = new GerRevendaModulo().ObterMarca(empresa, revenda);
            return marca == "TOYO" ? ListaTpoPedidoPecas.Selrozo : ListaTpoPedidoPecas.Padrao;
        }

        /// <summary>
        /// Same lookup as GetToySugestaoPedido but through ObterScalar and without a transaction.
        /// It uses only the arguments, not the instance key.
        /// </summary>
        public int ObterToySugestaoPedido(int empresa, int revenda, string pedido)
        {
            string sql = @"SELECT SUGESTAO
                                 FROM TOY_SUGESTAO 
                                 WHERE EMPRESA = :empresa 
                                 AND REVENDA = :revenda 
                                 AND PEDIDO = :pedido
            ";
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, pedido });
        }
    }
}
