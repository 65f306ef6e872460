/*
 * Reads vehicle-proposal payment rows joined with their financial receipts, and records a receipt
 * against one payment. SqlReciboProposta builds one shared SELECT. ObterListaReciboProposta adds
 * AND conditions to it for filtered lists, and ObterReciboProposta adds them to fetch a single
 * payment keyed by proposal, negotiation and payment number. AlterarReciboProposta loads that
 * single row, validates the posted date and amounts, and may demand a confirmation. It then writes
 * the FIN_RECIBO row through FinReciboModulo and links the payment to it through
 * VeiPagamentoModulo, both inside one transaction. Both readers throw
 * BeltaroParametrosRequestInvalidos rather than return an empty result.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Uses the DbContext inherited from BaseModulo and holds no state of its own, so each call
    /// runs against that context.
    /// </summary>
    public class VeiReciboPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the shared query with sqlConsulta inserted right after the situation filter and
        /// before ORDER BY, so each fragment must start with AND and may only use placeholders the
        /// bound object supplies. :Empresa and :Revenda are required in every case, and rows come
        /// ordered by proposal, then payment number.
        /// </summary>
        private string SqlReciboProposta(string sqlConsulta)
        {
            // Inner joins keep only payments of the proposal's final negotiation that have a
            // contact, negotiation, seller and client; receipt, title, vehicle and model are left
            // joins and may come back null. Pago is 'S' when the title status is 'PT' or the
            // payment already carries a receipt, otherwise null. ValPago counts a missing cash or
            // check amount as 0, e.g. 150 cash and no check gives 150. ClienteRecibo and
            // NomeClienteRecibo fall back to the proposal's client, and Modelo prefers the stock
            // vehicle over the proposal vehicle.
            var retorno = $@"SELECT
						PRO.EMPRESA Empresa,
						PRO.REVENDA Revenda,
						PRO.PROPOSTA Proposta,
						PRO.VEICULO Veiculo,
						PRO.SITUACAO Situacao,
						PRO.DTA_EMISSAO DtaEmissao,
						PAG.NEGOCIACAO Negociacao,
						PAG.NUMERO_PAGAMENTO NumeroPagamento,
						PAG.CONDICAO Condicao,
						PAG.IDENTIFICACAO Identificacao,
						PAG.VAL_PAGAMENTO ValPagamento,
						PAG.DTA_VENCIMENTO DtaVencimento,
						PAG.DES_PAGAMENTO DesPagamento,
						PAG.SITUACAO SituacaoPag,
						PAG.TITULO Titulo,
						PAG.TIPO Tipo,
						PAG.CLIENTE ClienteTitulo,
						PAG.RECIBO Recibo,
						CON.DEPARTAMENTO Departamento,
						CLI.NOME NomeCliente,
						CLI.DDD_TELEFONE DDDTelefone,
						CLI.TELEFONE Telefone,
						CLI.RAMAL Ramal,
						CLI.CELULAR Celular,
						CLI.CLIENTE Cliente,
						VEN.NOME NomeVendedor,
						NEG.APR_GERENCIAL AprGerencial,
						NEG.APR_FINANCEIRA AprFinanceira,		
						REC.DTA_RECIBO DtaRecibo,
						REC.VAL_DINHEIRO ValDinheiro,
						REC.VAL_CHEQUE ValCheque,
						COALESCE(REC.CLIENTE_RECIBO,
						CLI.CLIENTE) ClienteRecibo,
						COALESCE(CLIR.NOME,
						CLI.NOME) NomeClienteRecibo,
						REC.USUARIO UsuarioRecibo,
						REC.OBSERVACAO Observacao,
						FT.STATUS Status,
						FT.VAL_TITULO ValTitulo,
						CLIT.NOME NomeClienteTitulo,
						(CASE
							WHEN FT.STATUS = 'PT' THEN 'S'
							WHEN PAG.RECIBO IS NOT NULL THEN 'S'
							ELSE NULL
						END) Pago,
						(COALESCE(REC.VAL_DINHEIRO,
						0) + COALESCE(REC.VAL_CHEQUE,
						0)) ValPago,
						COALESCE(VV.MODELO,
						VPV.MODELO) Modelo,
						COALESCE(VV.NOVO_USADO,
						VPV.NOVO_USADO) NovoUsado,
						VM.DES_MODELO DesModelo
                    FROM
	                    VEI_PROPOSTA PRO
                    INNER JOIN VEI_PAGAMENTO PAG ON
	                    PAG.EMPRESA = PRO.EMPRESA
	                    AND PAG.REVENDA = PRO.REVENDA
	                    AND PAG.PROPOSTA = PRO.PROPOSTA
	                    AND PAG.NEGOCIACAO = PRO.NEGOCIACAO_FINAL
                    INNER JOIN CAC_CONTATO CON ON
	                    CON.EMPRESA = PRO.EMPRESA
	                    AND CON.REVENDA = PRO.REVENDA
	                    AND CON.CONTATO = PRO.CONTATO
                    INNER JOIN VEI_NEGOCIACAO NEG ON
	                    NEG.EMPRESA = PRO.EMPRESA
	                    AND NEG.REVENDA = PRO.REVENDA
	                    AND NEG.PROPOSTA = PRO.PROPOSTA
	                    AND NEG.NEGOCIACAO = PRO.NEGOCIACAO_FINAL
                    INNER JOIN FAT_VENDEDOR VEN ON
	                    VEN.EMPRESA = PRO.EMPRESA
	                    AND VEN.REVENDA = PRO.REVENDA
	                    AND VEN.VENDEDOR = PRO.VENDEDOR
                    INNER JOIN FAT_CLIENTE CLI ON CLI.CLIENTE = CON.CLIENTE
                    LEFT JOIN FIN_RECIBO REC ON
	                    REC.EMPRESA = PRO.EMPRESA
	                    AND REC.REVENDA = PRO.REVENDA
	                    AND REC.RECIBO = PAG.RECIBO
                    LEFT JOIN FAT_CLIENTE CLIR ON
	                    CLIR.EMPRESA_ORIGEM = PRO.EMPRESA
	                    AND CLIR.REVENDA_ORIGEM = PRO.REVENDA
	                    AND CLIR.CLIENTE = REC.CLIENTE_RECIBO
                    LEFT JOIN FIN_TITULO FT ON
	                    FT.EMPRESA = PRO.EMPRESA
	                    AND FT.REVENDA = PRO.REVENDA
	                    AND FT.TITULO = PAG.TITULO
	                    AND FT.CLIENTE = PAG.CLIENTE
	                    AND FT.TIPO = PAG.TIPO
	                    AND FT.DUPLICATA = PAG.DUPLICATA
                    LEFT JOIN FAT_CLIENTE CLIT ON
	                    CLIT.EMPRESA_ORIGEM = PRO.EMPRESA
	                    AND CLIT.REVENDA_ORIGEM = PRO.REVENDA
	                    AND CLIT.CLIENTE = PAG.CLIENTE
                    LEFT JOIN VEI_VEICULO VV ON
	                    VV.EMPRESA = PRO.EMPRESA
	                    AND VV.VEICULO = PRO.VEICULO
                    LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON
	                    VPV.EMPRESA = PRO.EMPRESA
	                    AND VPV.REVENDA = PRO.REVENDA
	                    AND VPV.PROPOSTA = PRO.PROPOSTA
                    LEFT JOIN VEI_MODELO VM ON
	                    VM.EMPRESA = PRO.EMPRESA
	                    AND VM.MODELO = COALESCE(VV.MODELO,
	                    VPV.MODELO)
					WHERE
						PRO.EMPRESA = :Empresa
						AND PRO.REVENDA = :Revenda
						AND PRO.SITUACAO IN ('2', '5', '7', '9'){sqlConsulta} ORDER BY
							PAG.PROPOSTA,
							PAG.NUMERO_PAGAMENTO";

            return retorno;
        }

        /// <summary>
        /// Obter lista de recibos da proposta
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public List<VeiReciboPropostaModel> ObterListaReciboProposta(VeiParametrosReciboPropostaModel parametros)
        {
            var where = "";

            // The nested ifs throw only when every filter is absent: no proposal, empty name, no
            // start date, no end date and a blank department. A name made of spaces counts as
            // filled here, because IsNullOrEmpty is used for it.
            if (!parametros.Proposta.HasValue && string.IsNullOrEmpty(parametros.NomeCliente))
                if (!parametros.DataInicial.HasValue)
                    if (!parametros.DataFinal.HasValue && string.IsNullOrWhiteSpace(parametros.Departamento))
                        throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

            if (parametros.Proposta.HasValue)
                where += " AND PRO.PROPOSTA = :Proposta";

            if (!string.IsNullOrEmpty(parametros.NomeCliente))
                where += " AND UPPER(CLI.NOME) LIKE CONCAT(UPPER(:NomeCliente), '%')";

            // The three date branches are exclusive. A start date alone gives an open-ended >=, an
            // end date alone gives <=, and both give an inclusive BETWEEN on the due date.
            if (parametros.DataInicial.HasValue && !parametros.DataFinal.HasValue)
                where += " AND PAG.DTA_VENCIMENTO >= :DataInicial";

            if (!parametros.DataInicial.HasValue && parametros.DataFinal.HasValue)
                where += " AND PAG.DTA_VENCIMENTO <= :DataFinal";

            if (parametros.DataInicial.HasValue && parametros.DataFinal.HasValue)
                where += " AND PAG.DTA_VENCIMENTO BETWEEN :DataInicial AND :DataFinal";

            if (!string.IsNullOrWhiteSpace(parametros.Departamento))
                where += " AND CON.DEPARTAMENTO IN (" + CNPUtils.SQLHigenizaInParametroInt(parametros.Departamento, "Departamento") + ")";

            var sql = SqlReciboProposta(where);

            // parametros is bound as a whole, so besides the filters it must also carry the
            // Empresa and Revenda that the fixed conditions use.
            var lista = DbContext.ObterLista<VeiReciboPropostaModel>(sql, parametros);

            // An empty result is turned into an error, so callers get an exception instead of an
            // empty list.
            if (!lista.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return lista;
        }

        /// <summary>
        /// Obter registro de recibo da proposta
        /// </summary>
        /// <param name="identificador"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public VeiReciboPropostaModel ObterReciboProposta(VeiIdentificadorReciboPropostaModel identificador)
        {
            // Narrows the shared query to one payment; Empresa and Revenda are read from the
            // identifier together with these three keys.
            var where = $@"	AND PRO.PROPOSTA = :Proposta
                                   	AND PAG.NEGOCIACAO = :Negociacao
	                                AND PAG.NUMERO_PAGAMENTO = :NumeroPagamento";

            var sql = SqlReciboProposta(where);

            var registro = DbContext.Obter<VeiReciboPropostaModel>(sql, identificador);

            if (registro == null)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return registro;
        }

        /// <summary>
        /// Alterar dados do recibo da proposta
        /// </summary>
        /// <param name="postReciboProposta"></param>
        /// <param name="usuario"></param>
        /// <exception cref="Exception"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public void AlterarReciboProposta(VeiPostReciboPropostaModel postReciboProposta, int usuario)
        {
            // Collects the label of each invalid field followed by a comma, so every problem is
            // reported in one message after CNPUtils.FiltroVirgula is applied to the text.
            string camposInvalidos = "";

            var valPago = postReciboProposta.ValDinheiro + postReciboProposta.ValCheque;

            // The posted model doubles as the lookup key. A missing payment row throws here,
            // before any field validation runs.
            var reciboProposta = ObterReciboProposta(postReciboProposta);

            if (!postReciboProposta.DtaRecibo.HasValue)
                camposInvalidos += " Data Recibo,";

            // A zero total flags both amount fields together, e.g. 0 cash plus 0 check.
            if (valPago == decimal.Zero)
                camposInvalidos += " Pagto em Dinheiro, Pagto em Cheque,";

            if (!string.IsNullOrWhiteSpace(camposInvalidos))
                throw new BeltaroParametrosRequestInvalidos("Campos Inconsistentes: " + CNPUtils.FiltroVirgula(camposInvalidos));
            
            // Example: 300 cash plus 200 check gives 500 against a ValPagamento of 600. Unless
            // ConfirmaTotalPagoDiferentePagar is set, the method stops with a BeltaroException
            // carrying status 208 and a yes/no question, and the request must come back with the
            // flag set to proceed. Nothing has been written yet at this point.
            if (valPago != reciboProposta.ValPagamento && !postReciboProposta.ConfirmaTotalPagoDiferentePagar)
            {
                var dialogConfirmacao = ConfiguracoesComunsDeDialogo
                    .PerguntaSimNao("Total do valor pago diferente do valor a pagar.\r\n Confirma?");

                throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: 208, confirmationDialogResult: dialogConfirmacao);
            }

            // A payment without a receipt number gets the next FIN_RECIBO.RECIBO number from
            // FuncoesGerais. This number is taken before the transaction opens.
            if(!reciboProposta.Recibo.HasValue)
                reciboProposta.Recibo = new FuncoesGerais().BuscaProximoNumero(reciboProposta.Empresa, reciboProposta.Revenda,
                    "FIN_RECIBO", "RECIBO");

            // Falls back to the proposal's client when the row has no receipt client.
            if (!reciboProposta.ClienteRecibo.HasValue)
                reciboProposta.ClienteRecibo = reciboProposta.Cliente;

            reciboProposta.UsuarioRecibo = usuario;

            // The receipt write and the payment link run in this one transaction, so they succeed
            // or fail together; any exception rolls back and is rethrown.
            var transacao = DbContext.IniciaTransacao();

            try
            {
                var finReciboModulo = new FinReciboModulo(DbContext);
                var recibo = finReciboModulo.ObterFinRecibo(reciboProposta.Empresa, reciboProposta.Revenda, reciboProposta.Recibo.Value, transacao);

                // insert is true when a FIN_RECIBO row already exists for this number, and in that
                // case the existing row is altered. Otherwise a new model gets its key fields set
                // and is inserted.
                bool insert = recibo != null;

                recibo ??= new FinReciboModel();

                // Both paths overwrite the same fields. Date, amounts and observation come from
                // the post; client and user come from the loaded row.
                recibo.Cliente = reciboProposta.ClienteRecibo.Value;
                recibo.Usuario = reciboProposta.UsuarioRecibo;
                recibo.DtaRecibo = postReciboProposta.DtaRecibo.Value;
                recibo.ValDinheiro = postReciboProposta.ValDinheiro;
                recibo.ValCheque = postReciboProposta.ValCheque;
                recibo.Observacao = postReciboProposta.Observacao;

                if (!insert)
                {
                    recibo.Empresa = reciboProposta.Empresa;
                    recibo.Revenda = reciboProposta.Revenda;
                    recibo.Recibo = reciboProposta.Recibo.Value;

                    finReciboModulo.InserirFinRecibo(recibo, transacao);
                }
                else
                    finReciboModulo.AlterarFinRecibo(recibo, transacao);
                
                // Stores the receipt number on the payment, which makes Pago 'S' and lets the
                // shared query join the receipt on later reads.
                new VeiPagamentoModulo(DbContext).PutVeiPagamentoRecibo(reciboProposta.Empresa, reciboProposta.Revenda, reciboProposta.Proposta, reciboProposta.Negociacao, reciboProposta.NumeroPagamento, reciboProposta.Recibo, transacao);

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
