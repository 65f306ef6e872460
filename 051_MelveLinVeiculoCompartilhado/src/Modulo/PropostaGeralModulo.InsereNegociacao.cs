/*
 * Holds negotiation and accessory data access for vehicle proposals, plus a rule that labels where
 * a vehicle record came from. Each method builds a parameterised SQL string and hands it to the
 * shared DbContext from the base module, with values supplied by a model or an anonymous object.
 * Negotiation inserts are written straight from the caller's model after its date is cut to
 * midnight. The origin label is worked out from a fixed sequence of lookups, where later matches
 * replace earlier ones.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        #region Propostas

        /// <summary>
        /// Insere os dados de negociação.
        /// </summary>
        public void InsertNegociacao(VeiNegociacaoModel dados)
        {
            // Drops the time of day so only the calendar date is stored; for example 14:35:10 on a
            // given day becomes 00:00:00 of that same day. The change is made on the caller's
            // object, so it keeps the truncated value after the call, and the rebuilt DateTime
            // takes the default Unspecified kind.
            dados.DtaNegociacao = new DateTime(dados.DtaNegociacao.Year, dados.DtaNegociacao.Month, dados.DtaNegociacao.Day, 00, 00, 00);

            // The placeholders are named after VeiNegociacaoModel properties, and dados itself is
            // passed as the parameter object, so renaming a property means renaming its
            // placeholder too.
            string query = @"insert into VEI_NEGOCIACAO
                         (EMPRESA,
                        REVENDA,
                        PROPOSTA,
                        NEGOCIACAO,
                        FINANCEIRA,
                        VAL_VEICULO,
                        APR_FINANCIAMENTO,
                        APR_GERENCIAL,
                        APR_FINANCEIRA,
                        STATUS, 
                        DTA_NEGOCIACAO,
                        VAL_FRETE,
                        VAL_SEGURO,
                        QTD_PARCELAS,
                        VAL_FINANCIADO,
                        VAL_PARCELAS,
                        ALIENACAO,
                        BASE_SUBST_TRIBUT,
                        VALOR_SUBST_TRIBUT,
                        VAL_RETORNO_FINANC,
                        VAL_OUTROS_RET_FIN,
                        VAL_COMISSAO_FIN,
                        VAL_RET_TAC_FIN,
                        VAL_PLUS_FIN,
                        VAL_SEGURO_FIN,
                        FATOR_PARCELA,
                        CODIGO, 
                        COD_TABELA_FIN, 
                        SOMA_ICMS_RETIDO_NOTA, 
                        VAL_PIS_SUBST_TRIBUTARIA, 
                        VAL_COFINS_SUBST_TRIBUTA, 
                        VAL_BASE_PCC, 
                        VAL_CSLL, 
                        ICMSDESONERADO_DESCONTADONOTA)
                        values
                        (
                        :Empresa,
                        :Revenda,
                        :Proposta,
                        :Negociacao,
                        :Financeira,
                        :ValVeiculo,
                        :AprFinanciamento,
                        :AprGerencial,
                        :AprFinanceira,
                        :Status,
                        :DtaNegociacao,
                        :ValFrete,
                        :ValSeguro,
                        :QtdParcelas,
                        :ValFinanciado,
                        :ValParcelas,
                        :Alienacao,
                        :BaseSubstTribut,
                        :ValorSubstTribut,
                        :ValRetornoFinanc,
                        :ValOutrosRetFin,
                        :ValComissaoFin,
                        :ValRetTacFin,
                        :ValPlusFin,
                        :ValSeguroFin,
                        :FatorParcela,
                        :Codigo,
                        :CodTabelaFin,
                        :SomaIcmsRetidoNota,
                        :ValPisSubstTributaria,
                        :ValCofinsSubstTributa,
                        :ValBasePcc,
                        :ValCsll,
                        :IcmsdesoneradoDescontadonota)";
            {

                // Any failure from the insert becomes one BeltaroException with a fixed message.
                // The underlying database exception is not passed along.
                try
                {
                    DbContext.Execute(query, dados);
                }
                catch
                {
                    throw new BeltaroException("Falha ao inserir negociação");
                }
            }
        }

        #endregion

        #region GetAcessorio

        /// <summary>
        /// Returns the accessory catalogue of one company sorted by description, with column
        /// aliases matching the GetAcessorioModel property names.
        /// </summary>
        public List<GetAcessorioModel> GetAcessorio(int empresa)
        {
            string query = @"select ACESSORIO Acessorio, DES_ACESSORIO DesAcessorio, VAL_ACESSORIO ValAcessorio
                        from VEI_ACESSORIO     
                        where EMPRESA = :empresa
                        order by DES_ACESSORIO";

            // The anonymous object's empresa property fills the :empresa placeholder.
            return DbContext.ObterLista<GetAcessorioModel>(query, new
            {
                empresa,
            });
        }

        #endregion

        #region Inicializa Código de Origem

        /// <summary>
        /// Builds an origin label from row lookups, treating any non-null ToDictionary result as a
        /// found row. A vehicle match sets "CADASTRO", but when Pedido is given the label is
        /// replaced by "PEDIDO", "AVALIACAO" or "OUTROS". For example, with Pedido 10 not found and
        /// Avaliacao 5 found, the result is "AVALIACAO" even if the vehicle exists. When Pedido is
        /// null the evaluation is never queried, and with no vehicle row the empty string is
        /// returned.
        /// </summary>
        public string InicializaCodOrigem(int Empresa, string Veiculo, int? Pedido, long? Avaliacao)
        {

            string codigoOrigem = "";

            if (DbContext.ToDictionary(@"SELECT  * FROM VEI_VEICULO where EMPRESA = :Empresa and VEICULO = :Veiculo", new { Empresa, Veiculo }) != null)
                codigoOrigem = "CADASTRO";

            if (Pedido != null)
            {
                if (DbContext.ToDictionary(@"select * from VEI_PEDIDO vp WHERE EMPRESA = :Empresa and PEDIDO = :Pedido", new { Empresa, Pedido }) != null)
                    codigoOrigem = "PEDIDO";
                else if (DbContext.ToDictionary(@"SELECT * FROM VEI_AVALIACAO WHERE EMPRESA = :Empresa AND AVALIACAO = :Avaliacao", new { Empresa, Avaliacao }) != null)
                    codigoOrigem = "AVALIACAO";
                else
                    codigoOrigem = "OUTROS";

            }

            return codigoOrigem;
        }

        #endregion
    }
}
