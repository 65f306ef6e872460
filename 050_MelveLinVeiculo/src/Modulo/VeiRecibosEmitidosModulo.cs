/*
 * Lists, reads and deletes financial receipts issued for vehicle proposal payments.
 * SqlConsultaRecibosEmitidos builds a query rooted on FIN_RECIBO, and ConsultaRecibosEmitidos and
 * ConsultaReciboEmitido add AND conditions to it. Both readers throw
 * BeltaroParametrosRequestInvalidos when nothing matches. ExcluiReciboEmitido loads one receipt
 * through ConsultaReciboEmitido and refuses when titles are already present. Otherwise, within one
 * transaction, it detaches the payment from the receipt and deletes the FIN_RECIBO row.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiRecibosEmitidosModulo : BaseModulo
    {
        /// <summary>
        /// Puts sqlConsulta after the company filter and before ORDER BY REC.RECIBO, so each
        /// fragment must start with AND. The WHERE test on REC.EMPRESA discards rows that have no
        /// receipt, so every returned row has one. TituloRecibo and TituloRecebido both read
        /// REC.TITULO, while Titulo is the payment's title. ValPago treats a missing cash or check
        /// amount as 0, and Modelo prefers the stock vehicle over the proposal vehicle.
        /// </summary>
        public string SqlConsultaRecibosEmitidos(string sqlConsulta)
        {
            var retorno = $@"SELECT
	                    REC.EMPRESA,
	                    REC.REVENDA,
	                    PRO.PROPOSTA Proposta,
	                    PRO.VEICULO Veiculo,
	                    COALESCE(VV.MODELO,
	                    VPV.MODELO) Modelo,
	                    COALESCE(VV.NOVO_USADO,
	                    VPV.NOVO_USADO) NovoUsado,
	                    VM.DES_MODELO DescricaoModelo,
	                    PRO.SITUACAO Situacao,
	                    PRO.DTA_EMISSAO DtaEmissao,
	                    PAG.NEGOCIACAO Negociacao,
	                    PAG.NUMERO_PAGAMENTO NumeroPagamento,
	                    PAG.CONDICAO Condicao,
	                    PAG.IDENTIFICACAO Identificacao,
	                    PAG.VAL_PAGAMENTO ValPagamento,
	                    FT.STATUS Status,
	                    FT.VAL_TITULO ValTitulo,
	                    (COALESCE(REC.VAL_DINHEIRO,
	                    0) + COALESCE(REC.VAL_CHEQUE,
	                    0)) ValPago,
	                    PAG.DTA_VENCIMENTO DtaVencimento,
	                    PAG.DES_PAGAMENTO DesPagamento,
	                    PAG.SITUACAO SituacaoPag,
	                    PAG.TITULO Titulo,
	                    PAG.TIPO Tipo,
	                    PAG.CLIENTE ClienteTitulo,
	                    FC.NOME NomeClienteTitulo,
	                    PAG.RECIBO Recibo,
	                    CON.DEPARTAMENTO Departamento,
	                    CLI.NOME NomeCliente,
	                    CLI.DDD_TELEFONE DddTelefone,
	                    CLI.TELEFONE Telefone,
	                    CLI.RAMAL Ramal,
	                    CLI.CELULAR Celular,
	                    CLI.CLIENTE Cliente,
	                    VEN.NOME NomeVendedor,
	                    REC.DTA_RECIBO DtaRecibo,
	                    REC.VAL_DINHEIRO ValDinheiro,
	                    REC.CLIENTE ClienteRecibo,
	                    REC.OBSERVACAO Observacao,
	                    REC.VAL_CHEQUE ValCheque,
	                    REC.TITULO TituloRecibo,
	                    REC.TITULO TituloRecebido,
	                    REC.USUARIO UsuarioRecibo,
	                    CLR.NOME NomeClienteRecibo
                    FROM
	                    FIN_RECIBO REC
                    RIGHT JOIN CAC_CONTATO CON ON
	                    CON.EMPRESA = REC.EMPRESA
	                    AND CON.REVENDA = REC.REVENDA
	                    AND CON.CLIENTE = REC.CLIENTE
                    RIGHT JOIN FAT_CLIENTE CLI ON
	                    CLI.EMPRESA_ORIGEM = REC.EMPRESA
	                    AND CLI.REVENDA_ORIGEM = REC.REVENDA
	                    AND CLI.CLIENTE = REC.CLIENTE
                    RIGHT JOIN VEI_PAGAMENTO PAG ON
	                    PAG.EMPRESA = REC.EMPRESA
	                    AND PAG.REVENDA = REC.REVENDA
	                    AND PAG.RECIBO = REC.RECIBO
                    RIGHT JOIN VEI_PROPOSTA PRO ON
	                    PRO.EMPRESA = REC.EMPRESA
	                    AND PRO.REVENDA = REC.REVENDA
	                    AND PRO.CONTATO = CON.CONTATO
	                    AND PRO.PROPOSTA = PAG.PROPOSTA
	                    AND PRO.NEGOCIACAO_FINAL = PAG.NEGOCIACAO
                    RIGHT JOIN FAT_VENDEDOR VEN ON
	                    VEN.EMPRESA = REC.EMPRESA
	                    AND VEN.REVENDA = REC.REVENDA
	                    AND VEN.VENDEDOR = PRO.VENDEDOR
                    RIGHT JOIN FAT_CLIENTE CLR ON
	                    CLR.EMPRESA_ORIGEM = REC.EMPRESA
	                    AND CLR.REVENDA_ORIGEM = REC.REVENDA
	                    AND CLR.CLIENTE = REC.CLIENTE
                    LEFT JOIN FIN_TITULO FT ON
	                    FT.EMPRESA = REC.EMPRESA
	                    AND FT.REVENDA = REC.REVENDA
	                    AND FT.TITULO = PAG.TITULO
	                    AND FT.CLIENTE = PAG.CLIENTE
	                    AND FT.TIPO = PAG.TIPO
                    LEFT JOIN FAT_CLIENTE FC ON
	                    FC.EMPRESA_ORIGEM = REC.EMPRESA
	                    AND FC.REVENDA_ORIGEM = REC.REVENDA
	                    AND FC.CLIENTE = PAG.CLIENTE
                    LEFT JOIN VEI_VEICULO VV ON
	                    VV.EMPRESA = REC.EMPRESA
	                    AND VV.VEICULO = PRO.VEICULO
                    LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON
	                    VPV.EMPRESA = REC.EMPRESA
	                    AND VPV.REVENDA = REC.REVENDA
	                    AND VPV.PROPOSTA = PRO.PROPOSTA
                    LEFT JOIN VEI_MODELO VM ON
	                    VM.EMPRESA = REC.EMPRESA
	                    AND VM.MODELO = COALESCE(VV.MODELO,
	                    VPV.MODELO)
                    WHERE
	                    REC.EMPRESA = :Empresa{sqlConsulta} ORDER BY REC.RECIBO";

            return retorno;
        }

        /// <summary>
        /// Obter lista de recibos emitidos
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public List<VeiRecibosEmitidosModel> ConsultaRecibosEmitidos(VeiParametrosRecibosEmitidosModel parametros)
        {
            var where = "";

            // Requires at least one of receipt number, receipt client name or a date; there is no
            // department filter here. parametros must also carry Empresa for the fixed company
            // condition.
            if (!parametros.Recibo.HasValue && string.IsNullOrEmpty(parametros.ClienteRecibo) && !parametros.DataInicial.HasValue && !parametros.DataFinal.HasValue)
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

            if (parametros.Recibo.HasValue)
                where += " AND PAG.RECIBO = :Recibo";

            if (!string.IsNullOrEmpty(parametros.ClienteRecibo))
                where += " AND CLR.NOME LIKE CONCAT(:ClienteRecibo, '%')";

            // These are the same three exclusive date branches as in the proposal search, but
            // applied to the receipt date. A start date alone gives >=, an end date alone gives
            // <=, and both give an inclusive BETWEEN.
            if (parametros.DataInicial.HasValue && !parametros.DataFinal.HasValue)
                where += " AND REC.DTA_RECIBO >= :DataInicial";

            if (!parametros.DataInicial.HasValue && parametros.DataFinal.HasValue)
                where += " AND REC.DTA_RECIBO <= :DataFinal";

            if (parametros.DataInicial.HasValue && parametros.DataFinal.HasValue)
                where += " AND REC.DTA_RECIBO BETWEEN :DataInicial AND :DataFinal";

            var sql = SqlConsultaRecibosEmitidos(where);

            var lista = DbContext.ObterLista<VeiRecibosEmitidosModel>(sql, parametros);

            // A null result and an empty list are both reported as not found.
            if (lista == null || lista.Count == 0)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return lista;
        }

        /// <summary>
        /// Obter registro de recibo emitido
        /// </summary>
        /// <param name="recibo"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public VeiRecibosEmitidosModel ConsultaReciboEmitido(int empresa, int revenda, int recibo)
        {
            // Adds branch and receipt number to the company filter. The number is matched on the
            // payment's link column, which the join ties to REC.RECIBO.
            var where = @"	AND REC.REVENDA = :Revenda
									AND PAG.RECIBO = :Recibo";

            var sql = SqlConsultaRecibosEmitidos(where);

            // The parameter object is built inline, so its three property names must match the
            // placeholders in the query.
            var registro = DbContext.Obter<VeiRecibosEmitidosModel>(sql, new { Empresa = empresa, Revenda = revenda, Recibo = recibo });

            if (registro == null)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return registro;
        }

        /// <summary>
        /// Exclui um recibo emitido
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="recibo"></param>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        /// <exception cref="Exception"></exception>
        public void ExcluiReciboEmitido(int empresa, int revenda, int recibo)
        {
            // A receipt that is not found throws here, before any transaction is opened.
            var registro = ConsultaReciboEmitido(empresa, revenda, recibo);

            // Deletion is blocked only when both Titulo (the payment's title) and TituloRecebido
            // (REC.TITULO) hold values. If either is null, deletion goes ahead.
            if (registro.Titulo.HasValue && registro.TituloRecebido.HasValue)
                throw new BeltaroParametrosRequestInvalidos("Não foi possível excluir o registro solicitado. O [Titulo] e [TituloRecebido] já contém valor.");

            // Both writes share one transaction; any failure rolls back and is rethrown.
            var transacao = DbContext.IniciaTransacao();

            try
            {
                // Passing null clears the payment's receipt link before the FIN_RECIBO row is
                // deleted, so after commit the payment no longer points at the removed receipt.
                new VeiPagamentoModulo(DbContext).PutVeiPagamentoRecibo(registro.Empresa, registro.Revenda, registro.Proposta, registro.Negociacao, registro.NumeroPagamento, null, transacao);

                new FinReciboModulo(DbContext).DeleteFinRecibo(empresa, revenda, recibo, transacao);

                DbContext.CommitTransaction(transacao);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transacao);

                throw;
            }
        }
    }
}
