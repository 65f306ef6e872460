using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Estoque inicial do item na revenda em cada mês (PEC_ESTOQUEINICIAL, chave empresa,
    /// revenda, item, ano e mês): quantidade contábil, valor, quantidade de terceiros e os totais
    /// de ICMS retido. O fechamento de um mês grava o estoque inicial do mês seguinte.
    /// </summary>
    public class PecEstoqueInicialModulo : BaseModulo
    {
        private const string WhereChave = @"
             WHERE EMPRESA = :Empresa
               AND REVENDA = :Revenda
               AND ITEM_ESTOQUE = :ItemEstoque
               AND ANO = :Ano
               AND MES = :Mes";

        public PecEstoqueInicialModulo() : base()
        {
        }

        public PecEstoqueInicialModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Quantidade contábil e valor do estoque no início do mês; null quando não há registro.
        /// </summary>
        public SaldoInicialPecaModel ConsultaValorEQtdEstoque(int empresa, int revenda, int itemEstoque, int ano, int mes, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT ITEM_ESTOQUE ItemEstoque,
                                        COALESCE(VAL_ESTOQUE, 0) ValEstoque,
                                        COALESCE(QTD_CONTABIL, 0) QtdContabil
                                   FROM PEC_ESTOQUEINICIAL" + WhereChave;

            return DbContext.Obter<SaldoInicialPecaModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Ano = ano, Mes = mes }, transaction);
        }

        /// <summary>
        /// Valor total do estoque do item no início do mês; null quando não há registro.
        /// </summary>
        public decimal? ConsultaValorTotalEstoqueDiario(int empresa, int revenda, int ano, int mes, int itemEstoque, IDbTransaction transaction = null)
        {
            const string sql = "SELECT VAL_ESTOQUE FROM PEC_ESTOQUEINICIAL" + WhereChave;
            return DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Ano = ano, Mes = mes }, transaction);
        }

        /// <summary>
        /// Valor total do estoque no início do mês do item, ou de todos os itens da revenda quando
        /// o item é nulo; null quando não há registro.
        /// </summary>
        public decimal? ConsultaValorTotalEstoqueDiario(int empresa, int revenda, int ano, int mes, int? itemEstoque, IDbTransaction transaction = null)
        {
            if (itemEstoque.HasValue)
                return ConsultaValorTotalEstoqueDiario(empresa, revenda, ano, mes, itemEstoque.Value, transaction);

            const string sql = @"SELECT SUM(VAL_ESTOQUE) FROM PEC_ESTOQUEINICIAL
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ANO = :Ano
                                    AND MES = :Mes";
            return DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Ano = ano, Mes = mes }, transaction);
        }

        /// <summary>
        /// Quantidade de terceiros no início do mês; 0 sem registro.
        /// </summary>
        public double QtdTerceirosEstoqueInicial(int empresa, int revenda, int ano, int mes, int itemEstoque, IDbTransaction transaction = null)
        {
            const string sql = "SELECT COALESCE(QTD_TERCEIROS, 0) FROM PEC_ESTOQUEINICIAL" + WhereChave;
            return DbContext.ObterScalar<double?>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Ano = ano, Mes = mes }, transaction) ?? 0;
        }

        /// <summary>
        /// Grava a quantidade de terceiros do início do mês, criando o registro do mês quando ele
        /// ainda não existe.
        /// </summary>
        public void AlteraQtdTerceirosPecEstoqueinicial(int empresa, int revenda, int itemEstoque, int ano, int mes, double qtdTerceiros, IDbTransaction transaction = null)
        {
            var chave = new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Ano = ano, Mes = mes };
            CriaRegistroSeNaoExiste(chave, transaction);

            DbContext.Execute("UPDATE PEC_ESTOQUEINICIAL SET QTD_TERCEIROS = :QtdTerceiros" + WhereChave,
                new { QtdTerceiros = qtdTerceiros, chave.Empresa, chave.Revenda, chave.ItemEstoque, chave.Ano, chave.Mes }, transaction);
        }

        /// <summary>
        /// Grava a quantidade contábil e o valor apurados no fechamento como estoque inicial do
        /// mês informado (o seguinte ao apurado), criando o registro quando ele não existe.
        /// </summary>
        public void AtualizaPecasEstoqueInicial(int empresa, int revenda, int itemEstoque, int ano, int mes, double qtdContabil, double valEstoque, IDbTransaction transaction = null)
        {
            var chave = new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, Ano = ano, Mes = mes };
            CriaRegistroSeNaoExiste(chave, transaction);

            DbContext.Execute("UPDATE PEC_ESTOQUEINICIAL SET QTD_CONTABIL = :QtdContabil, VAL_ESTOQUE = :ValEstoque" + WhereChave,
                new
                {
                    QtdContabil = qtdContabil,
                    ValEstoque = Math.Round(valEstoque, 2, MidpointRounding.AwayFromZero),
                    chave.Empresa,
                    chave.Revenda,
                    chave.ItemEstoque,
                    chave.Ano,
                    chave.Mes
                }, transaction);
        }

        private void CriaRegistroSeNaoExiste(object chave, IDbTransaction transaction)
        {
            if (DbContext.ObterScalar<int>("SELECT COUNT(*) FROM PEC_ESTOQUEINICIAL" + WhereChave, chave, transaction) > 0)
            {
                return;
            }

            const string sql = @"INSERT INTO PEC_ESTOQUEINICIAL (EMPRESA, REVENDA, ITEM_ESTOQUE, ANO, MES, QTD_CONTABIL, VAL_ESTOQUE, QTD_TERCEIROS)
                                 VALUES (:Empresa, :Revenda, :ItemEstoque, :Ano, :Mes, 0, 0, 0)";
            DbContext.Execute(sql, chave, transaction);
        }

        #region ICMS retido

        /// <summary>
        /// Se o item tem estoque inicial no mês com ICMS retido informado.
        /// </summary>
        public bool ExisteIcmsRetido(PecEstoqueInicialRequestModel request, IDbTransaction transaction = null)
        {
            const string sql = "SELECT COUNT(*) FROM PEC_ESTOQUEINICIAL" + WhereChave + " AND VAL_ICMS_RETIDO IS NOT NULL";
            return DbContext.ObterScalar<int>(sql, ParametrosChave(request), transaction) > 0;
        }

        /// <summary>
        /// Totais de ICMS retido (valor e base) do estoque inicial do item no mês.
        /// </summary>
        public PecEstoqueInicialModel ObterICMSRetidoTotalAtual(PecEstoqueInicialRequestModel request, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                        REVENDA Revenda,
                                        ITEM_ESTOQUE ItemEstoque,
                                        ANO Ano,
                                        MES Mes,
                                        COALESCE(QTD_CONTABIL, 0) QtdContabil,
                                        COALESCE(VAL_ESTOQUE, 0) ValEstoque,
                                        COALESCE(VAL_ICMS_RETIDO, 0) ValIcmsRetido,
                                        COALESCE(BASE_ICMS_RETIDO, 0) BaseIcmsRetido
                                   FROM PEC_ESTOQUEINICIAL" + WhereChave;

            return DbContext.Obter<PecEstoqueInicialModel>(sql, ParametrosChave(request), transaction);
        }

        /// <summary>
        /// Consulta da tela de ICMS retido: os totais do item no mês; zerados quando não há
        /// registro.
        /// </summary>
        public PecEstoqueInicialModel ObterICMSRetidoTotal(PecEstoqueInicialRequestModel request)
        {
            return ObterICMSRetidoTotalAtual(request) ?? new PecEstoqueInicialModel();
        }

        /// <summary>
        /// Altera os totais de ICMS retido do estoque inicial do item no mês.
        /// </summary>
        public string AlterarIcmsRetido(SalvarICMSRetidoTotalRequestModel filtro, IDbTransaction transaction = null)
        {
            const string sql = "UPDATE PEC_ESTOQUEINICIAL SET VAL_ICMS_RETIDO = :ValIcmsRetido, BASE_ICMS_RETIDO = :BaseIcmsRetido" + WhereChave;
            int alterados = DbContext.Execute(sql, ParametrosIcms(filtro), transaction);
            return alterados > 0 ? "ICMS retido alterado com sucesso." : "Nenhum registro foi alterado.";
        }

        /// <summary>
        /// Inclui os totais de ICMS retido no estoque inicial do item no mês, criando o registro
        /// do mês quando ele não existe.
        /// </summary>
        public string InclusaoIcmsRetido(SalvarICMSRetidoTotalRequestModel filtro, IDbTransaction transaction = null)
        {
            var parametros = ParametrosIcms(filtro);
            CriaRegistroSeNaoExiste(new { parametros.Empresa, parametros.Revenda, parametros.ItemEstoque, parametros.Ano, parametros.Mes }, transaction);

            const string sql = "UPDATE PEC_ESTOQUEINICIAL SET VAL_ICMS_RETIDO = :ValIcmsRetido, BASE_ICMS_RETIDO = :BaseIcmsRetido" + WhereChave;
            DbContext.Execute(sql, parametros, transaction);
            return "ICMS retido incluído com sucesso.";
        }

        private static object ParametrosChave(PecEstoqueInicialRequestModel request)
        {
            return new { request.Empresa, request.Revenda, request.ItemEstoque, Ano = (int)request.Ano, Mes = (int)request.Mes };
        }

        private static ParametrosIcmsRetido ParametrosIcms(SalvarICMSRetidoTotalRequestModel filtro)
        {
            return new ParametrosIcmsRetido
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                ItemEstoque = Convert.ToInt32(filtro.ItemEstoque),
                Ano = Convert.ToInt32(filtro.Ano),
                Mes = Convert.ToInt32(filtro.Mes),
                ValIcmsRetido = Convert.ToDecimal(filtro.ValorICMSRetido),
                BaseIcmsRetido = Convert.ToDecimal(filtro.BaseICMSRetidoTotal)
            };
        }

        private class ParametrosIcmsRetido
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int ItemEstoque { get; set; }
            public int Ano { get; set; }
            public int Mes { get; set; }
            public decimal ValIcmsRetido { get; set; }
            public decimal BaseIcmsRetido { get; set; }
        }

        #endregion
    }
}
