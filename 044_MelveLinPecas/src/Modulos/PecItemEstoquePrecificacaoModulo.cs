/*
 * Builds the repricing grid for parts bought on inbound invoices and writes new public prices
 * back. ObterListaPecItemEstoquePrecificacao builds one SQL query over the invoice header, invoice
 * item, supplier, stock item, item-per-revenda and group tables. It appends a parameterized clause
 * for each filter supplied, and returns per-line invoice price, unit cost, current margin and
 * available quantity. AlteraRegistroPecItemEstoquePoliticaLote then applies the chosen prices one
 * item at a time. SelRegistroNotaEntrada returns the invoice picker whose keys feed the
 * notaEntrada filter.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using System;
using Dapper;
using MelveLin.DTO;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;

namespace MelveLin.Pecas.Modulos
{
    public class PecItemEstoquePrecificacaoModulo : BaseModulo
    {
        public PecItemEstoquePrecificacaoModulo() : this(null)
        {
        }
        public PecItemEstoquePrecificacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Seleção das notas de entrada de peças da revenda, a mesma da política de preços
        /// (PecItemEstoquePoliticaModulo.SelRegistroNotaEntrada), no formato que
        /// ObterListaPecItemEstoquePrecificacao lê em notaEntrada.
        /// </summary>
        public Utils.CNPComponentes.SelRegistro SelRegistroNotaEntrada(Model.NotaEntradaPecaSelRegistro request)
        {
            // The policy module is built on this module's DbContext, so both run against the same
            // context.
            return new PecItemEstoquePoliticaModulo(DbContext).SelRegistroNotaEntrada(request);
        }

        /// <summary>
        /// Returns one row per invoice item line that passes the filters, limited to the company
        /// and to items registered in PEC_ITEM_REVENDA for the given revenda.
        /// </summary>
        public List<Model.PecItemPrecificacaoResult> ObterListaPecItemEstoquePrecificacao(int empresa, int revenda, string marca, string grupo, string itemEstoquePublico, string descricao, string notaEntrada, IDbTransaction transaction = null)
        {
            // marca alone does not count as a filter, so a company-wide scan is refused with code
            // 412 unless grupo, itemEstoquePublico, descricao or notaEntrada is filled.
            if (string.IsNullOrEmpty(grupo) && string.IsNullOrEmpty(itemEstoquePublico) && string.IsNullOrEmpty(descricao) && string.IsNullOrEmpty(notaEntrada))
                throw new BeltaroException("Deverá informar ao menos um filtro", null, 412);

            // Every value below travels as a Dapper parameter bound to its :name placeholder; only
            // the clause text is concatenated into the SQL.
            var parametros = new DynamicParameters();
            parametros.Add("empresa", empresa);
            parametros.Add("revenda", revenda);

            string sqlFiltro = "";
            if (!string.IsNullOrEmpty(marca))
            {
                sqlFiltro += "AND PIE.MARCA = :marca ";
                parametros.Add("marca", marca);
            }

            if (!string.IsNullOrEmpty(grupo))
            {
                // grupo is a comma list of MARCA.GRUPO pairs. For example, "01.A,02.B" yields
                // (PIE.MARCA = :grupoMarca0 AND PIE.GRUPO = :grupo0) OR (PIE.MARCA = :grupoMarca1
                // AND PIE.GRUPO = :grupo1) with grupoMarca0="01", grupo0="A", grupoMarca1="02",
                // grupo1="B"; each non-blank entry must hold a dot so linha[1] exists.
                string[] splitGrupo = grupo.Split(",");
                StringBuilder sbGrupos = new StringBuilder();
                int indiceGrupo = 0;
                foreach (string linhagrupo in splitGrupo)
                {
                    // Blank entries such as the tail of "01.A," are skipped without advancing the
                    // index, so the numbered parameter names stay consecutive.
                    if (linhagrupo.Trim().Length == 0)
                        continue;

                    var linha = linhagrupo.Split(".");
                    // The builder's length tells whether a clause is already present, so OR is
                    // prepended to every clause except the first.
                    sbGrupos.AppendLine($" {(sbGrupos.Length > 0 ? " OR " : "")} (PIE.MARCA = :grupoMarca{indiceGrupo} AND PIE.GRUPO = :grupo{indiceGrupo})");
                    parametros.Add($"grupoMarca{indiceGrupo}", linha[0]);
                    parametros.Add($"grupo{indiceGrupo}", linha[1]);
                    indiceGrupo++;
                }
                // Parentheses keep the OR chain from escaping the surrounding ANDs.
                sqlFiltro += $" AND ({sbGrupos}) ";
            }

            if (!string.IsNullOrEmpty(itemEstoquePublico))
            {
                // Prefix match: "ABC" becomes "ABC%".
                sqlFiltro += "AND PIE.ITEM_ESTOQUE_PUB LIKE :itemEstoquePublico ";
                parametros.Add("itemEstoquePublico", itemEstoquePublico + "%");
            }

            if (!string.IsNullOrEmpty(descricao))
            {
                sqlFiltro += "AND PIE.DES_ITEM_ESTOQUE LIKE :descricao ";
                // Wrapping in % on both sides matches the text anywhere in the description.
                parametros.Add("descricao", "%" + descricao + "%");
            }

            if (!string.IsNullOrEmpty(notaEntrada))
            {
                // Each entry carries six dot-separated keys in the order
                // empresa.revenda.numero.serie.tipoTransacao.contador, the same columns that join
                // FMC to FMI; an entry with fewer than six parts throws at the indexing below.
                string[] splitNotaEntrada = notaEntrada.Split(",");
                StringBuilder sbNotaEntrada = new StringBuilder();
                int indiceNota = 0;
                foreach (string linhaNotaEntrada in splitNotaEntrada)
                {
                    if (linhaNotaEntrada.Trim().Length == 0)
                        continue;

                    var linha = linhaNotaEntrada.Split(".");
                    sbNotaEntrada.AppendLine($"{(sbNotaEntrada.Length > 0 ? " OR " : "")} (FMI.EMPRESA = :notaEmpresa{indiceNota} AND FMI.REVENDA = :notaRevenda{indiceNota} AND FMI.NUMERO_NOTA_FISCAL = :notaNumero{indiceNota} AND FMI.SERIE_NOTA_FISCAL = :notaSerie{indiceNota} AND FMI.TIPO_TRANSACAO = :notaTipoTransacao{indiceNota} AND FMI.CONTADOR = :notaContador{indiceNota})");
                    parametros.Add($"notaEmpresa{indiceNota}", linha[0]);
                    parametros.Add($"notaRevenda{indiceNota}", linha[1]);
                    parametros.Add($"notaNumero{indiceNota}", linha[2]);
                    parametros.Add($"notaSerie{indiceNota}", linha[3]);
                    parametros.Add($"notaTipoTransacao{indiceNota}", linha[4]);
                    parametros.Add($"notaContador{indiceNota}", linha[5]);
                    indiceNota++;
                }
                sqlFiltro += $" AND ({sbNotaEntrada}) ";
            }

            // The availability formula comes from FormulasGerais, with null coerced to 0 and the
            // result cast to numeric(15,2). The trailing comma is needed because this fragment
            // sits in the middle of the select list.
            string disponibilidade = $" CAST ( COALESCE( {FormulasGerais.FormulaDisponivelBalcao} , 0 ) as numeric (15,2) ) QuantidadeDisponivel, ";

            // Unit cost is the average cost value divided by quantity, rounded to 2 places; zero
            // quantity gives 0.0 instead of a division by zero. For example, 150.00 over 3 units
            // is 50.00.
            string custo = "CASE WHEN FMI.QUANTIDADE = 0 THEN 0.0 ELSE ROUND(FMI.VAL_CUSTO_MEDIO / FMI.QUANTIDADE, 2) END";

            // MargemCalculadaAtual is markup over unit cost: with cost 50.00 and
            // PRECO_PUBLICO_ATUAL 75.00 it is (75-50)*100/50 = 50.00, and zero cost reports 100.0.
            // PrecoNF divides the line total by quantity the same way. sqlFiltro comes last, which
            // is why every filter clause begins with AND.
            string sql = $@"SELECT FMC.NUMERO_NOTA_FISCAL NumeroNF,
		                        FMC.DTA_ENTRADA_SAIDA DataEntrada,
		                        CLI.NOME NomeFornecedor,
		                        PIE.ITEM_ESTOQUE ItemEstoque,
		                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
		                        PIE.GRUPO Grupo,
		                        PG.DES_GRUPO NomeGrupo,
		                        PG.PERCENTUAL_RENTABILIDADE RentabilidadeGrupo,
		                        PIE.UNIDADE_MEDIDA UnidadeMedida,
		                        FMI.QUANTIDADE QtdNF,
		                        CASE WHEN FMI.QUANTIDADE = 0 THEN 0.0 ELSE ROUND(FMI.VAL_TOTAL_NOTA_ITEM / FMI.QUANTIDADE, 2) END PrecoNF,
                                {custo} CustoNF,
                                FMI.VAL_TOTAL_NOTA_ITEM TotalNF,
                                CASE WHEN ({custo}) = 0 THEN 100.0 ELSE ROUND((PIE.PRECO_PUBLICO_ATUAL - ({custo})) * 100 / ({custo}), 2) END MargemCalculadaAtual,
                                {disponibilidade}
                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
                           FROM FAT_MOVIMENTO_CAPA FMC
                           JOIN FAT_MOVIMENTO_ITEM FMI ON 
                                    (FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR)
                           JOIN FAT_CLIENTE CLI ON (FMC.CLIENTE = CLI.CLIENTE)
                           JOIN PEC_ITEM_ESTOQUE PIE ON (FMI.EMPRESA = PIE.EMPRESA AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                           JOIN PEC_ITEM_REVENDA PIR ON (PIE.EMPRESA = PIR.EMPRESA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                           JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA and PG.GRUPO = PIE.GRUPO)
                          WHERE PIE.EMPRESA = :empresa
                            AND PIR.REVENDA = :revenda
						        {sqlFiltro}";

            return DbContext.ObterLista<Model.PecItemPrecificacaoResult>(sql, parametros, transaction);

        }
        /// <summary>
        /// Sets PRECO_PUBLICO_ATUAL for each entry in ItensAtualizacao under registro.Empresa,
        /// issuing one UPDATE per item on the caller's transaction.
        /// </summary>
        public string AlteraRegistroPecItemEstoquePoliticaLote(Model.PecItemEstoquePrecificacaoAtualizaRequest registro, IDbTransaction transaction = null)
        {
            string sql = $"UPDATE PEC_ITEM_ESTOQUE SET PRECO_PUBLICO_ATUAL = :PrecoPublico WHERE EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";

            foreach (var item in registro.ItensAtualizacao)
            {
                DbContext.Execute(sql, new { PrecoPublico = item.PrecoPublico, Empresa = registro.Empresa, ItemEstoque = item.ItemEstoque }, transaction, true );
            }
            
            // The count comes from the list size, not from rows actually changed, so an item code
            // that matches no row is still counted.
            return $"{registro.ItensAtualizacao.Count} Itens atualizados com sucesso";
        }
    }
}
