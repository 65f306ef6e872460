using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Reajuste do preço MarkUp (PEC_ITEM_ESTOQUE.PRECO_MARKUP) dos itens dos grupos escolhidos,
    /// pelos intervalos de reajuste escolhidos (PEC_REAJUSTE_MARKUP) e arredondado pelas faixas de
    /// PEC_ARREDONDA_MARKUP.
    /// Grupos vem da seleção de grupos ("Marca-Grupo" separados por espaços) e Intervalores da
    /// seleção de intervalos (códigos de reajuste separados por vírgula).
    /// </summary>
    public class AtualizaPrecoMarkUpModulo : BaseModulo
    {
        public AtualizaPrecoMarkUpModulo() : base()
        {
        }

        public AtualizaPrecoMarkUpModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Itens que terão o preço MarkUp reajustado, já com o novo preço em PrecoMarkup.
        /// </summary>
        public List<ListaPrecoPecasMarkup> VisualizarResultado(AtualizaPrecoMarkUpModel model)
        {
            return CalculaNovosPrecos(model, null);
        }

        /// <summary>
        /// Grava o novo preço MarkUp e a data do reajuste nos itens, numa transação.
        /// </summary>
        public void ReajustarPreco(AtualizaPrecoMarkUpModel model)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                List<ListaPrecoPecasMarkup> itens = CalculaNovosPrecos(model, transaction);
                DateTime dataReajuste = DateTime.Now;

                const string sql = @"UPDATE PEC_ITEM_ESTOQUE
                                        SET PRECO_MARKUP = :PrecoMarkup,
                                            DATA_PRECO_MARKUP = :DataPrecoMarkup
                                      WHERE EMPRESA = :Empresa
                                        AND ITEM_ESTOQUE = :ItemEstoque";

                foreach (ListaPrecoPecasMarkup item in itens)
                {
                    DbContext.Execute(sql, new
                    {
                        item.PrecoMarkup,
                        DataPrecoMarkup = dataReajuste,
                        model.Empresa,
                        item.ItemEstoque
                    }, transaction);
                }

                DbContext.FazCommit(transaction);
            }
            catch
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        private List<ListaPrecoPecasMarkup> CalculaNovosPrecos(AtualizaPrecoMarkUpModel model, IDbTransaction transaction)
        {
            List<GrupoSelecionado> grupos = LeGrupos(model.Grupos);
            if (grupos.Count == 0)
            {
                throw new BeltaroException("Selecione ao menos um grupo.");
            }

            List<int> codigosReajuste = LeIntervalos(model.Intervalores);
            if (codigosReajuste.Count == 0)
            {
                throw new BeltaroException("Selecione ao menos um intervalo de reajuste.");
            }

            List<PecReajusteMarkupModel> reajustes = DbContext.ObterLista<PecReajusteMarkupModel>(
                    @"SELECT EMPRESA empresa,
                             COD_REAJUSTE_MARKUP codReajusteMarkup,
                             VALOR1 valor1,
                             VALOR2 valor2,
                             PCT_REAJUSTE pctReajuste,
                             PRECO_BASE precoBase
                        FROM PEC_REAJUSTE_MARKUP
                       WHERE EMPRESA = :Empresa
                       ORDER BY COD_REAJUSTE_MARKUP, VALOR1", new { model.Empresa }, transaction)
                .Where(r => codigosReajuste.Contains(r.codReajusteMarkup))
                .ToList();

            List<PecArredondamentoPrecoMarkupModel> arredondamentos = DbContext.ObterLista<PecArredondamentoPrecoMarkupModel>(
                    @"SELECT EMPRESA empresa,
                             COD_ARREDONDA_MARKUP codArredondaMarkup,
                             VALOR1 valor1,
                             VALOR2 valor2,
                             ARREDONDA_PARA arredondaPara
                        FROM PEC_ARREDONDA_MARKUP
                       WHERE EMPRESA = :Empresa
                       ORDER BY COD_ARREDONDA_MARKUP", new { model.Empresa }, transaction);

            const string sqlItens = @"SELECT ITEM_ESTOQUE ItemEstoque,
                                             MARCA Marca,
                                             GRUPO Grupo,
                                             ITEM_ESTOQUE_PUB ItemEstoquePub,
                                             DES_ITEM_ESTOQUE DesItemEstoque,
                                             COALESCE(PRECO_PUBLICO_ATUAL, 0) PrecoPublicoAtual,
                                             COALESCE(PRECO_A_VISTA, 0) PrecoAVista,
                                             COALESCE(PRECO_GARANTIA, 0) PrecoGarantia,
                                             COALESCE(PRECO_MARKUP, 0) PrecoMarkup
                                        FROM PEC_ITEM_ESTOQUE
                                       WHERE EMPRESA = :Empresa
                                         AND GRUPO = :Grupo";
            const string filtroMarca = " AND MARCA = :Marca";

            List<ListaPrecoPecasMarkup> resultado = new List<ListaPrecoPecasMarkup>();
            foreach (GrupoSelecionado grupo in grupos)
            {
                string sql = sqlItens + (grupo.Marca != null ? filtroMarca : string.Empty) + " ORDER BY ITEM_ESTOQUE";
                List<ListaPrecoPecasMarkup> itens = DbContext.ObterLista<ListaPrecoPecasMarkup>(sql, new { model.Empresa, grupo.Grupo, grupo.Marca }, transaction);

                foreach (ListaPrecoPecasMarkup item in itens)
                {
                    decimal? novoPreco = CalculaPrecoMarkup(item.PrecoPublicoAtual, item.PrecoAVista, reajustes, arredondamentos);
                    if (novoPreco.HasValue)
                    {
                        item.PrecoMarkup = novoPreco.Value;
                        resultado.Add(item);
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Novo preço MarkUp: o primeiro reajuste cujo intervalo [valor1, valor2] contém o preço
        /// base (P = preço público, V = preço à vista) aplica o percentual sobre esse preço, e o
        /// resultado é arredondado pela faixa que o contém. Sem intervalo que contenha o preço
        /// base, ou com preço base zero, o item não é reajustado (null).
        /// </summary>
        public static decimal? CalculaPrecoMarkup(decimal precoPublico, decimal precoAVista,
                                                 IEnumerable<PecReajusteMarkupModel> reajustes,
                                                 IEnumerable<PecArredondamentoPrecoMarkupModel> arredondamentos)
        {
            foreach (PecReajusteMarkupModel reajuste in reajustes)
            {
                decimal precoBase = char.ToUpperInvariant(reajuste.precoBase) == 'V' ? precoAVista : precoPublico;
                if (precoBase <= 0 || precoBase < reajuste.valor1 || precoBase > reajuste.valor2)
                {
                    continue;
                }

                decimal novoPreco = Math.Round(precoBase * (1 + reajuste.pctReajuste / 100m), 2, MidpointRounding.AwayFromZero);
                return Arredonda(novoPreco, arredondamentos);
            }

            return null;
        }

        /// <summary>
        /// Arredonda o preço para cima, ao múltiplo de ArredondaPara da faixa [valor1, valor2] que
        /// contém o preço. Fora das faixas, ou com ArredondaPara vazio ou zero, fica como está.
        /// Exemplo: faixa 10 a 100 com ArredondaPara 0,50 leva 12,30 a 12,50.
        /// </summary>
        public static decimal Arredonda(decimal preco, IEnumerable<PecArredondamentoPrecoMarkupModel> arredondamentos)
        {
            PecArredondamentoPrecoMarkupModel faixa = arredondamentos?.FirstOrDefault(a =>
                (a.valor1 ?? decimal.MinValue) <= preco && preco <= (a.valor2 ?? decimal.MaxValue));

            if (faixa == null || faixa.arredondaPara.GetValueOrDefault() <= 0)
            {
                return preco;
            }

            decimal passo = faixa.arredondaPara.Value;
            return Math.Ceiling(preco / passo) * passo;
        }

        /// <summary>
        /// Grupo escolhido; Marca é null quando a seleção traz só o grupo.
        /// </summary>
        public class GrupoSelecionado
        {
            public string Marca { get; set; }
            public int Grupo { get; set; }
        }

        /// <summary>
        /// Lê a seleção de grupos: registros separados por espaços, vírgula ou ponto e vírgula, cada
        /// um "Marca-Grupo" ou só "Grupo". Registros sem grupo numérico são ignorados.
        /// </summary>
        public static List<GrupoSelecionado> LeGrupos(string grupos)
        {
            List<GrupoSelecionado> lista = new List<GrupoSelecionado>();
            if (string.IsNullOrWhiteSpace(grupos))
            {
                return lista;
            }

            foreach (string registro in grupos.Split(new[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] campos = registro.Split('-');
                string textoGrupo = campos[campos.Length - 1].Trim();
                if (!int.TryParse(textoGrupo, NumberStyles.Integer, CultureInfo.InvariantCulture, out int grupo))
                {
                    continue;
                }

                string marca = campos.Length > 1 ? string.Join("-", campos.Take(campos.Length - 1)).Trim() : null;
                if (!lista.Any(g => g.Grupo == grupo && g.Marca == marca))
                {
                    lista.Add(new GrupoSelecionado { Marca = string.IsNullOrEmpty(marca) ? null : marca, Grupo = grupo });
                }
            }

            return lista;
        }

        /// <summary>
        /// Lê a seleção de intervalos: códigos de reajuste separados por vírgula, ponto e vírgula ou
        /// espaços; cada registro pode trazer as demais colunas após "-", e só o código conta.
        /// </summary>
        public static List<int> LeIntervalos(string intervalos)
        {
            List<int> codigos = new List<int>();
            if (string.IsNullOrWhiteSpace(intervalos))
            {
                return codigos;
            }

            foreach (string registro in intervalos.Split(new[] { ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string codigo = registro.Split('-')[0].Trim();
                if (int.TryParse(codigo, NumberStyles.Integer, CultureInfo.InvariantCulture, out int valor) && !codigos.Contains(valor))
                {
                    codigos.Add(valor);
                }
            }

            return codigos;
        }
    }
}
