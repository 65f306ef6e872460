/*
 * Reads and maintains the item rows of one purchase suggestion, keyed by the Empresa, Revenda and
 * Sugestao properties, which every query here uses as parameters and which must be set before any
 * call. The read methods turn joined stock, unit, branch and special-class rows into detail
 * objects, either from rows already stored in the suggestion or from live stock figures for an
 * item that is not in it yet. PutToyItemSugestao is the write path. For each incoming item it
 * compares the stored quantity, checks the packaging rule, and then inserts, updates or deletes
 * the suggestion row. At the same time it keeps a purchase order of origin 'F' and its item rows
 * in step, and relinks or releases pending workshop parts through ExcluirRegistro and
 * AtualizarRegistro. The optional transaction is passed through every nested read and write, so
 * one save can run inside a single caller-owned transaction.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds no state beyond the three key properties; the database context comes from BaseModulo
    /// and is reached through DbContext in every method.
    /// </summary>
    public class ToyItemSugestaoModulo : BaseModulo
    {
        /// <summary>
        /// Company key; bound as :Empresa in every query and copied into the purchase-order models
        /// this class creates.
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Branch key; bound as :Revenda alongside Empresa in every query.
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Suggestion number; it filters suggestion rows, links purchase orders through
        /// TOY_SUGESTAO and selects pending workshop parts. It defaults to 0 in the two shorter
        /// constructors unless passed.
        /// </summary>
        public int Sugestao { get; set; }

        /// <summary>
        /// Builds an instance with all keys at zero and no explicit context; the properties must be
        /// assigned before the queries can match real rows.
        /// </summary>
        public ToyItemSugestaoModulo() : this(0, 0, 0, null) { }

        /// <summary>
        /// Sets the keys and leaves the context to whatever BaseModulo does with a null argument.
        /// </summary>
        public ToyItemSugestaoModulo(int empresa, int revenda, int sugestao = 0) : this(empresa, revenda, sugestao, null) { }

        /// <summary>
        /// The full constructor all others chain to; it stores the keys after the base constructor
        /// has set up the database context.
        /// </summary>
        public ToyItemSugestaoModulo(int empresa, int revenda, int sugestao, IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            this.Sugestao = sugestao;
        }

        /// <summary>
        /// Returns the stored suggestion row for one item, looked up by internal item number, by
        /// public code or by both. When no row matches, the result is an empty
        /// ToyItemSugestaoDetalhes with default field values, not null.
        /// </summary>
        public ToyItemSugestaoDetalhes GetToyItemSugestaoCompra(int? itemEstoque = null, string itemEstoquePub = null)
        {
            // At least one identifier is required; with both missing the query would return an
            // arbitrary suggestion row, so the call fails with code 412 instead.
            if (itemEstoque == null && string.IsNullOrEmpty(itemEstoquePub))
                throw new BeltaroException("Item estoque não selecionado.", null, 412);

            // Inner joins to item and unit mean an item without a unit row yields no result. The
            // branch row and special class are left joins, so class fields may be empty. The
            // special-class subquery prefers CLASSE_ESP_PRIORITARIA unless it is blank, one or two
            // spaces, or null, and then falls back to CLASSE_ESPECIAL. Because it joins on PIR
            // columns, a missing branch row also gives the two-space default.
            string sql = @"select TIS.EMPRESA, 
                                   TIS.REVENDA, 
                                   TIS.SUGESTAO, 
                                   TIS.ITEM_ESTOQUE, 
                                   TIS.PRECO_UNITARIO, 
                                   TIS.QUANTIDADE, 
                                   TIS.QUANTIDADE_SUGERIDA, 
                                   TIS.QUANTIDADE_DISPONIVEL, 
                                   TIS.QUANTIDADE_PENDENTE, 
                                   TIS.QUANTIDADE_PENDENTE_BO, 
                                   PIE.ITEM_ESTOQUE_PUB, 
                                   PIE.DES_ITEM_ESTOQUE,
                                   coalesce(PIE.LOTE_COMPRA, 0) as LOTE_COMPRA,
                                   PIE.ITEM_DE_FABRICA,
                                   PIE.UNIDADE_MEDIDA,
                                   PUM.DES_UNIDADE_MEDIDA,
                                   PIE.QTD_EMBALAGEM,
                                   PIR.CLASS_ABC,
                                   PIR.CLASS_XYZ,
                                   COALESCE(TICE.CLASSE_ESPECIAL,'  ') as CLASSE_ESPECIAL,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_VOR, 0) QUANTIDADE_PENDENTE_VOR,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_URG, 0) QUANTIDADE_PENDENTE_URG,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_ESP, 0) QUANTIDADE_PENDENTE_ESP,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_BAL, 0) QUANTIDADE_PENDENTE_BAL
                              from TOY_ITEM_SUGESTAO TIS
                              join PEC_ITEM_ESTOQUE PIE on (TIS.EMPRESA = PIE.EMPRESA and TIS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              join PEC_UNIDADE_MEDIDA PUM on (PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA)
                              left join PEC_ITEM_REVENDA PIR on (TIS.EMPRESA = PIR.EMPRESA and TIS.REVENDA = PIR.REVENDA and TIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE,
                                                coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                               then TICE.CLASSE_ESPECIAL
                                                               else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                           from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TIS.EMPRESA = :Empresa
                               and TIS.REVENDA = :Revenda
                               and TIS.SUGESTAO = :Sugestao";
            // The item filters are appended independently, so passing both ANDs them together and
            // an item whose number and public code disagree returns nothing.
            if (itemEstoque != null)
                sql += " and TIS.ITEM_ESTOQUE = :itemEstoque ";
            if (!string.IsNullOrEmpty(itemEstoquePub))
                sql += " and PIE.ITEM_ESTOQUE_PUB = :itemEstoquePub ";

            // Both optional values are always bound as parameters, even when their filter was not
            // appended; a null result is treated below as no matching row.
            var iE = DbContext.ToDictionary(sql, new
            {
                Empresa,
                Revenda,
                Sugestao,
                itemEstoque,
                itemEstoquePub
            });

            // Starting from an empty object lets callers get a non-null result whether or not the
            // row exists.
            var ds = new ToyItemSugestaoDetalhes();

            if (iE != null)
            {
                // A null purchase lot is turned into 0 by coalesce in the SQL. The lot is raised
                // to 1 only for factory items, so LOTE_COMPRA 0 with ITEM_DE_FABRICA "S " gives 1,
                // while the same 0 with "N" stays 0.
                var loteCompra = int.Parse(iE["LOTE_COMPRA"].ToString());
                if (loteCompra <= 0 && iE["ITEM_DE_FABRICA"].ToString().Trim() == "S")
                    loteCompra = 1;

                // These columns are parsed from their string form, so they must be non-null
                // numbers. A DBNull turns into an empty string, which int.Parse rejects with a
                // FormatException.
                ds.empresa = int.Parse(iE["EMPRESA"].ToString());
                ds.revenda = int.Parse(iE["REVENDA"].ToString());
                ds.sugestao = int.Parse(iE["SUGESTAO"].ToString());
                ds.itemEstoque = int.Parse(iE["ITEM_ESTOQUE"].ToString());
                ds.precoUnitario = double.Parse(iE["PRECO_UNITARIO"].ToString());
                ds.quantidade = int.Parse(iE["QUANTIDADE"].ToString());
                ds.quantidadeSugerida = int.Parse(iE["QUANTIDADE_SUGERIDA"].ToString());
                ds.quantidadeDisponivel = int.Parse(iE["QUANTIDADE_DISPONIVEL"].ToString());
                ds.quantidadePendente = int.Parse(iE["QUANTIDADE_PENDENTE"].ToString());
                ds.quantidadePendenteBO = int.Parse(iE["QUANTIDADE_PENDENTE_BO"].ToString());
                // Text columns are copied as-is; a DBNull value becomes an empty string through
                // ToString.
                ds.itemEstoquePub = iE["ITEM_ESTOQUE_PUB"].ToString();
                ds.desItemEstoque = iE["DES_ITEM_ESTOQUE"].ToString();
                ds.classeEspecial = iE["CLASSE_ESPECIAL"].ToString();
                // Class and subclass are glued without a separator, for example "A" and "X" give
                // "AX". A missing branch row contributes empty strings, which gives "".
                ds.classeSubClasse = $"{iE["CLASS_ABC"]}{iE["CLASS_XYZ"]}";
                ds.loteCompra = loteCompra;
                // Shown as code and description, for example "UN" and "UNIDADE" give "UN -
                // UNIDADE".
                ds.desUnidadeMedida = $"{iE["UNIDADE_MEDIDA"]} - {iE["DES_UNIDADE_MEDIDA"]}";
                // Packaging falls back to 1 when the column is null, unparseable, zero or
                // negative; 12 stays 12 and 0 becomes 1, so later divisions by packaging never see
                // zero.
                ds.embalagem = double.TryParse(iE["QTD_EMBALAGEM"]?.ToString(), out var qtdEmbalagem) && qtdEmbalagem > 0 ? qtdEmbalagem : 1;
                // The four typed pending quantities are coalesced to 0 in the SQL, so parsing them
                // cannot hit a null.
                ds.quantidadePendenteVOR = int.Parse(iE["QUANTIDADE_PENDENTE_VOR"].ToString());
                ds.quantidadePendenteURG = int.Parse(iE["QUANTIDADE_PENDENTE_URG"].ToString());
                ds.quantidadePendenteESP = int.Parse(iE["QUANTIDADE_PENDENTE_ESP"].ToString());
                ds.quantidadePendenteBAL = int.Parse(iE["QUANTIDADE_PENDENTE_BAL"].ToString());
            }
            return ds;
        }

        /// <summary>
        /// Builds the same detail shape as GetToyItemSugestaoCompra, but from live branch stock
        /// instead of a stored suggestion row. It is meant for an item that is not yet in the
        /// suggestion, so suggested and ordered quantities come back as zero and the price is the
        /// replacement cost.
        /// </summary>
        public ToyItemSugestaoDetalhes GetItemDetalhes(int? itemEstoque = null, string itemEstoquePub = null)
        {
            // Same rule as the stored-row lookup: without an item number or public code the call
            // fails with code 412.
            if (itemEstoque == null && string.IsNullOrEmpty(itemEstoquePub))
                throw new BeltaroException("Item estoque não selecionado.", null, 412);

            // The database kind decides below whether the cost function is called with a "dbo."
            // schema prefix.
            var bd = ConexaoDat.BancoDados;

            // DISPONIVEL is the accounting quantity minus nine reserved quantities, for example
            // 100 - (10 + 5) = 85 when the other seven are 0; a null in any term makes the whole
            // expression null and coalesce turns it into 0. Each pending column sums ordered minus
            // already dropped units over orders of one TIPO_PEDIDO_SELROZO code, skipping orders
            // in situation 9 and items in situation 3 or 9. CUSTO_REPOS is prefixed with dbo.
            // everywhere but Oracle, since SQL Server requires a schema on scalar functions.
            string sql = $@"select coalesce((PIR.QTD_CONTABIL -
                                     (PIR.QTD_NEGOCIACAO +
                                      PIR.QTD_BOUTIQUE +
                                      PIR.QTD_RES_OFICINA +
                                      PIR.QTD_ALOCADA +
                                      PIR.QTD_ORCADA +
                                      PIR.QTD_LITIGIO +
                                      PIR.QTD_TERCEIROS +
                                      PIR.QTD_CONFERENCIA +
                                      PIR.QTD_COMPROMETIDA)),0) as DISPONIVEL,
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
                                         and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE,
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
                                         and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_VOR,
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
                                         and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_URG,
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
                                         and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_ESP,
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
                                         and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_BAL,
                            coalesce({(bd == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(:Empresa,:Revenda,PIR.ITEM_ESTOQUE), 0) as PRECOREPOSICAO, 
                            PIE.ITEM_ESTOQUE_PUB, 
                            PIE.DES_ITEM_ESTOQUE,
                            coalesce(PIE.LOTE_COMPRA, 0) as LOTE_COMPRA,
                            PIE.ITEM_DE_FABRICA,
                            PIE.UNIDADE_MEDIDA,
                            PUM.DES_UNIDADE_MEDIDA,
                            PIE.QTD_EMBALAGEM,
                            PIR.ITEM_ESTOQUE,
                            PIR.CLASS_ABC,
                            PIR.CLASS_XYZ,
                            COALESCE(TICE.CLASSE_ESPECIAL,'  ') as CLASSE_ESPECIAL
                       from PEC_ITEM_REVENDA PIR
                       join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                       join PEC_UNIDADE_MEDIDA PUM on (PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA)
                       left join (select TICE.EMPRESA,
                                         TICE.REVENDA,
                                         TICE.ITEM_ESTOQUE,
                                         coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                          OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                          OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                          OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                        then TICE.CLASSE_ESPECIAL
                                                        else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                    from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                      where PIR.EMPRESA = :Empresa
                        and PIR.REVENDA = :Revenda";
            // The filters are appended as in GetToyItemSugestaoCompra; here the item number is
            // matched on the branch table, since no suggestion row is involved.
            if (itemEstoque != null)
                sql += " and PIR.ITEM_ESTOQUE = :itemEstoque ";
            if (!string.IsNullOrEmpty(itemEstoquePub))
                sql += " and PIE.ITEM_ESTOQUE_PUB = :itemEstoquePub ";

            // Sugestao is not bound because this query does not touch the suggestion table.
            var iE = DbContext.ToDictionary(sql, new
            {
                Empresa,
                Revenda,
                itemEstoque,
                itemEstoquePub
            });

            var ds = new ToyItemSugestaoDetalhes();

            if (iE != null)
            {
                var loteCompra = int.Parse(iE["LOTE_COMPRA"].ToString());
                if (loteCompra <= 0 && iE["ITEM_DE_FABRICA"].ToString().Trim() == "S")
                    loteCompra = 1;

                // The available quantity may arrive as a decimal. It is converted through decimal
                // to int, which rounds to the nearest value with ties to even, so 12.5 becomes 12
                // and 13.5 becomes 14.
                var disponivel = Convert.ToInt32(Convert.ToDecimal(iE["DISPONIVEL"].ToString()));

                // The key fields come from the module properties rather than the row, so the
                // result already points at the current suggestion.
                ds.empresa = Empresa;
                ds.revenda = Revenda;
                ds.sugestao = Sugestao;
                // The item number is read from PIR and converted with the ToInt extension instead
                // of int.Parse.
                ds.itemEstoque = iE["ITEM_ESTOQUE"].ToString().ToInt();
                // The unit price of a new item is the replacement cost from CUSTO_REPOS, or 0 when
                // the function yields null.
                ds.precoUnitario = double.Parse(iE["PRECOREPOSICAO"].ToString());
                // An item not yet in the suggestion has no ordered, suggested or back-order
                // quantity, so these start at zero.
                ds.quantidade = 0;
                ds.quantidadeSugerida = 0;
                ds.quantidadeDisponivel = disponivel;
                // The general pending quantity is the TIPO_PEDIDO_SELROZO '3' subquery; the other
                // four codes fill the typed fields below.
                ds.quantidadePendente = int.Parse(iE["QUANTIDADE_PENDENTE"].ToString());
                ds.quantidadePendenteBO = 0;
                ds.itemEstoquePub = iE["ITEM_ESTOQUE_PUB"].ToString();
                ds.desItemEstoque = iE["DES_ITEM_ESTOQUE"].ToString();
                ds.classeEspecial = iE["CLASSE_ESPECIAL"].ToString();
                ds.classeSubClasse = $"{iE["CLASS_ABC"]}{iE["CLASS_XYZ"]}";
                ds.loteCompra = loteCompra;
                ds.desUnidadeMedida = $"{iE["UNIDADE_MEDIDA"]} - {iE["DES_UNIDADE_MEDIDA"]}";
                ds.embalagem = double.TryParse(iE["QTD_EMBALAGEM"]?.ToString(), out var qtdEmbalagem) && qtdEmbalagem > 0 ? qtdEmbalagem : 1;
                ds.quantidadePendenteVOR = int.Parse(iE["QUANTIDADE_PENDENTE_VOR"].ToString());
                ds.quantidadePendenteURG = int.Parse(iE["QUANTIDADE_PENDENTE_URG"].ToString());
                ds.quantidadePendenteESP = int.Parse(iE["QUANTIDADE_PENDENTE_ESP"].ToString());
                ds.quantidadePendenteBAL = int.Parse(iE["QUANTIDADE_PENDENTE_BAL"].ToString());
            }
            return ds;
        }

        /// <summary>
        /// Lists every stored item of the current suggestion as detail objects, using the same
        /// joins, defaults and per-row rules as GetToyItemSugestaoCompra. It returns an empty list
        /// when the suggestion has no items.
        /// </summary>
        public List<ToyItemSugestaoDetalhes> GetToyItensSugestao()
        {
            // The SQL orders by class, subclass, special class and public code, but the list is
            // re-sorted in memory afterwards, so the final order comes from the C# sort.
            string sql = @"select TIS.EMPRESA, 
                                   TIS.REVENDA, 
                                   TIS.SUGESTAO, 
                                   TIS.ITEM_ESTOQUE, 
                                   TIS.PRECO_UNITARIO, 
                                   TIS.QUANTIDADE, 
                                   TIS.QUANTIDADE_SUGERIDA, 
                                   TIS.QUANTIDADE_DISPONIVEL, 
                                   TIS.QUANTIDADE_PENDENTE, 
                                   TIS.QUANTIDADE_PENDENTE_BO, 
                                   PIE.ITEM_ESTOQUE_PUB, 
                                   PIE.DES_ITEM_ESTOQUE,
                                   coalesce(PIE.LOTE_COMPRA, 0) as LOTE_COMPRA,
                                   PIE.ITEM_DE_FABRICA,
                                   PIE.UNIDADE_MEDIDA,
                                   PUM.DES_UNIDADE_MEDIDA,
                                   PIE.QTD_EMBALAGEM,
                                   PIR.CLASS_ABC,
                                   PIR.CLASS_XYZ,
                                   COALESCE(TICE.CLASSE_ESPECIAL,'  ') as CLASSE_ESPECIAL,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_VOR, 0) QUANTIDADE_PENDENTE_VOR,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_URG, 0) QUANTIDADE_PENDENTE_URG,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_ESP, 0) QUANTIDADE_PENDENTE_ESP,
                                   coalesce(TIS.QUANTIDADE_PENDENTE_BAL, 0) QUANTIDADE_PENDENTE_BAL
                               from TOY_ITEM_SUGESTAO TIS
                               join PEC_ITEM_ESTOQUE PIE on (TIS.EMPRESA = PIE.EMPRESA and TIS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                               join PEC_UNIDADE_MEDIDA PUM on (PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA)
                               left join PEC_ITEM_REVENDA PIR on (TIS.EMPRESA = PIR.EMPRESA and TIS.REVENDA = PIR.REVENDA and TIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                               left join (select TICE.EMPRESA,
                                                 TICE.REVENDA,
                                                 TICE.ITEM_ESTOQUE,
                                                 coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                                  OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                                  OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                                  OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                                then TICE.CLASSE_ESPECIAL
                                                                else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                            from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              where TIS.EMPRESA = :Empresa
                                and TIS.REVENDA = :Revenda
                                and TIS.SUGESTAO = :Sugestao
                           order by PIR.CLASS_ABC, PIR.CLASS_XYZ, COALESCE(TICE.CLASSE_ESPECIAL,'  '), PIE.ITEM_ESTOQUE_PUB";

            // Only the three key properties are bound; there is no item filter and no transaction,
            // so this read runs outside any pending write.
            var iEs = DbContext.ToListDictionary(sql, new
            {
                Empresa,
                Revenda,
                Sugestao
            });

            var dsL = new List<ToyItemSugestaoDetalhes>();
            // Each row goes through the same purchase-lot and packaging fallbacks as the
            // single-item readers, for example a null QTD_EMBALAGEM gives embalagem 1.
            foreach (var iE in iEs)
            {
                var loteCompra = int.Parse(iE["LOTE_COMPRA"].ToString());
                if (loteCompra <= 0 && iE["ITEM_DE_FABRICA"].ToString().Trim() == "S")
                    loteCompra = 1;

                var ds = new ToyItemSugestaoDetalhes()
                {
                    empresa = int.Parse(iE["EMPRESA"].ToString()),
                    revenda = int.Parse(iE["REVENDA"].ToString()),
                    sugestao = int.Parse(iE["SUGESTAO"].ToString()),
                    itemEstoque = int.Parse(iE["ITEM_ESTOQUE"].ToString()),
                    precoUnitario = double.Parse(iE["PRECO_UNITARIO"].ToString()),
                    quantidade = int.Parse(iE["QUANTIDADE"].ToString()),
                    quantidadeSugerida = int.Parse(iE["QUANTIDADE_SUGERIDA"].ToString()),
                    quantidadeDisponivel = int.Parse(iE["QUANTIDADE_DISPONIVEL"].ToString()),
                    quantidadePendente = int.Parse(iE["QUANTIDADE_PENDENTE"].ToString()),
                    quantidadePendenteBO = int.Parse(iE["QUANTIDADE_PENDENTE_BO"].ToString()),
                    itemEstoquePub = iE["ITEM_ESTOQUE_PUB"].ToString(),
                    desItemEstoque = iE["DES_ITEM_ESTOQUE"].ToString(),
                    classeEspecial = iE["CLASSE_ESPECIAL"].ToString(),
                    classeSubClasse = $"{iE["CLASS_ABC"]}{iE["CLASS_XYZ"]}",
                    loteCompra = loteCompra,
                    desUnidadeMedida = $"{iE["UNIDADE_MEDIDA"]} - {iE["DES_UNIDADE_MEDIDA"]}",
                    embalagem = double.TryParse(iE["QTD_EMBALAGEM"]?.ToString(), out var qtdEmbalagem) && qtdEmbalagem > 0 ? qtdEmbalagem : 1,
                    quantidadePendenteVOR = int.Parse(iE["QUANTIDADE_PENDENTE_VOR"].ToString()),
                    quantidadePendenteURG = int.Parse(iE["QUANTIDADE_PENDENTE_URG"].ToString()),
                    quantidadePendenteESP = int.Parse(iE["QUANTIDADE_PENDENTE_ESP"].ToString()),
                    quantidadePendenteBAL = int.Parse(iE["QUANTIDADE_PENDENTE_BAL"].ToString())
                };

                dsL.Add(ds);
            }

            // The in-memory sort uses the glued class and subclass string, then special class,
            // then public code, with the default string comparer. It is a stable sort, so rows
            // with equal keys keep their database order; an empty list is returned as is.
            if (dsL.Count > 0)
            {
                dsL = dsL.OrderBy(m => m.classeSubClasse)
                    .ThenBy(m => m.classeEspecial)
                    .ThenBy(m => m.itemEstoquePub)
                    .ToList();
            }

            return dsL;
        }

        /// <summary>
        /// Inserts a full suggestion row. The parameters are bound by name from the model's
        /// properties, so every :name here must match a property of ToyItemSugestaoModel.
        /// </summary>
        public void GravarToyItemSugestao(ToyItemSugestaoModel itemSugestao, IDbTransaction transaction = null)
        {
            string sql = @"insert into TOY_ITEM_SUGESTAO (EMPRESA,
                                                          REVENDA,
                                                          SUGESTAO,
                                                          ITEM_ESTOQUE,
                                                          PRECO_UNITARIO,
                                                          QUANTIDADE,
                                                          QUANTIDADE_SUGERIDA,
                                                          QUANTIDADE_DISPONIVEL,
                                                          QUANTIDADE_PENDENTE,
                                                          QUANTIDADE_PENDENTE_BO,
                                                          QUANTIDADE_PENDENTE_VOR,
                                                          QUANTIDADE_PENDENTE_URG,
                                                          QUANTIDADE_PENDENTE_ESP,
                                                          QUANTIDADE_PENDENTE_BAL) 
                                                   values(:empresa,
                                                          :revenda,
                                                          :sugestao,
                                                          :itemEstoque,
                                                          :precoUnitario,
                                                          :quantidade,
                                                          :quantidadeSugerida,
                                                          :quantidadeDisponivel,
                                                          :quantidadePendente,
                                                          :quantidadePendenteBO,
                                                          :quantidadePendenteVOR,
                                                          :quantidadePendenteURG,
                                                          :quantidadePendenteESP,
                                                          :quantidadePendenteBAL)";
            ExecutaSql(sql, itemSugestao, transaction);
        }

        /// <summary>
        /// Rewrites the price and all quantity columns of one row. The key comes from the model's
        /// own empresa, revenda, sugestao and itemEstoque, not from the module properties, so those
        /// must be filled on the model.
        /// </summary>
        public void AtualizarToyItemSugestao(ToyItemSugestaoModel itemSugestao, IDbTransaction transaction = null)
        {
            string sql = @"update TOY_ITEM_SUGESTAO 
                              set PRECO_UNITARIO = :precoUnitario,
                                  QUANTIDADE = :quantidade,
                                  QUANTIDADE_SUGERIDA = :quantidadeSugerida,
                                  QUANTIDADE_DISPONIVEL = :quantidadeDisponivel,
                                  QUANTIDADE_PENDENTE = :quantidadePendente,
                                  QUANTIDADE_PENDENTE_BO = :quantidadePendenteBO,
                                  QUANTIDADE_PENDENTE_VOR = :quantidadePendenteVOR,
                                  QUANTIDADE_PENDENTE_URG = :quantidadePendenteURG,
                                  QUANTIDADE_PENDENTE_ESP = :quantidadePendenteESP,
                                  QUANTIDADE_PENDENTE_BAL = :quantidadePendenteBAL
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and SUGESTAO = :sugestao
                              and ITEM_ESTOQUE = :itemEstoque";
            ExecutaSql(sql, itemSugestao, transaction);
        }

        /// <summary>
        /// Deletes one item row of the current suggestion. Unlike the update, the key comes from
        /// the module properties and only the item number is passed in.
        /// </summary>
        private void ExcluiToyItemSugestao(int itemEstoque, IDbTransaction transaction = null)
        {
            string sql = @"delete from TOY_ITEM_SUGESTAO 
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and SUGESTAO = :Sugestao
                              and ITEM_ESTOQUE = :itemEstoque";
            DbContext.Execute(sql, new
            {
                Empresa,
                Revenda,
                Sugestao,
                itemEstoque
            }, transaction);
        }

        /// <summary>
        /// Shared executor for the insert and the update; the model itself is the parameter object
        /// and the optional transaction is forwarded.
        /// </summary>
        private void ExecutaSql(string sql, ToyItemSugestaoModel itemSugestao, IDbTransaction transaction = null)
        {
            DbContext.Execute(sql, itemSugestao, transaction);
        }

        /// <summary>
        /// Saves the edited item list of the suggestion. Unchanged positive quantities are skipped.
        /// A zero replaces an existing row by deleting it, a changed quantity updates it, and a new
        /// positive quantity inserts it along with a line on the origin 'F' purchase order. Stored
        /// rows missing from the incoming list are deleted afterwards. Any validation failure
        /// throws code 412 midway, after earlier items in the loop may already have been written
        /// through the given transaction.
        /// </summary>
        public void PutToyItemSugestao(ToySugestaoItens sugestao, IDbTransaction transaction = null)
        {
            // Used only to ask whether an item not yet in the suggestion is still incorporated
            // before it may be added by hand.
            var toyDemandaSemanaModulo = new ToyDemandaSemanaModulo(this.Empresa, this.Revenda, "", 0, false);

            // Starts a query for stored items that are absent from the incoming list. The literal
            // 0 keeps "not in (0" valid even when nothing is appended. For incoming items 10 with
            // quantity 5 and 20 with quantity 0, the text becomes "not in (0, 10" and is closed
            // later, so item 20's row is also picked up for deletion if it still exists.
            string sqlDeleta = @"select ITEM_ESTOQUE as itemEstoque, QUANTIDADE_PENDENTE_BO as quantidadePendenteBO from TOY_ITEM_SUGESTAO where EMPRESA = :Empresa and REVENDA = :Revenda and SUGESTAO = :Sugestao and ITEM_ESTOQUE not in (0";
            // Current origin 'F' order of this suggestion, or 0 when none exists. The original
            // value is kept separately for the final status change, because ordemCompra is
            // refreshed inside the loop.
            int ordemCompra = BuscaOrdemCompraSugestao(transaction);
            int ordemCompraSugestao = ordemCompra;
            foreach (var itemSugestao in sugestao.itensSugestao)
            {
                // Only items with a positive quantity are excluded from deletion; a zero-quantity
                // item is still removed here by ExcluirRegistro when a row exists, or later by the
                // deletion query.
                if (itemSugestao.quantidade > 0)
                    sqlDeleta += $", {itemSugestao.itemEstoque}";

                // Defaults used when the item has no stored row yet, which routes it to the insert
                // branch below.
                int quantidade = 0;
                int quantidadePendenteBO = 0;
                var itemSugestaoOld = DbContext.ToDictionary(
                    @"select QUANTIDADE, QUANTIDADE_PENDENTE_BO
                                                         from TOY_ITEM_SUGESTAO
                                                        where EMPRESA = :Empresa
                                                          and REVENDA = :Revenda
                                                          and SUGESTAO = :Sugestao
                                                          and ITEM_ESTOQUE = :itemEstoque",
                    new
                    {
                        Empresa,
                        Revenda,
                        Sugestao,
                        itemSugestao.itemEstoque
                    }, transaction);
                if (itemSugestaoOld != null)
                {
                    quantidade = int.Parse(itemSugestaoOld["QUANTIDADE"].ToString());
                    quantidadePendenteBO = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE_BO"].ToString());
                }

                // Work is skipped only when the stored quantity equals the new one and is
                // positive. A missing or zero stored row always goes through, so a zero-to-zero
                // item reaches the branches below and does nothing.
                if (quantidade != itemSugestao.quantidade || quantidade <= 0)
                {
                    // The lot and packaging rule applies only to positive quantities and is not
                    // enforced when the suggestion status is "C"; a mismatch throws and ends the
                    // save.
                    if (itemSugestao.quantidade > 0 && sugestao.status != "C")
                        SugestaoVerificaEmbalagem(itemSugestao.itemEstoque, itemSugestao.quantidade, transaction);

                    // A positive stored quantity means the row exists: a new zero deletes it with
                    // its pending links, and any other value adjusts it.
                    if (quantidade > 0)
                    {
                        if (itemSugestao.quantidade == 0)
                        {
                            ExcluirRegistro(itemSugestao.itemEstoque, quantidadePendenteBO, ordemCompra, transaction);
                        } else 
                        {
                            // AtualizarRegistro works from the stored back-order quantity, so it
                            // is copied onto the incoming model before the call.
                            itemSugestao.quantidadePendenteBO = quantidadePendenteBO;
                            AtualizarRegistro(itemSugestao, quantidade, ordemCompra, sugestao.status, transaction);
                        }

                        // The order number is read again because deleting may remove the 'F' order
                        // and updating may create one, and the following items must use the
                        // current number.
                        ordemCompra = BuscaOrdemCompraSugestao(transaction);
                    }
                    else if (itemSugestao.quantidade > 0)
                    {
                        // A new item that is not incorporated may be added only when the status is
                        // "C"; otherwise the save stops with code 412.
                        if (!toyDemandaSemanaModulo.ItemIncorporado(itemSugestao.itemEstoque, false) && sugestao.status != "C")
                        {
                            throw new BeltaroException($"Empresa: {itemSugestao.empresa} Revenda: {itemSugestao.revenda} Item : {itemSugestao.itemEstoque} Descontinuado NÃO pode ser incluído manualmente na sugestão.", null, 412);
                        }

                        var bd = ConexaoDat.BancoDados;

                        // Same available, pending and replacement-cost figures as GetItemDetalhes,
                        // restricted to the branch row of this one item.
                        var sqlToDictionary = $@"select coalesce((PIR.QTD_CONTABIL -
                                                         (PIR.QTD_NEGOCIACAO +
                                                          PIR.QTD_BOUTIQUE +
                                                          PIR.QTD_RES_OFICINA +
                                                          PIR.QTD_ALOCADA +
                                                          PIR.QTD_ORCADA +
                                                          PIR.QTD_LITIGIO +
                                                          PIR.QTD_TERCEIROS +
                                                          PIR.QTD_CONFERENCIA +
                                                          PIR.QTD_COMPROMETIDA)),0) as DISPONIVEL,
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
                                                             and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE,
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
                                                             and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_VOR,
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
                                                             and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_URG,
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
                                                             and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_ESP,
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
                                                             and PIP.SITUACAO NOT IN (3,9)), 0) as QUANTIDADE_PENDENTE_BAL,
                                                coalesce({(bd == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(:Empresa,:Revenda,PIR.ITEM_ESTOQUE), 0) as PRECOREPOSICAO
                                           from PEC_ITEM_REVENDA PIR
                                          where PIR.EMPRESA = :Empresa
                                            and PIR.REVENDA = :Revenda
                                            and PIR.ITEM_ESTOQUE = :itemEstoque";

                        // The variable is reused to hold the live stock row; a null result leads
                        // to the not-found exception below.
                        itemSugestaoOld = null;
                        itemSugestaoOld = DbContext.ToDictionary(sqlToDictionary, new
                        {
                            Empresa,
                            Revenda,
                            itemSugestao.itemEstoque
                        }, transaction);

                        if (itemSugestaoOld != null)
                        {
                            FuncoesGerais geral = new FuncoesGerais(DbContext);

                            // The first new item that finds no origin 'F' order creates one with
                            // the next transaction number, type 'E' and situation 'N', linked to
                            // this suggestion. ordemCompra is updated so later items in the same
                            // loop attach to it.
                            if (ordemCompra == 0)
                            {
                                var pecOrdemCompraModulo = new PecOrdemCompraModulo(DbContext);
                                var pecOrdemCompraModel = new PecOrdemCompraModel();
                                pecOrdemCompraModel.Empresa = Empresa;
                                pecOrdemCompraModel.Revenda = Revenda;
                                pecOrdemCompraModel.OrdemCompra = geral.BuscaProximoNumeroTran(Empresa, Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "", 0, transaction);
                                pecOrdemCompraModel.DtaOrdemCompra = DateTime.Now;
                                pecOrdemCompraModel.Origem = 'F';
                                pecOrdemCompraModel.Tipo = 'E';
                                pecOrdemCompraModel.Situacao = 'N';
                                pecOrdemCompraModel.Contato = null;
                                pecOrdemCompraModel.Cotacao = null;
                                pecOrdemCompraModel.ToySugestao = Sugestao;
                                ordemCompra = pecOrdemCompraModel.OrdemCompra;

                                pecOrdemCompraModulo.GravarPecOrdemCompra(pecOrdemCompraModel, transaction);
                            }

                            /*Uma vez que a nova quantidade é maior que a quantidade da nota e maior de zero é
                             * criado um Item de sugestão*/
                            ToyItemSugestaoModel toyItemSugestaoModel = itemSugestao;
                            // The stored row takes the current suggestion number, the replacement
                            // cost as price, and live available and pending figures; suggested and
                            // back-order quantities start at zero.
                            toyItemSugestaoModel.sugestao = Sugestao;
                            toyItemSugestaoModel.precoUnitario = double.Parse(itemSugestaoOld["PRECOREPOSICAO"].ToString());
                            toyItemSugestaoModel.quantidadeSugerida = 0;
                            // Available stock is parsed as double and cast to int, which truncates
                            // toward zero, so 12.7 becomes 12.
                            toyItemSugestaoModel.quantidadeDisponivel = (int) double.Parse(itemSugestaoOld["DISPONIVEL"].ToString());
                            toyItemSugestaoModel.quantidadePendente = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE"].ToString());
                            toyItemSugestaoModel.quantidadePendenteBO = 0;
                            toyItemSugestaoModel.quantidadePendenteVOR = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE_VOR"].ToString());
                            toyItemSugestaoModel.quantidadePendenteURG = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE_URG"].ToString());
                            toyItemSugestaoModel.quantidadePendenteESP = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE_ESP"].ToString());
                            toyItemSugestaoModel.quantidadePendenteBAL = int.Parse(itemSugestaoOld["QUANTIDADE_PENDENTE_BAL"].ToString());

                            // After the suggestion row is inserted, the item is added to the 'F'
                            // order with Quantidade 0 and QtdeInformada set to the requested
                            // quantity.
                            GravarToyItemSugestao(toyItemSugestaoModel, transaction);
                            var pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo(DbContext);
                            var pecPecaOrdemCompraModel = new PecPecaOrdemCompraModel();
                            pecPecaOrdemCompraModel.Empresa = Empresa;
                            pecPecaOrdemCompraModel.Revenda = Revenda;
                            pecPecaOrdemCompraModel.Contato = null;
                            pecPecaOrdemCompraModel.OrdemCompra = ordemCompra;
                            pecPecaOrdemCompraModel.ItemEstoque = toyItemSugestaoModel.itemEstoque;
                            pecPecaOrdemCompraModel.Quantidade = 0;
                            pecPecaOrdemCompraModel.QtdeInformada = toyItemSugestaoModel.quantidade;
                            pecPecaOrdemCompraModel.CustoReposicao = null;
                            pecPecaOrdemCompraModel.Status = null;

                            pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecPecaOrdemCompraModel, transaction);
                        }
                        else
                            throw new BeltaroException($"Empresa: {itemSugestao.empresa} Revenda: {itemSugestao.revenda} Item : {itemSugestao.itemEstoque} não encontrado no estoque (PEC_ITEM_REVENDA).", null, 412);
                    }
                }
            }

            // The deletion query runs only when items were sent; an empty list leaves every stored
            // row in place.
            if (sugestao.itensSugestao.Count > 0)
            {
                // Closes the "not in" list started before the loop.
                sqlDeleta += ")";

                var iEs = DbContext.ObterLista<ToyItemQtdPendentBO>(sqlDeleta, new { Empresa, Revenda, Sugestao }, transaction).ToArray();
                if (iEs != null && iEs.Length > 0)
                {
                    foreach (var iE in iEs)
                    {
                        // Each leftover row is deleted with its stored back-order quantity, so its
                        // linked pending workshop parts are released as well, and its line is
                        // removed from the current 'F' order.
                        ExcluirRegistro(iE.itemEstoque, iE.quantidadePendenteBO, ordemCompra, transaction);
                    }
                }
            }

            // With status "C" the order status is changed through AlterarPecOrdemCompra, but only
            // for the order that existed when the save began; an order created during this call is
            // not passed here.
            if (sugestao.status == "C" && ordemCompraSugestao > 0)
            {
                PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo(DbContext);
                pecOrdemCompraModulo.AlterarPecOrdemCompra(new PecOrdemCompraBaseModel(Empresa,Revenda,ordemCompraSugestao), sugestao.status, transaction);
            }
        }

        /// <summary>
        /// Returns the highest origin 'F' order number linked to the current suggestion, or 0
        /// through coalesce when none exists. Callers use 0 as the signal to create one.
        /// </summary>
        public int BuscaOrdemCompraSugestao(IDbTransaction transaction = null)
        {
            string sql = @"select coalesce(Max(ORDEM_COMPRA), 0)
                              from PEC_ORDEM_COMPRA
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and TOY_SUGESTAO = :Sugestao
                               and ORIGEM = 'F'";

            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Sugestao }, transaction);
        }

        /// <summary>
        /// Removes one item from the suggestion. When it carries back-order quantity, every pending
        /// workshop part linked to this suggestion and item first loses its lines on the non-'F'
        /// orders of the suggestion. The part is then reset to provision "V", status "0", type "1"
        /// and unlinked with toySugestao 0. Finally the suggestion row is deleted and the item's
        /// line leaves the given 'F' order.
        /// </summary>
        public void ExcluirRegistro(int itemEstoque, int quantidadePendenteBO, int ordemCompraSugestao, IDbTransaction transaction = null)
        {
            if (quantidadePendenteBO > 0)
            {
                var ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);
                // The pending parts are selected with literal filter strings built from the keys
                // and item number.
                var ofiPecaPendentes = ofiPecaPendenteModulo.RetornaOfiPecaPendente(new string[] { $"EMPRESA = {Empresa}", $"REVENDA = {Revenda}", $"ITEM_ESTOQUE = {itemEstoque}", $"TOY_SUGESTAO = {Sugestao}" }, transaction);
                foreach (var ofiPecaPendente in ofiPecaPendentes)
                {
                    var select = @"select distinct PPC.ORDEM_COMPRA
                                      from PEC_PECA_ORDEM_COMPRA PPC
                                     inner join PEC_ORDEM_COMPRA POC on (PPC.EMPRESA = POC.EMPRESA and PPC.REVENDA = POC.REVENDA and PPC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
                                     where PPC.EMPRESA = :Empresa
                                       and PPC.REVENDA = :Revenda
                                       and PPC.ITEM_ESTOQUE = :itemEstoque
                                       and POC.TOY_SUGESTAO = :Sugestao
                                       and POC.ORIGEM <> 'F' ";

                    // For each pending part, every non-'F' order of this suggestion holding the
                    // item loses that item's line, and the order itself is deleted when no other
                    // item remains.
                    foreach (var ordemCompra in DbContext.ToListDictionary(select, new { Empresa, Revenda, itemEstoque, Sugestao }, transaction))
                        ExcluirOrdemCompra(int.Parse(ordemCompra["ORDEM_COMPRA"].ToString()), itemEstoque, transaction);

                    ofiPecaPendente.statusProvidencia = "0";
                    ofiPecaPendente.providencia = "V";
                    ofiPecaPendente.tipoProvidencia = "1";
                    ofiPecaPendente.toySugestao = 0;
                    ofiPecaPendenteModulo.AtualizaOfiPecaPendente(ofiPecaPendente, transaction);
                }
            }

            // The suggestion row goes after the pending links are released, so those steps can
            // still match on TOY_SUGESTAO.
            ExcluiToyItemSugestao(itemEstoque, transaction);

            ExcluirOrdemCompra(ordemCompraSugestao, itemEstoque, transaction);
        }

        /// <summary>
        /// Deletes one item's line from an order and then drops the order header when no other item
        /// of this suggestion remains on it. An order number of 0 means there is no order and
        /// nothing is done.
        /// </summary>
        private void ExcluirOrdemCompra(int ordemCompra, int itemEstoque, IDbTransaction transaction = null)
        {
            if (ordemCompra == 0)
                return;

            PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo(DbContext);
            var pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo(DbContext);
            pecPecaOrdemCompraModulo.ExcluiPecPecaOrdemCompra(new PecPecaOrdemCompraBaseModel(Empresa, Revenda, ordemCompra, itemEstoque), transaction);
            // Counts the other items still on the order, for example order 55 with items 10 and
            // 20: removing 10 leaves 1 and the header stays; removing 20 afterwards gives 0 and
            // the header is deleted.
            var select = @"select coalesce(COUNT(PPOC.ITEM_ESTOQUE),0)
                              from PEC_PECA_ORDEM_COMPRA PPOC
                              join PEC_ORDEM_COMPRA POC on (PPOC.EMPRESA = POC.EMPRESA and PPOC.REVENDA = POC.REVENDA and PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
                             where PPOC.EMPRESA = :Empresa
                               and PPOC.REVENDA = :Revenda
                               and POC.TOY_SUGESTAO = :Sugestao
                               and PPOC.ORDEM_COMPRA = :ordemCompra
                               and PPOC.ITEM_ESTOQUE <> :itemEstoque";
            if (DbContext.ObterScalar<int>(select, new { Empresa, Revenda, Sugestao, ordemCompra, itemEstoque }, transaction) == 0)
            {
                pecOrdemCompraModulo.ExcluiPecOrdemCompra(new PecOrdemCompraBaseModel(Empresa, Revenda, ordemCompra), transaction);
            }
        }

        /// <summary>
        /// Applies a quantity change to an existing suggestion row. An increase first fills open
        /// gaps on non-'F' orders tied to pending workshop parts and adds that amount to
        /// back-order. Whatever exceeds back-order goes to the 'F' order. When the quantity no
        /// longer exceeds back-order, or the status is "C", the excess back-order is taken off the
        /// pending-linked orders. Any order created here is not returned; the caller re-reads it.
        /// </summary>
        private void AtualizarRegistro(ToyItemSugestaoModel itemSugestao, int quantidadeAnterior, int ordemCompraSugestao, string status, IDbTransaction transaction = null)
        {
            var PPOC = new PecPecaOrdemCompraModulo(DbContext);
            // Positive for an increase; for example old 5 and new 12 give 7.
            var diferenca = itemSugestao.quantidade - quantidadeAnterior;
            if (diferenca > 0)
            {
                // Total pending workshop quantity for this item and suggestion, used to see
                // whether some of it is not yet covered by back-order.
                var qtdOfiPendente = DbContext.ObterScalar<double>(@"select coalesce(SUM(QUANTIDADE), 0) 
                                                                                from OFI_PECA_PENDENTE 
                                                                               where EMPRESA = :Empresa
                                                                                 and REVENDA = :Revenda
                                                                                 and ITEM_ESTOQUE = :itemEstoque
                                                                                 and TOY_SUGESTAO = :Sugestao",
                    new { Empresa, Revenda, itemSugestao.itemEstoque, Sugestao }, transaction);

                // Only demand beyond the current back-order is worth filling; the sum is truncated
                // to int first, so 7.9 pending with 7 back-order gives 0 and nothing is filled.
                if ((int)qtdOfiPendente - itemSugestao.quantidadePendenteBO > 0)
                {
                    // Both arrays are sorted by quantity descending and then contact, so index i
                    // pairs an order line with its pending part.
                    var itemSugestaoPPC = RetornaListaPecPecaOrdemCompra(itemSugestao.itemEstoque, transaction);
                    var itemSugestaoOP = RetornaListaOfiPecaPendente(itemSugestao.itemEstoque, transaction);

                    for (int i = 0; i < itemSugestaoPPC.Length; i++)
                    {
                        // A line is filled only when its informed quantity differs from its
                        // quantity and the pending part at the same index has exactly the line's
                        // quantity, both compared with IsEqual.
                        if (!itemSugestaoPPC[i].Quantidade.IsEqual(itemSugestaoPPC[i].QtdeInformada) &&
                            i < itemSugestaoOP.Length && itemSugestaoOP[i].quantidade.IsEqual(itemSugestaoPPC[i].Quantidade))
                        {
                            // With diferenca 7 and a line of Quantidade 4 and QtdeInformada 0, the
                            // whole gap of 4 is covered: back-order grows by 4, 3 remain and the
                            // line is set to 4. A next line of 6 with 0 informed then gets 3,
                            // back-order grows by 3 and the loop stops.
                            if (diferenca >= itemSugestaoPPC[i].Quantidade - itemSugestaoPPC[i].QtdeInformada)
                            {
                                itemSugestao.quantidadePendenteBO += (int) (itemSugestaoPPC[i].Quantidade - itemSugestaoPPC[i].QtdeInformada);
                                diferenca -= (int)(itemSugestaoPPC[i].Quantidade - itemSugestaoPPC[i].QtdeInformada);
                                itemSugestaoPPC[i].QtdeInformada = itemSugestaoOP[i].quantidade;
                            }
                            else
                            {
                                itemSugestaoPPC[i].QtdeInformada += diferenca;
                                itemSugestao.quantidadePendenteBO += diferenca;
                                diferenca = 0;
                            }
                            // Each touched line is saved at once; the loop ends when the increase
                            // is used up.
                            PPOC.AtualizaPecPecaOrdemCompra(itemSugestaoPPC[i], transaction);
                            if (diferenca <= 0)
                                break;
                        }
                    }
                }
            }

            // Any quantity above back-order is owned by the 'F' order; for example quantity 12
            // with back-order 7 puts 5 on it. With status "C" this branch is skipped entirely.
            if (itemSugestao.quantidade > itemSugestao.quantidadePendenteBO && status != "C")
            {
                // Same order creation as in PutToyItemSugestao; the new number stays local, which
                // is why the caller calls BuscaOrdemCompraSugestao afterwards.
                if (ordemCompraSugestao == 0)
                {
                    FuncoesGerais geral = new FuncoesGerais(DbContext);
                    var pecOrdemCompraModulo = new PecOrdemCompraModulo(DbContext);
                    var pecOrdemCompraModel = new PecOrdemCompraModel();
                    pecOrdemCompraModel.Empresa = Empresa;
                    pecOrdemCompraModel.Revenda = Revenda;
                    pecOrdemCompraModel.OrdemCompra = geral.BuscaProximoNumeroTran(Empresa, Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "", 0, transaction);
                    pecOrdemCompraModel.DtaOrdemCompra = DateTime.Now;
                    pecOrdemCompraModel.Origem = 'F';
                    pecOrdemCompraModel.Tipo = 'E';
                    pecOrdemCompraModel.Situacao = 'N';
                    pecOrdemCompraModel.Contato = null;
                    pecOrdemCompraModel.Cotacao = null;
                    pecOrdemCompraModel.ToySugestao = Sugestao;
                    ordemCompraSugestao = pecOrdemCompraModel.OrdemCompra;
                    pecOrdemCompraModulo.GravarPecOrdemCompra(pecOrdemCompraModel, transaction);
                }

                // Reuses the item's existing line on the 'F' order when present, otherwise creates
                // one where Quantidade and QtdeInformada both equal the quantity above back-order.
                var itemSugestaoPPC = CarregaPecPecaOrdemCompra(ordemCompraSugestao, itemSugestao.itemEstoque, transaction);
                if (itemSugestaoPPC == null)
                {
                    itemSugestaoPPC = new PecPecaOrdemCompraModel();
                    itemSugestaoPPC.Empresa = Empresa;
                    itemSugestaoPPC.Revenda = Revenda;
                    itemSugestaoPPC.OrdemCompra = ordemCompraSugestao;
                    itemSugestaoPPC.ItemEstoque = itemSugestao.itemEstoque;
                    itemSugestaoPPC.Quantidade = itemSugestao.quantidade - itemSugestao.quantidadePendenteBO;
                    itemSugestaoPPC.QtdeInformada = itemSugestaoPPC.Quantidade;
                    itemSugestaoPPC.CustoReposicao = null;
                    itemSugestaoPPC.Status = null;
                    PPOC.GravarPecPecaOrdemCompra(itemSugestaoPPC, transaction);
                }
                else
                {
                    // Only QtdeInformada is updated on an existing line; its Quantidade is left
                    // unchanged.
                    itemSugestaoPPC.QtdeInformada = itemSugestao.quantidade - itemSugestao.quantidadePendenteBO;
                    PPOC.AtualizaPecPecaOrdemCompra(itemSugestaoPPC, transaction);
                }

                // Saves the new quantity together with the back-order raised by the increase step.
                AtualizarToyItemSugestao(itemSugestao, transaction);
            }
            else
            {
                // When the old quantity exceeded back-order, the item had a line on the 'F' order
                // that no longer holds anything, so the line is removed.
                if (quantidadeAnterior > itemSugestao.quantidadePendenteBO && status != "C")
                    ExcluirOrdemCompra(ordemCompraSugestao, itemSugestao.itemEstoque, transaction);

                // With status "C" all back-order is released and becomes the amount to take off
                // the pending-linked orders.
                if (status == "C")
                {
                    diferenca = itemSugestao.quantidadePendenteBO;
                    itemSugestao.quantidadePendenteBO = 0;
                }
                else
                {
                    // Otherwise back-order is cut down to the new quantity; back-order 7 with
                    // quantity 4 gives diferenca 3 and back-order 4.
                    diferenca = itemSugestao.quantidadePendenteBO - itemSugestao.quantidade;
                    itemSugestao.quantidadePendenteBO = itemSugestao.quantidadePendenteBO - diferenca;    
                }                

                if (diferenca != 0)
                {
                    var ofiPecaPendenteModel = new OfiPecaPendenteModulo(DbContext);
                    var itemSugestaoPPC = RetornaListaPecPecaOrdemCompra(itemSugestao.itemEstoque, transaction);
                    var itemSugestaoOP = RetornaListaOfiPecaPendente(itemSugestao.itemEstoque, transaction);
                    // Lines whose informed quantity equals the amount exactly are preferred. When
                    // at least one matches, only matching lines are touched; when none does, lines
                    // are taken in array order.
                    var count = itemSugestaoPPC.Count(x => x.QtdeInformada.IsEqual(diferenca));

                    for (int i = 0; i < itemSugestaoPPC.Length; i++)
                    {
                        if (count <= 0 || itemSugestaoPPC[i].QtdeInformada.IsEqual(diferenca))
                        {
                            // A line that the remaining amount fully covers is removed from its
                            // order, and its paired pending part is released when the quantities
                            // match. The walk then continues with the rest; for lines of 2 and 5
                            // against an amount of 3, the first is removed, 1 remains and the
                            // second drops to 4.
                            if (diferenca >= itemSugestaoPPC[i].QtdeInformada)
                            {
                                ExcluirOrdemCompra(itemSugestaoPPC[i].OrdemCompra, itemSugestao.itemEstoque, transaction);
                                if (i < itemSugestaoOP.Length && itemSugestaoOP[i].quantidade.Equals(itemSugestaoPPC[i].Quantidade))
                                {
                                    itemSugestaoOP[i].statusProvidencia = "0";
                                    itemSugestaoOP[i].providencia = "V";
                                    itemSugestaoOP[i].tipoProvidencia = "1";
                                    itemSugestaoOP[i].toySugestao = 0;
                                    ofiPecaPendenteModel.AtualizaOfiPecaPendente(itemSugestaoOP[i], transaction);
                                }
                                diferenca -= Convert.ToInt32(itemSugestaoPPC[i].QtdeInformada);
                                if (diferenca != 0)
                                    continue;
                                break;
                            }
                            else
                                itemSugestaoPPC[i].QtdeInformada -= diferenca;
                            PPOC.AtualizaPecPecaOrdemCompra(itemSugestaoPPC[i], transaction);
                            break;
                        }
                    }
                }

                // Saves the reduced quantity and back-order whether or not any order line was
                // touched.
                AtualizarToyItemSugestao(itemSugestao, transaction);
            }
        }

        /// <summary>
        /// Loads the item's line on a given origin 'F' order of this suggestion; the caller treats
        /// a null result as no line and creates one.
        /// </summary>
        private PecPecaOrdemCompraModel CarregaPecPecaOrdemCompra(int ordemCompraSugestao, int itemEstoque, IDbTransaction transaction = null)
        {
            // The aliases map the columns onto PecPecaOrdemCompraModel property names, so renaming
            // an alias breaks the mapping.
            string sql = @"select PPPC.EMPRESA,
                                   PPPC.REVENDA,
                                   PPPC.CONTATO,
                                   PPPC.ORDEM_COMPRA as OrdemCompra,
                                   PPPC.ITEM_ESTOQUE as ItemEstoque,
                                   PPPC.QUANTIDADE,
                                   PPPC.QTDE_INFORMADA as QtdeInformada,
                                   PPPC.CUSTO_REPOSICAO as CustoReposicao,
                                   PPPC.STATUS
                              from PEC_PECA_ORDEM_COMPRA PPPC
                             inner join PEC_ORDEM_COMPRA POC on (PPPC.EMPRESA = POC.EMPRESA and PPPC.REVENDA = POC.REVENDA and PPPC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
                             where PPPC.EMPRESA = :Empresa
                               and PPPC.REVENDA = :Revenda
                               and PPPC.ITEM_ESTOQUE = :itemEstoque
                               and PPPC.ORDEM_COMPRA = :ordemCompraSugestao
                               and POC.TOY_SUGESTAO = :Sugestao
                               and POC.ORIGEM = 'F' ";

            return DbContext.Obter<PecPecaOrdemCompraModel>(sql, new { Empresa, Revenda, itemEstoque, ordemCompraSugestao, Sugestao }, transaction);
        }

        /// <summary>
        /// Lines for the item on the non-'F' orders of this suggestion, largest quantity first and
        /// then by contact, so they line up index by index with RetornaListaOfiPecaPendente.
        /// </summary>
        private PecPecaOrdemCompraModel[] RetornaListaPecPecaOrdemCompra(int itemEstoque, IDbTransaction transaction = null)
        {
            string sql = @"select PPPC.EMPRESA,
                                   PPPC.REVENDA,
                                   PPPC.CONTATO,
                                   PPPC.ORDEM_COMPRA as OrdemCompra,
                                   PPPC.ITEM_ESTOQUE as ItemEstoque,
                                   PPPC.QUANTIDADE,
                                   PPPC.QTDE_INFORMADA as QtdeInformada,
                                   PPPC.CUSTO_REPOSICAO as CustoReposicao,
                                   PPPC.STATUS
                              from PEC_PECA_ORDEM_COMPRA PPPC
                             inner join PEC_ORDEM_COMPRA POC on (PPPC.EMPRESA = POC.EMPRESA and PPPC.REVENDA = POC.REVENDA and PPPC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
                             where PPPC.EMPRESA = :Empresa
                               and PPPC.REVENDA = :Revenda
                               and PPPC.ITEM_ESTOQUE = :itemEstoque
                               and POC.TOY_SUGESTAO = :Sugestao
                               and POC.ORIGEM <> 'F' 
                             order by PPPC.QUANTIDADE desc, PPPC.CONTATO";

            return DbContext.ObterLista<PecPecaOrdemCompraModel>(sql, new { Empresa, Revenda, itemEstoque, Sugestao }, transaction).ToArray();
        }

        /// <summary>
        /// Pending workshop parts of this item linked to the suggestion. The order by clause
        /// travels inside the last filter string and mirrors the sort of
        /// RetornaListaPecPecaOrdemCompra, which AtualizarRegistro relies on when it pairs both
        /// arrays by index.
        /// </summary>
        public OfiPecaPendenteModel[] RetornaListaOfiPecaPendente(int itemEstoque, IDbTransaction transaction = null)
        {
            var ofiPecaPendenteModel = new OfiPecaPendenteModulo(DbContext);
            return ofiPecaPendenteModel.RetornaOfiPecaPendente(new string[] { $"EMPRESA = {Empresa}", $"REVENDA = {Revenda}", $"ITEM_ESTOQUE = {itemEstoque}", $"TOY_SUGESTAO = {Sugestao} order by QUANTIDADE desc, CONTATO" }, transaction);
        }

        /// <summary>
        /// Throws code 412 unless the quantity fits the item's purchase lot and packaging, and also
        /// when the item has no stock row. A lot or packaging of zero or less counts as 1.
        /// </summary>
        public void SugestaoVerificaEmbalagem(int itemEstoque, double quantidade, IDbTransaction transaction = null)
        {
            var sqlValida = @"select coalesce(PIE.LOTE_COMPRA, 0) as LOTE_COMPRA,
                                                                  coalesce(PIE.QTD_EMBALAGEM, 0) as QTD_EMBALAGEM
                                                             from PEC_ITEM_ESTOQUE PIE 
                                                            where PIE.EMPRESA = :Empresa 
                                                              and PIE.ITEM_ESTOQUE = :itemEstoque";

            var iEVali = DbContext.ToDictionary(sqlValida, new { Empresa, itemEstoque }, transaction);

            if (iEVali != null)
            {
                int loteCompra = int.Parse(iEVali["LOTE_COMPRA"].ToString());
                double embalagem = double.Parse(iEVali["QTD_EMBALAGEM"].ToString());
                if (loteCompra <= 0)
                    loteCompra = 1;
                if (embalagem <= 0)
                    embalagem = 1;

                // Set to 1 when the quantity breaks the rule that applies to this lot and
                // packaging pair.
                int multiplo = 0;
                if (loteCompra == 1)
                {
                    // With lot 1 the quantity must be a multiple of the packaging; with packaging
                    // 6, quantity 12 passes and 14 fails, since the remainder 2 is above 0 and 6 -
                    // 2 is also above 0. Rounding to two decimals lets remainders within rounding
                    // of 0 or of the packaging pass.
                    if (Math.Round(quantidade % embalagem, 2) > 0 && Math.Round(embalagem - quantidade % embalagem, 2) > 0)
                        multiplo = 1;
                }
                else if (loteCompra > embalagem)
                {
                    // A lot larger than the packaging sets the step; with lot 10 and packaging 4,
                    // 30 passes and 25 fails on the remainder of 5.
                    if (Math.Round(quantidade % loteCompra, 2) > 0)
                        multiplo = 1;
                }
                else if (embalagem >= loteCompra)
                {
                    // Otherwise the quantity must reach at least one package and be a multiple of
                    // the lot; with packaging 12 and lot 6, 6 fails for being under 12 while 18
                    // passes.
                    if (quantidade >= embalagem)
                    {
                        if (Math.Round(quantidade % loteCompra, 2) > 0)
                            multiplo = 1;
                    }
                    else
                        multiplo = 1;
                }

                // The message shows the lot and packaging after the fallback to 1, so a stored
                // zero is shown as 1.
                if (multiplo == 1)
                    throw new BeltaroException($"Empresa: {Empresa} Revenda: {Revenda} Item : {itemEstoque} Ajustar a quantidade sugerida para multiplo do Lote de Compra ({loteCompra})/Embalagem({embalagem}).", null, 412);
            }
            else
            {
                throw new BeltaroException($"Empresa: {Empresa} Revenda: {Revenda} Item : {itemEstoque} não cadastrado (PEC_ITEM_ESTOQUE).", null, 412);
            }
        }

        /// <summary>
        /// Lists the suggestion's items for quantity correction. quantidadeCorrigir starts equal to
        /// the stored quantity, the class fields are used only for sorting and are not copied to
        /// the result, and the item list is empty rather than null when there are no rows.
        /// </summary>
        public ToyItensSugestaoQuantidade GetToyItensSugestaoQuantidade()
        {
            var retorno = new ToyItensSugestaoQuantidade();
            retorno.sugestaoItens = new List<ToyItemSugestaoQuantidade>();

            // Aliases map the columns onto the properties of
            // ToyItemSugestaoQuantidadeClassificacao. QUANTIDADE is read twice so the editable
            // copy starts equal to the stored value.
            string sql = @"select TIS.ITEM_ESTOQUE as itemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as itemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as desItemEstoque,
                                   coalesce(PIE.LOTE_COMPRA, 0) as loteCompra,
                                   PIE.QTD_EMBALAGEM as embalagem,
                                   TIS.QUANTIDADE,
                                   TIS.QUANTIDADE as quantidadeCorrigir,
                                   PIR.CLASS_ABC as classe,
                                   PIR.CLASS_XYZ as subClasse,
                                   COALESCE(TICE.CLASSE_ESPECIAL,'  ') as classeEspecial
                              from TOY_ITEM_SUGESTAO TIS
                              join PEC_ITEM_ESTOQUE PIE on (TIS.EMPRESA = PIE.EMPRESA and TIS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              left join PEC_ITEM_REVENDA PIR on (TIS.EMPRESA = PIR.EMPRESA and TIS.REVENDA = PIR.REVENDA and TIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE,
                                                coalesce((case when TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                                 OR TICE.CLASSE_ESP_PRIORITARIA IS null
                                                               then TICE.CLASSE_ESPECIAL
                                                               else TICE.CLASSE_ESP_PRIORITARIA end), '  ') as CLASSE_ESPECIAL
                                           from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where TIS.EMPRESA = :Empresa
                               and TIS.REVENDA = :Revenda
                               and TIS.SUGESTAO = :Sugestao
                             order by PIR.CLASS_ABC, PIR.CLASS_XYZ, COALESCE(TICE.CLASSE_ESPECIAL,'  '), PIE.ITEM_ESTOQUE_PUB";

            // Runs without a transaction, so it sees only committed data or whatever the context's
            // default connection shows.
            var sugestoes = DbContext.ObterLista<ToyItemSugestaoQuantidadeClassificacao>(sql, new { Empresa, Revenda, Sugestao }).ToArray();

            retorno.empresa = Empresa;
            retorno.revenda = Revenda;
            retorno.sugestao = Sugestao;
            if (sugestoes.Count() > 0)
            {
                // Re-sorted in memory by class, subclass, special class and public code with the
                // default string comparer, then projected without the class fields.
                retorno.sugestaoItens = sugestoes.OrderBy(m => m.classe)
                    .ThenBy(m => m.subClasse)
                    .ThenBy(m => m.classeEspecial)
                    .ThenBy(m => m.itemEstoquePub)
                    .Select(m => new ToyItemSugestaoQuantidade()
                {
                    itemEstoque = m.itemEstoque,
                    itemEstoquePub = m.itemEstoquePub,
                    desItemEstoque = m.desItemEstoque,
                    embalagem = m.embalagem,
                    loteCompra = m.loteCompra,
                    quantidade = m.quantidade,
                    quantidadeCorrigir = m.quantidadeCorrigir
                }).ToList();
            }
            return retorno;
        }

    }
}
