using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Prévia do inventário: para cada item contado no inventário da revenda
    /// (PEC_ITEM_INVENTARIO), a quantidade do sistema, o ajuste apurado e o seu valor pelo custo
    /// médio, com os resumos por grupo e por código de tributação de entrada e os totais de
    /// ajustes para mais e para menos.
    /// </summary>
    public class PecPreviaInventarioModulo : BaseModulo
    {
        /// <summary>
        /// Função de impressão de dados em grades de resultado, exigida pelo relatório.
        /// </summary>
        private const int FuncaoImpressao = 340;

        public PecPreviaInventarioModulo() : base()
        {
        }

        public PecPreviaInventarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public PecConfiguracaoPreviaInventario ObterConfiguracao(int usuario)
        {
            return new PecConfiguracaoPreviaInventario
            {
                FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new[] { FuncaoImpressao })
            };
        }

        public PecPreviaInventarioModel ObterPreviaInventario(int empresa, int revenda)
        {
            const string sql = @"SELECT PII.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                        PIE.ITEM_EDICAO ItemEdicao,
                                        CAST(PIE.GRUPO AS VARCHAR(10)) Grupo,
                                        COALESCE(PIE.CATEGORIA, 0) Categoria,
                                        PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                                        COALESCE(PIR.QTD_CONTABIL, 0) Quantidade,
                                        PII.QTDE_AJUSTE QtdeAjuste,
                                        PII.CUSTO_MEDIO CustoMedio,
                                        PIR.LOCACAO_ZONA LocacaoZona,
                                        COALESCE(PIR.LOCACAO_RUA, 0) LocacaoRua,
                                        COALESCE(PIR.LOCACAO_ESTANTE, 0) LocacaoEstante,
                                        PIR.LOCACAO_PRATELEIRA LocacaoPrateleira,
                                        COALESCE(PIR.LOCACAO_NUMERO, 0) LocacaoNumero
                                   FROM PEC_ITEM_INVENTARIO PII
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PII.EMPRESA AND PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE)
                                   LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PII.EMPRESA AND PIR.REVENDA = PII.REVENDA AND PIR.ITEM_ESTOQUE = PII.ITEM_ESTOQUE)
                                  WHERE PII.EMPRESA = :Empresa
                                    AND PII.REVENDA = :Revenda
                                  ORDER BY PIE.GRUPO, PIE.ITEM_ESTOQUE_PUB";

            List<ItemPreviaInventario> itens = DbContext.ObterLista<ItemPreviaInventario>(sql, new { Empresa = empresa, Revenda = revenda });
            return MontaPrevia(itens);
        }

        /// <summary>
        /// Linha lida do inventário: os dados do item e o código de tributação de entrada, que só
        /// entra no resumo por código de tributação.
        /// </summary>
        public class ItemPreviaInventario : PecPreviaInventarioGeralModel
        {
            public string CodigoTributacaoE { get; set; }
        }

        /// <summary>
        /// Monta a prévia a partir dos itens contados. Ajuste positivo é ajuste para mais e
        /// negativo para menos, cada um valorizado pelo custo médio do item (sem custo, zero).
        /// Físico = quantidade do sistema + ajuste; Saldo = soma dos ajustes; SaldoRS = soma dos
        /// ajustes valorizados.
        /// </summary>
        public static PecPreviaInventarioModel MontaPrevia(IEnumerable<ItemPreviaInventario> itens)
        {
            List<ItemPreviaInventario> lista = (itens ?? Enumerable.Empty<ItemPreviaInventario>()).ToList();

            foreach (ItemPreviaInventario item in lista)
            {
                double ajuste = item.QtdeAjuste ?? 0;
                double custo = item.CustoMedio ?? 0;

                item.QtdeAjusteMaior = ajuste > 0 ? ajuste : (double?)null;
                item.CustoMedioMaior = ajuste > 0 ? ajuste * custo : (double?)null;
                item.QtdeAjusteMenor = ajuste < 0 ? ajuste : (double?)null;
                item.CustoMedioMenor = ajuste < 0 ? ajuste * custo : (double?)null;
                item.Locacao = $"{item.LocacaoZona?.Trim()}-{item.LocacaoRua}-{item.LocacaoEstante}-{item.LocacaoPrateleira?.Trim()}-{item.LocacaoNumero}";
            }

            return new PecPreviaInventarioModel
            {
                Geral = lista.Cast<PecPreviaInventarioGeralModel>().ToList(),
                Grupo = lista
                    .GroupBy(i => i.Grupo)
                    .Select(g => new PecPreviaInventarioGrupoModel
                    {
                        Grupo = g.Key,
                        Quantidade = g.Sum(i => i.Quantidade),
                        Fisico = g.Sum(i => i.Quantidade + (i.QtdeAjuste ?? 0)),
                        Saldo = g.Sum(i => i.QtdeAjuste ?? 0),
                        SaldoRS = g.Sum(i => (i.QtdeAjuste ?? 0) * (i.CustoMedio ?? 0))
                    })
                    .ToList(),
                CT = lista
                    .GroupBy(i => i.CodigoTributacaoE)
                    .Select(g => new PecPreviaInventarioCTModel
                    {
                        CodigoTributacaoE = g.Key,
                        Quantidade = g.Sum(i => i.Quantidade),
                        Fisico = g.Sum(i => i.Quantidade + (i.QtdeAjuste ?? 0)),
                        Saldo = g.Sum(i => i.QtdeAjuste ?? 0),
                        SaldoRS = g.Sum(i => (i.QtdeAjuste ?? 0) * (i.CustoMedio ?? 0))
                    })
                    .ToList(),
                Soma = new PecPreviaInventarioSomaModel
                {
                    Geral = new PecPreviaInventarioGeralTotalModel
                    {
                        QtdeAjusteMaior = lista.Sum(i => i.QtdeAjusteMaior ?? 0),
                        CustoMedioMaior = lista.Sum(i => i.CustoMedioMaior ?? 0),
                        QtdeAjusteMenor = lista.Sum(i => i.QtdeAjusteMenor ?? 0),
                        CustoMedioMenor = lista.Sum(i => i.CustoMedioMenor ?? 0)
                    }
                }
            };
        }
    }
}
