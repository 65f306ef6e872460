/*
 * Copies a vehicle sales proposal a requested number of times inside one database transaction.
 * Before copying, it checks that the source is a saved direct-sale proposal with at least one
 * negotiation and a status that allows duplication. ValidacaoPergunta is the status gate:
 * BuscaSituacaoProposta reduces the proposal row to a one-character code, and only the open,
 * pending and approved codes pass. DuplicarClick repeats ValidaCampos and then, for each copy,
 * creates a new CRM contact and an automatic providence numbered by BuscaNovaProvidencia. It then
 * takes a new proposal number and copies the proposal header, negotiation, vehicle, options,
 * evaluation, accessory, payment, return and return-account rows under that number. Every write in
 * the loop shares the transaction opened by DbContext.IniciaTransacao, so a failure in any pass
 * rolls back all copies made by the call.
 */
using System;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Runs all its queries through DbContext from the base class and keeps no instance state of
    /// its own, so each call's data lives only in the passed models and in local variables.
    /// </summary>
    public class DuplicarPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Checks whether the proposal in stats may be duplicated and returns the user's answer in
        /// upper case. It never inspects what the answer says; DuplicarClick is where "S" is acted
        /// on. It throws BeltaroException from ValidaCampos, or when the status code is not one of
        /// the four allowed ones.
        /// </summary>
        public string ValidacaoPergunta(DuplicarPropostaModel stats, string resposta)
        {
            // situacao receives the one-character code from BuscaSituacaoProposta; desSituacao
            // exists only to fill the rejection message.
            var situacao = "";
            var desSituacao = "";
            // The answer is uppercased first, so the caller can compare it against "S" regardless
            // of case. A null resposta throws here, before any validation runs.
            var repost = resposta.ToUpper();

            // The field and negotiation checks run before the status is read. A zero proposal
            // number, a linked vehicle or a missing negotiation is therefore reported ahead of any
            // status problem.
            ValidaCampos(stats.Empresa, stats.Revenda, stats.Proposta, stats.Veiculo);
            situacao = BuscaSituacaoProposta(stats.Empresa, stats.Revenda, stats.Proposta);

            // Maps each known code to a readable label for the error text. "F" and "*" are
            // produced by BuscaSituacaoProposta itself, for a pending front-cash entry and for a
            // proposal row that was not found. A code not listed here, such as "3", leaves
            // desSituacao empty, and the message then shows "[]".
            switch (situacao)
            {
                case "0":
                    desSituacao = "Proposta Aberta";
                    break;
                case "1":
                    desSituacao = "Proposta Pendente de Aprovação";
                    break;
                case "2":
                    desSituacao = "Proposta Aprovada(Gerencial)";
                    break;
                case "5":
                    desSituacao = "Proposta Aprovada(Financeiro)";
                    break;
                case "7":
                    desSituacao = "Nota Fiscal Emitida";
                    break;
                case "8":
                    desSituacao = "Rejeitada";
                    break;
                case "9":
                    desSituacao = "Encerrada";
                    break;
                case "I":
                    desSituacao = "Interna";
                    break;
                case "*":
                    desSituacao = "Aberta";
                    break;
                case "F":
                    desSituacao = "Frente Vaixa";
                    break;
            }

            // Only codes "0", "1", "2" and "5" pass. For example, code "7" falls through and
            // throws with "[Nota Fiscal Emitida]". A front-cash "F" is rejected even when the
            // stored status on its own would have passed.
            if (situacao == "0" || situacao == "1" || situacao == "2" || situacao == "5")
            {
                return repost;
            }
            // Reached for every code outside the four allowed above, including "F", "*" and any
            // unmapped value.
            throw new BeltaroException("Proposta com situação [{0}].\r\nDuplicação cancelada.", desSituacao);
        }

        /// <summary>
        /// Preconditions shared by both public entry points, each failure throwing
        /// BeltaroException. A normal return means the proposal number is non-zero, the vehicle
        /// field is empty, and at least one VEI_NEGOCIACAO row exists for the key.
        /// </summary>
        private void ValidaCampos(int empresa, int revenda, int proposta, string veiculo)
        {
            // Zero is taken to mean the proposal has not been stored yet, so nothing can be copied
            // from it.
            if (proposta == 0)
            {
                throw new BeltaroException("Proposta não foi gravada.");
            }
            // Only proposals with an empty vehicle field count as direct sales; null and "" both
            // pass, and any other text rejects.
            if (!string.IsNullOrEmpty(veiculo))
            {
                throw new BeltaroException("Esta proposta não é de venda direta.");
            }

            // Counts the negotiation rows for the proposal, outside any transaction. DuplicarClick
            // later reads VEI_NEGOCIACAO and uses the result without a null check, relying on this
            // count being above zero.
            const string sql = @"SELECT COUNT(*) QTD_NEGOCIACAO FROM VEI_NEGOCIACAO
                                WHERE EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and PROPOSTA = :proposta";
            {
                // A count of 0 stops both validation and duplication with a "no negotiation"
                // error.
                if (DbContext.ObterScalar<int>(sql, new {empresa, revenda, proposta}) == 0)
                    throw new BeltaroException("Proposta não possui negociação.");
            }
        }

        /// <summary>
        /// Performs the duplication when resposta is "S" in any case, and returns a success
        /// message. Any other answer returns "" after validation, with nothing written.
        /// quantidadeCopias must be at least 1. stats is modified in place: its contact type,
        /// subtype and traffic origin are overwritten from the source contact and stay that way
        /// after the call.
        /// </summary>
        public string DuplicarClick(DuplicarClickModel stats,
                                    int quantidadeCopias,
                                    string resposta)
        {
            // adb supplies the dealership's TipoMarca, which is read once before the loop and only
            // used to choose the providence text.
            var adb = new GerRevendaModulo(stats.Empresa, stats.Revenda);
            // Used only for BuscaProximoNumeroTran, which issues the proposal number for each
            // copy.
            var produtividadeModulo = new FuncoesGerais();

            var i = 0;

            // Holds the contact created in the current pass; the providence insert and the copied
            // proposal header both refer to it.
            var novoContato = 0;

            // Providence number for the current pass's new contact, as given by
            // BuscaNovaProvidencia.
            var novaProvidencia = 0;

            // The new proposal number for the current pass, used as PROPOSTA in every table copied
            // below.
            var novoNegociacao = 0;

            // Contact form written on the providence, which may differ from the one used to create
            // the contact.
            var formaContato = 0;

            // Set to true once the transaction is opened and cleared by the catch; it alone
            // decides between commit and rollback.
            var retorno = false;

            // Reused for every statement in the pass. Each block assigns it fresh before
            // executing, so no text carries over from one table to the next.
            var sql = "";

            var situacao = "";

            // Read once, because the dealership does not change between copies.
            var tipoMarca = adb.TipoMarca;

            // Date literals are spliced into the SQL text rather than bound as parameters, so
            // CNPUtils must format them for the detected engine.
            var driver = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Uppercased so that "s" and "S" behave the same.
            var repost = resposta.ToUpper();

            // Validation runs even when the answer is not "S", so a negative answer on an invalid
            // proposal still throws.
            ValidaCampos(stats.Empresa, stats.Revenda, stats.Proposta, stats.Veiculo);

            if (repost == "S")
            {
                // Checked before the transaction starts, so a count of 0 or less throws without
                // opening anything.
                if (quantidadeCopias <= 0)
                {
                    throw new BeltaroException("Quantidade deve ser maior que 0");
                }

                retorno = true;

                // Every write in the loop receives conexao, so all copies commit or roll back
                // together. The transaction is finished through DbContext further down, not
                // through conexao itself.
                var conexao = DbContext.IniciaTransacao();

                // Built on the same DbContext; NovoContatoTran also receives conexao, so the new
                // contacts join the open transaction.
                var funcoesGeraisVeic = new FuncoesGeraisVeiculoModulo(DbContext);

                try
                {
                    i = 0;
                    // One pass per copy. A count of 3 produces three new contacts, three
                    // providences and three proposals, each with its own number.
                    while (i < quantidadeCopias)
                    {
                        // The source proposal's contact (stats.Contato) is read again on every
                        // pass. Its type, subtype, traffic origin and forwarded user seed the new
                        // contact.
                        var contatos = new CacContatoModulo();
                        var detalheContato = contatos.DadosContato(stats.Empresa, stats.Revenda, stats.Contato, null);
                        // Written into stats so that NovoContatoTran and later statements see
                        // them; the values remain in stats after the call.
                        stats.TipoContato = detalheContato.TipoContato;
                        stats.SubTipo = detalheContato.SubtipoContato;
                        stats.OrigemTrafego = (int)detalheContato.OrigemTrafego;
                        
                        // Creates a fresh CRM contact for this copy, passing the literals "A",
                        // "ATENDIMENTO VEICULO", "P" and "V" as they stand. The contact always
                        // uses stats.FormaContato, even when the automatic-login form below is
                        // set.
                        novoContato = funcoesGeraisVeic.NovoContatoTran(stats.Empresa, stats.Revenda, "A", "ATENDIMENTO VEICULO", "P", "V", stats.Departamento, stats.TipoContato, stats.SubTipo, stats.Usuario, detalheContato.UsuarioEncaminhado, stats.Cliente, stats.FormaContato, stats.OrigemTrafego, conexao: conexao);

                        // A positive automatic-login form overrides the normal form, but only on
                        // the providence. For example, FormaContatoLoginAutomatico 4 with
                        // FormaContato 2 writes FORMA_CONTATO 4 on the providence, while the
                        // contact keeps 2.
                        if (stats.FormaContatoLoginAutomatico > 0)
                        {
                            formaContato = stats.FormaContatoLoginAutomatico;
                        }
                        else
                        {
                            formaContato = stats.FormaContato;
                        }

                        // Vehicle wording by default; it is replaced only for the two machine
                        // brand types below.
                        var textoProvidencia = ("Abertura de proposta de venda de Veículos");

                        // Brand types "Q" and "T" switch the text to machines. Any other value,
                        // including null, keeps the vehicle text.
                        if (tipoMarca == "Q" || tipoMarca == "T")
                        {
                            textoProvidencia = "Abertura de proposta de venda de Máquinas";
                        }
                        // Numbered against the contact just created, and read through the same
                        // transaction, so the uncommitted contact's rows are visible to the query.
                        novaProvidencia = BuscaNovaProvidencia(stats.Empresa, stats.Revenda, novoContato, conexao);

                        #region Insere Providência automática e nova proposta
                        // Only :Empresa and :Revenda are bound from stats. The contact, providence
                        // number, user, form and text are spliced into the statement, and DataPSql
                        // formats stats.DataProcessamento for DTA_PROVIDENCIA. The same user fills
                        // both USUARIO and USUARIO_ENCAMINHADO.
                        sql = $@"INSERT INTO CAC_PROVIDENCIA
                        (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA, ATIVO_PASSIVO, USUARIO_ENCAMINHADO)
                        VALUES(:Empresa, :Revenda, {novoContato}, {novaProvidencia}, {stats.Usuario}, {formaContato}, 'C', 'N', {CNPUtils.DataPSql(stats.DataProcessamento, driver)}, 
                               'Providência Automática:  {textoProvidencia} .', 'P', {stats.Usuario})";

                        // stats is the parameter object here, which supplies the two bound keys.
                        DbContext.Execute(sql, stats, conexao);

                        // Next PROPOSTA number in VEI_PROPOSTA for the company and dealership.
                        // Despite the variable name, it becomes the copy's proposal number in
                        // every table below, while the source's negotiation numbers are kept
                        // unchanged.
                        novoNegociacao = produtividadeModulo.BuscaProximoNumeroTran(stats.Empresa, stats.Revenda, "VEI_PROPOSTA", "PROPOSTA", 1, "", 0, null);

                        // Rereads the source proposal by its key (stats.Proposta) within the
                        // transaction.
                        sql = @"SELECT * FROM VEI_PROPOSTA
                                        WHERE EMPRESA = :Empresa
                                          AND REVENDA = :Revenda
                                          AND PROPOSTA = :Proposta";

                        // The whole copy for this pass, including the loop counter increment at
                        // its end, sits inside this branch on the source proposal read.
                        if (!string.IsNullOrEmpty(DbContext.ToDictionary(sql, stats, conexao).ToString()))
                        {
                            // NEGOCIACAO_FINAL is read before the header is copied, because the
                            // copy is inserted with NULL in that column and only receives the
                            // value again after its negotiations exist.
                            sql = @"SELECT NEGOCIACAO_FINAL 
                                                                               FROM VEI_PROPOSTA 
                                                                              WHERE EMPRESA = :Empresa 
                                                                                AND REVENDA = :Revenda
                                                                                AND PROPOSTA = :Proposta";
                            // Read inside the transaction, on the source proposal's key.
                            var negociacaoFinal = DbContext.ExecuteScalar<int>(sql, stats, conexao);

                            // The copy gets the new number and the new contact. Its final
                            // negotiation and vehicle columns start as NULL. Its issue date is the
                            // processing date with no time part. CONTATO_ORIGINAL_RENNOTIA keeps the
                            // source proposal's contact. SITUACAO, observations, order and
                            // approval dates are taken from the source row unchanged.
                            sql = $@"INSERT INTO VEI_PROPOSTA (EMPRESA, REVENDA, PROPOSTA, VENDEDOR, NEGOCIACAO_FINAL, EMPRESA_VEICULO, VEICULO, CONTATO, DTA_EMISSAO, SITUACAO, OBSERVACAO, OBSERVACAO_INTERNA, PEDIDO, TIPO_VENDA,
                                                                PRIMEIRA_MOTO, MARCA_PRIMEIRA_MOTO, MODELO_MOTO_ANTERIOR, DTA_APROVACAO_GERENTE, DTA_APROVACAO_FINANCEIRO, CLIENTE_PROPRIETARIO, CLIENTE_RESPONSAVEL, CONTATO_ORIGINAL_RENNOTIA)
                                                    SELECT VP.EMPRESA, VP.REVENDA, {novoNegociacao}, VP.VENDEDOR, NULL, NULL, NULL, {novoContato}, {CNPUtils.DataHoraPSql(stats.DataProcessamento.Date, driver)},
                                                           VP.SITUACAO, VP.OBSERVACAO, VP.OBSERVACAO_INTERNA, VP.PEDIDO, VP.TIPO_VENDA, VP.PRIMEIRA_MOTO, VP.MARCA_PRIMEIRA_MOTO, VP.MODELO_MOTO_ANTERIOR,
                                                           VP.DTA_APROVACAO_GERENTE, VP.DTA_APROVACAO_FINANCEIRO, CLIENTE_PROPRIETARIO, CLIENTE_RESPONSAVEL, {stats.Contato}
                                                        FROM VEI_PROPOSTA VP
                                                        WHERE VP.EMPRESA = :Empresa
                                                          AND VP.REVENDA = :Revenda
                                                          AND VP.PROPOSTA = :Proposta";

                            // The INSERT ... SELECT copies the source header by key, so the new
                            // proposal row exists before any child row refers to the new number.
                            DbContext.Execute(sql, stats, conexao);

                            // The aliases map the columns onto VeiNegociacaoDuplicarModel
                            // properties, so the same object can be bound as the parameter source
                            // for the insert.
                            sql = @" SELECT EMPRESA Empresa,
					                            REVENDA Revenda,
					                            PROPOSTA Proposta,
					                            NEGOCIACAO Negociacao,
					                            FINANCEIRA Financeira,
					                            USU_FINANCIAMENTO UsuFinanciamento,
					                            USU_GERENCIAL UsuGerencial,
					                            VAL_VEICULO ValVeiculo,
					                            APR_FINANCIAMENTO AprFinanciamento,
					                            APR_GERENCIAL AprGerencial,
					                            APR_FINANCEIRA AprFinanceira,
					                            STATUS Status,
					                            DTA_NEGOCIACAO DtaNegociacao,
					                            VAL_FRETE ValFrete,
					                            VAL_SEGURO ValSeguro,
					                            QTD_PARCELAS QtdParcelas,
					                            VAL_FINANCIADO ValFinanciado,
					                            VAL_PARCELAS ValParcelas,
					                            ACEITE_CLIENTE AceiteCliente,
					                            VAL_DESCONTO ValDesconto,
					                            VAL_BONUS ValBonus,
					                            VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
					                            ALIENACAO Alienacao,
					                            VAL_IPI ValIpi,
					                            PER_DESCONTO PerDesconto,
					                            VAL_CORTESIA ValCortesia,
					                            BASE_SUBST_TRIBUT BaseSubstTribut,
					                            VALOR_SUBST_TRIBUT ValorSubstTribut,
					                            CODFISCAL_OPERACAO_VEI CodfiscalOperacaoVei,
					                            CODIGO_TRIBUTACAO_VEI CodigoTributacaoVei,
					                            DTA_APR_FINANCIAMENTO DtaAprFinanciamento,
					                            DTA_APR_GERENCIAL DtaAprGerencial,
					                            DTA_APR_FINANCEIRA DtaAprFinanceira
					                            FROM VEI_NEGOCIACAO  
                                                        WHERE EMPRESA = :Empresa 
                                                          AND REVENDA = :Revenda 
                                                          AND PROPOSTA = :Proposta";

                            // ValidaCampos already required at least one negotiation row, which is
                            // why vNegociacao is dereferenced below without a null check.
                            var vNegociacao = DbContext.Obter<VeiNegociacaoDuplicarModel>(sql, stats, conexao);

                            // Every column except PROPOSTA and DTA_NEGOCIACAO is bound from
                            // vNegociacao. The negotiation number stays the same, and the
                            // negotiation date becomes the processing date with its time part
                            // removed. The three approval-date values are appended after this
                            // text.
                            sql = $@"INSERT INTO VEI_NEGOCIACAO (EMPRESA,
			                                                        REVENDA,
			                                                        PROPOSTA,
			                                                        NEGOCIACAO,
			                                                        FINANCEIRA,
			                                                        USU_FINANCIAMENTO,
			                                                        USU_GERENCIAL,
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
			                                                        ACEITE_CLIENTE,
			                                                        VAL_DESCONTO,
			                                                        VAL_BONUS,
			                                                        VAL_ENCARGOS_FINANCEIROS,
			                                                        ALIENACAO,
			                                                        VAL_IPI,
			                                                        PER_DESCONTO,
			                                                        VAL_CORTESIA,
			                                                        BASE_SUBST_TRIBUT,
			                                                        VALOR_SUBST_TRIBUT,
			                                                        CODFISCAL_OPERACAO_VEI,
			                                                        CODIGO_TRIBUTACAO_VEI,
                                                                    DTA_APR_FINANCIAMENTO,
			                                                        DTA_APR_GERENCIAL,
			                                                        DTA_APR_FINANCEIRA)
                                                                    VALUES (:Empresa,
			                                                        :Revenda,
			                                                        {novoNegociacao},
			                                                        :Negociacao,
			                                                        :Financeira,
			                                                        :UsuFinanciamento,
			                                                        :UsuGerencial,
			                                                        :ValVeiculo,
			                                                        :AprFinanciamento,
			                                                        :AprGerencial,
			                                                        :AprFinanceira,
			                                                        :Status,
			                                                        {CNPUtils.DataHoraPSql(stats.DataProcessamento.Date, driver)},
			                                                        :ValFrete,
			                                                        :ValSeguro,
			                                                        :QtdParcelas,
			                                                        :ValFinanciado,
			                                                        :ValParcelas,
			                                                        :AceiteCliente,
			                                                        :ValDesconto,
			                                                        :ValBonus,
			                                                        :ValEncargosFinanceiros,
			                                                        :Alienacao,
			                                                        :ValIpi,
			                                                        :PerDesconto,
			                                                        :ValCortesia,
			                                                        :BaseSubstTribut,
			                                                        :ValorSubstTribut,
			                                                        :CodfiscalOperacaoVei,
			                                                        :CodigoTributacaoVei, ";

                            // An approval date present on the source is replaced by the processing
                            // date rather than copied, and a missing one stays NULL. For example,
                            // a source with only DtaAprGerencial set yields "NULL, <processing
                            // date>, NULL, " for the three approval columns.
                            if (vNegociacao.DtaAprFinanciamento.HasValue == true)
                            {
                                sql = sql + CNPUtils.DataHoraPSql(stats.DataProcessamento.Date, driver) + ", ";
                            }
                            else
                            {
                                sql += "NULL, ";
                            }
                            if (vNegociacao.DtaAprGerencial.HasValue == true)
                            {
                                sql = sql + CNPUtils.DataHoraPSql(stats.DataProcessamento.Date, driver) + ", ";
                            }
                            else
                            {
                                sql += "NULL, ";
                            }
                            if (vNegociacao.DtaAprFinanceira.HasValue == true)
                            {
                                sql = sql + CNPUtils.DataHoraPSql(stats.DataProcessamento.Date, driver) + ", ";
                            }
                            else
                            {
                                sql += "NULL, ";
                            }
                            // Each appended piece ends in a separator; the text goes through
                            // CNPUtils.FiltroVirgula before the closing parenthesis is added.
                            sql = CNPUtils.FiltroVirgula(sql) + ")";

                            // Bound to vNegociacao, so :Empresa and :Revenda here come from the
                            // source negotiation row rather than from stats.
                            DbContext.Execute(sql, vNegociacao, conexao);

                            // Restores the source's final-negotiation number on the copy. It is
                            // written after the negotiation insert, so the number it names by then
                            // exists under the new proposal. A value of 0 leaves the column NULL.
                            if (negociacaoFinal > 0)
                            {
                                // The new proposal number is spliced in, so this update touches
                                // only the copy and never the source.
                                sql = $@"UPDATE VEI_PROPOSTA SET
                                                    NEGOCIACAO_FINAL = {negociacaoFinal}
                                                WHERE EMPRESA = :Empresa
                                                  AND REVENDA = :Revenda
                                                  AND PROPOSTA = {novoNegociacao}";

                                DbContext.Execute(sql, stats, conexao);
                            }

                            // Reads the vehicle specification of the direct sale (colour, model,
                            // years, fuel, catalogue). When the read yields no row, the null check
                            // below skips both the vehicle copy and its options.
                            sql = @" SELECT EMPRESA Empresa,
					                            REVENDA Revenda,
					                            PROPOSTA Proposta,
					                            COR Cor,
					                            MODELO Modelo,
					                            CATEGORIA_VEICULO CategoriaVeiculo,
					                            ANO_FABRICA AnoFabrica,
					                            ANO_MODELO AnoModelo,
					                            NOVO_USADO NovoUsado,
					                            COMBUSTIVEL Combustivel,
                                                CATALOGO Catalogo
                                            FROM VEI_PROPOSTA_VEICULO
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND PROPOSTA = :Proposta";

                            var vPropostaVeic = DbContext.Obter<VeiPropostaVeiculoDuplicarModel>(sql, stats, conexao);

                            if (vPropostaVeic != null)
                            {
                                // All columns are bound from vPropostaVeic except PROPOSTA, which
                                // takes the new number.
                                sql = $@"INSERT INTO VEI_PROPOSTA_VEICULO   (EMPRESA,
					                                                            REVENDA,
					                                                            PROPOSTA,
					                                                            COR,
					                                                            MODELO,
					                                                            CATEGORIA_VEICULO,
					                                                            ANO_FABRICA,
					                                                            ANO_MODELO,
					                                                            NOVO_USADO,
					                                                            COMBUSTIVEL,
					                                                            CATALOGO)
                                                                                VALUES (:Empresa,
					                                                            :Revenda,
					                                                            {novoNegociacao},
					                                                            :Cor,
					                                                            :Modelo,
					                                                            :CategoriaVeiculo,
					                                                            :AnoFabrica,
					                                                            :AnoModelo,
					                                                            :NovoUsado,
					                                                            :Combustivel,
					                                                            :Catalogo)";

                                DbContext.Execute(sql, vPropostaVeic, conexao);

                                // This read only decides whether options exist. The insert below
                                // uses INSERT ... SELECT, so every option row of the source
                                // proposal is duplicated, not just the one read here.
                                sql = @"SELECT EMPRESA Empresa,
					                               REVENDA Revenda,
					                               PROPOSTA Proposta,
					                               MODELO Modelo,
					                               OPCIONAL Opcional
                                                    FROM VEI_PROPOSTA_OPC_VEIC
                                                    WHERE EMPRESA = :Empresa
                                                        AND REVENDA = :Revenda
                                                        AND PROPOSTA = :Proposta";

                                var vPropOpcVeic = DbContext.Obter<VeiPropostaOpcVeicBaseDuplicarModel>(sql, stats, conexao);

                                // Nested inside the vehicle branch, so options are copied only
                                // when a vehicle specification row was found.
                                if (vPropOpcVeic != null)
                                {
                                    sql = $@"INSERT INTO VEI_PROPOSTA_OPC_VEIC  (EMPRESA,
					                                                                REVENDA,
					                                                                PROPOSTA,
					                                                                MODELO,
					                                                                OPCIONAL) SELECT EMPRESA,
					                                                                REVENDA,
					                                                                {novoNegociacao},
					                                                                MODELO,
					                                                                OPCIONAL
					                                                                FROM VEI_PROPOSTA_OPC_VEIC
					                                                                WHERE EMPRESA = :Empresa
					                                                                  AND REVENDA = :Revenda
					                                                                  AND PROPOSTA = :Proposta";

                                    // Bound to stats, so :Proposta here is the source number in
                                    // the WHERE clause, while the new number is spliced into the
                                    // SELECT list.
                                    DbContext.Execute(sql, stats, conexao);
                                }
                            }

                            // Evaluation link of the source proposal; it is copied under the new
                            // number when the read returns a row.
                            sql = @"SELECT EMPRESA Empresa,
					                           REVENDA Revenda,
					                           PROPOSTA Proposta,
					                           AVALIACAO Avaliacao 
                                                  FROM VEI_AVALIACAO_PROPOSTA
                                                WHERE EMPRESA = :Empresa
                                                  AND REVENDA = :Revenda
                                                  AND PROPOSTA = :Proposta";

                            var vAvalPropBase = DbContext.Obter<VeiAvaliacaoPropostaBaseDuplicarModel>(sql, stats, conexao);

                            if (vAvalPropBase != null)
                            {
                                // The evaluation number comes from vAvalPropBase; only the
                                // proposal number changes.
                                sql = $@"INSERT INTO VEI_AVALIACAO_PROPOSTA (EMPRESA,
					                                                            REVENDA,
					                                                            PROPOSTA,
					                                                            AVALIACAO) VALUES (:Empresa,
					                                                            :Revenda,
					                                                            {novoNegociacao},
					                                                            :Avaliacao)";

                                DbContext.Execute(sql, vAvalPropBase, conexao);
                            }

                            sql = @"SELECT EMPRESA Empresa,
					                           REVENDA Revenda,
					                           PROPOSTA Proposta,
					                           NEGOCIACAO Negociacao,
					                           ACESSORIO Acessorio,
					                           VAL_ACESSORIO ValAcessorio,
					                           SOMAR Somar,
					                           FIB_INTEGRADO FibIntegrado,
					                           PER_DESCONTO PerDesconto
                                                FROM VEI_ACESSORIO_NEGOCIACAO
                                                WHERE EMPRESA = :Empresa
                                                  AND REVENDA = :Revenda
                                                  AND PROPOSTA = :Proposta";

                            // Accessory line of the source negotiation; the copy keeps its
                            // negotiation number and values.
                            var vAcesNegBase = DbContext.Obter<VeiAcessorioNegociacaoBaseDuplicarModel>(sql, stats, conexao);

                            if (vAcesNegBase != null)
                            {
                                // PER_DESCONTO is included only when ParCondPgtoAcessorios is
                                // non-zero. When it is 0 the column is left out, and the table
                                // supplies whatever it gives for an omitted column.
                                if (stats.ParCondPgtoAcessorios != 0)
                                {
                                    sql = $@"INSERT INTO VEI_ACESSORIO_NEGOCIACAO   (EMPRESA,
					                                                                    REVENDA,
					                                                                    PROPOSTA,
					                                                                    NEGOCIACAO,
					                                                                    ACESSORIO,
					                                                                    VAL_ACESSORIO,
					                                                                    SOMAR,
					                                                                    FIB_INTEGRADO,
					                                                                    PER_DESCONTO) VALUES (:Empresa,
					                                                                    :Revenda,
					                                                                    {novoNegociacao},
					                                                                    :Negociacao,
					                                                                    :Acessorio,
					                                                                    :ValAcessorio,
					                                                                    :Somar,
					                                                                    :FibIntegrado,
					                                                                    :PerDesconto)";

                                    DbContext.Execute(sql, vAcesNegBase, conexao);
                                }
                                else
                                {
                                    sql = $@"INSERT INTO VEI_ACESSORIO_NEGOCIACAO   (EMPRESA,
					                                                                    REVENDA,
					                                                                    PROPOSTA,
					                                                                    NEGOCIACAO,
					                                                                    ACESSORIO,
					                                                                    VAL_ACESSORIO,
					                                                                    SOMAR,
					                                                                    FIB_INTEGRADO) VALUES (:Empresa,
					                                                                    :Revenda,
					                                                                    {novoNegociacao},
					                                                                    :Negociacao,
					                                                                    :Acessorio,
					                                                                    :ValAcessorio,
					                                                                    :Somar,
					                                                                    :FibIntegrado)";

                                    DbContext.Execute(sql, vAcesNegBase, conexao);
                                }
                            }

                            // Payment line of the negotiation. EMPRESA_AVALIACAO, AVALIACAO and
                            // DTA_APR_FINANCEIRO are read here but are rebuilt, rather than bound
                            // directly, in the insert.
                            sql = @" SELECT EMPRESA Empresa,
					                            REVENDA Revenda,
					                            PROPOSTA Proposta,
					                            NEGOCIACAO Negociacao,
					                            NUMERO_PAGAMENTO NumeroPagamento,
					                            USU_FINANCEIRO UsuFinanceiro,
					                            DTA_APR_FINANCEIRO DtaAprFinanceiro,
					                            CONDICAO Condicao,
					                            RECIBO Recibo,
					                            IDENTIFICACAO Identificacao,
					                            VAL_PAGAMENTO ValPagamento,
					                            SITUACAO Situacao,
					                            DTA_VENCIMENTO DtaVencimento,
					                            DES_PAGAMENTO DesPagamento,
					                            TITULO Titulo,
					                            DUPLICATA Duplicata,
					                            CLIENTE Cliente,
					                            TIPO Tipo,
					                            REVENDA_TITULO RevendaTitulo,
					                            EMPRESA_AVALIACAO EmpresaAvaliacao,
					                            AVALIACAO Avaliacao
                                            FROM VEI_PAGAMENTO
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND PROPOSTA = :Proposta";

                            var vPagamento = DbContext.Obter<VeiPagamentoDuplicarModel>(sql, stats, conexao);

                            if (vPagamento != null)
                            {
                                // The fixed columns are bound from vPagamento, with PROPOSTA set
                                // to the new number. The last three columns are appended according
                                // to the source row.
                                sql = $@"INSERT INTO VEI_PAGAMENTO (EMPRESA,
					                                                    REVENDA,
					                                                    PROPOSTA,
					                                                    NEGOCIACAO,
					                                                    NUMERO_PAGAMENTO,
					                                                    USU_FINANCEIRO,
					                                                    CONDICAO,
					                                                    RECIBO,
					                                                    IDENTIFICACAO,
					                                                    VAL_PAGAMENTO,
					                                                    SITUACAO,
					                                                    DTA_VENCIMENTO,
					                                                    DES_PAGAMENTO,
					                                                    TITULO,
					                                                    DUPLICATA,
					                                                    CLIENTE,
					                                                    TIPO,
					                                                    REVENDA_TITULO,
                                                                        EMPRESA_AVALIACAO,
                                                                        AVALIACAO,
                                                                        DTA_APR_FINANCEIRO) VALUES (:Empresa,
					                                                    :Revenda,
					                                                    {novoNegociacao},
					                                                    :Negociacao,
					                                                    :NumeroPagamento,
					                                                    :UsuFinanceiro,
					                                                    :Condicao,
					                                                    :Recibo,
					                                                    :Identificacao,
					                                                    :ValPagamento,
					                                                    :Situacao,
					                                                    :DtaVencimento,
					                                                    :DesPagamento,
					                                                    :Titulo,
					                                                    :Duplicata,
					                                                    :Cliente,
					                                                    :Tipo,
					                                                    :RevendaTitulo, ";

                                // With an evaluation present, EMPRESA_AVALIACAO takes the
                                // payment's own :Empresa rather than the source EmpresaAvaliacao.
                                // Without one, both evaluation columns are NULL.
                                if (vPagamento.Avaliacao.HasValue == true)
                                {
                                    sql += " :Empresa, :Avaliacao, ";
                                }
                                else
                                {
                                    sql += "NULL, NULL, ";
                                }
                                // A finance approval on the source becomes the processing date,
                                // formatted by DataPSql, and otherwise NULL. For example, an
                                // approved source with an evaluation ends with ":Empresa,
                                // :Avaliacao, <processing date>," before FiltroVirgula and ")".
                                if (vPagamento.DtaAprFinanceiro.HasValue == true)
                                {
                                    sql = sql + CNPUtils.DataPSql(stats.DataProcessamento, driver) + ",";
                                }
                                else
                                {
                                    sql += "NULL, ";
                                }
                                sql = CNPUtils.FiltroVirgula(sql) + ")";

                                // Parameters come from vPagamento, so the payment's company and
                                // dealership also fill :Empresa and :Revenda.
                                DbContext.Execute(sql, vPagamento, conexao);
                            }

                            // Return row of the negotiation, with its amounts, tax percentages,
                            // invoice and TAC columns.
                            sql = @"SELECT  EMPRESA Empresa,
					                            REVENDA Revenda,
					                            PROPOSTA Proposta,
					                            NEGOCIACAO Negociacao,
					                            SEQUENCIA Sequencia,
					                            TIPO_RETORNO TipoRetorno,
					                            CLIENTE Cliente,
					                            VAL_REFERENCIA ValReferencia,
					                            VAL_ADIANTAMENTO ValAdiantamento,
					                            VAL_RETORNO ValRetorno,
					                            VAL_COMISSAO ValComissao,
					                            DTA_VENCIMENTO DtaVencimento,
					                            DTA_RECEBIMENTO DtaRecebimento,
					                            VAL_RECEBIDO ValRecebido,
					                            NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					                            SERIE_NOTA_FISCAL SerieNotaFiscal,
					                            TIPO_TRANSACAO TipoTransacao,
					                            CONTADOR Contador,
					                            PER_IRRF PerIrrf,
					                            VAL_IRRF ValIrrf,
					                            PER_RETORNO PerRetorno,
					                            PER_COMISSAO PerComissao,
					                            CONTROLE Controle,
					                            VAL_TAC ValTac,
					                            VAL_TAC_REC ValTacRec,
					                            DTA_TAC_REC DtaTacRec,
					                            NUMERO_NOTA_FISCAL_TAC NumeroNotaFiscalTac,
					                            SERIE_NOTA_FISCAL_TAC SerieNotaFiscalTac,
					                            TIPO_TRANSACAO_TAC TipoTransacaoTac,
					                            CONTADOR_TAC ContadorTac,
					                            OBSERVACAO Observacao,
					                            SITUACAO Situacao,
					                            MOTIVO Motivo,
                                                DTA_LANCAMENTO DtaLancamento
                                                FROM VEI_RETORNO
                                                WHERE EMPRESA = :Empresa
                                                  AND REVENDA = :Revenda
                                                  AND PROPOSTA = :Proposta";
                            var vRetorno = DbContext.Obter<VeiRetornoDuplicarModel>(sql, stats, conexao);

                            if (vRetorno != null)
                            {
                                // Every column is copied exactly as read, including SITUACAO, the
                                // received amounts and the invoice numbers; only PROPOSTA is
                                // replaced by the new number.
                                sql = $@"INSERT INTO VEI_RETORNO (EMPRESA,
					                                                REVENDA,
					                                                PROPOSTA,
					                                                NEGOCIACAO,
					                                                SEQUENCIA,
					                                                TIPO_RETORNO,
					                                                CLIENTE,
					                                                VAL_REFERENCIA,
					                                                VAL_ADIANTAMENTO,
					                                                VAL_RETORNO,
					                                                VAL_COMISSAO,
					                                                DTA_VENCIMENTO,
					                                                DTA_RECEBIMENTO,
					                                                VAL_RECEBIDO,
					                                                NUMERO_NOTA_FISCAL,
					                                                SERIE_NOTA_FISCAL,
					                                                TIPO_TRANSACAO,
					                                                CONTADOR,
					                                                PER_IRRF,
					                                                VAL_IRRF,
					                                                PER_RETORNO,
					                                                PER_COMISSAO,
					                                                CONTROLE,
					                                                VAL_TAC,
					                                                VAL_TAC_REC,
					                                                DTA_TAC_REC,
					                                                NUMERO_NOTA_FISCAL_TAC,
					                                                SERIE_NOTA_FISCAL_TAC,
					                                                TIPO_TRANSACAO_TAC,
					                                                CONTADOR_TAC,
					                                                OBSERVACAO,
					                                                SITUACAO,
					                                                MOTIVO,
					                                                DTA_LANCAMENTO) VALUES (:Empresa,
					                                                :Revenda,
					                                                {novoNegociacao},
					                                                :Negociacao,
					                                                :Sequencia,
					                                                :TipoRetorno,
					                                                :Cliente,
					                                                :ValReferencia,
					                                                :ValAdiantamento,
					                                                :ValRetorno,
					                                                :ValComissao,
					                                                :DtaVencimento,
					                                                :DtaRecebimento,
					                                                :ValRecebido,
					                                                :NumeroNotaFiscal,
					                                                :SerieNotaFiscal,
					                                                :TipoTransacao,
					                                                :Contador,
					                                                :PerIrrf,
					                                                :ValIrrf,
					                                                :PerRetorno,
					                                                :PerComissao,
					                                                :Controle,
					                                                :ValTac,
					                                                :ValTacRec,
					                                                :DtaTacRec,
					                                                :NumeroNotaFiscalTac,
					                                                :SerieNotaFiscalTac,
					                                                :TipoTransacaoTac,
					                                                :ContadorTac,
					                                                :Observacao,
					                                                :Situacao,
					                                                :Motivo,
					                                                :DtaLancamento)";

                                DbContext.Execute(sql, vRetorno, conexao);
                            }

                            // Account lines attached to the return row, keyed by negotiation and
                            // sequence.
                            sql = @" SELECT EMPRESA Empresa,
					                            REVENDA Revenda,
					                            PROPOSTA Proposta,
					                            NEGOCIACAO Negociacao,
					                            SEQUENCIA Sequencia,
					                            CONTA Conta,
					                            TIPO_LCTO TipoLcto,
					                            VALOR Valor
                                            FROM VEI_RETORNO_CONTA
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND PROPOSTA = :Proposta";

                            var vRetConta = DbContext.Obter<VeiRetornoContaDuplicarModel>(sql, stats, conexao);

                            if (vRetConta != null)
                            {
                                // The negotiation and sequence are kept, so the copied account
                                // line matches the copied return row under the new proposal.
                                sql = $@"INSERT INTO VEI_RETORNO_CONTA  (EMPRESA,
					                                                        REVENDA,
					                                                        PROPOSTA,
					                                                        NEGOCIACAO,
					                                                        SEQUENCIA,
					                                                        CONTA,
					                                                        TIPO_LCTO,
					                                                        VALOR) VALUES (:Empresa,
					                                                        :Revenda,
					                                                        {novoNegociacao},
					                                                        :Negociacao,
					                                                        :Sequencia,
					                                                        :Conta,
					                                                        :TipoLcto,
					                                                        :Valor)";

                                DbContext.Execute(sql, vRetConta, conexao);

                            }
                            // Moves to the next copy only after every child table for this one has
                            // been written.
                            i++;
                        }
                        #endregion
                    }
                }
                catch
                {
                    // Any exception in a pass lands here, whether a SQL error or a null model. The
                    // original exception is dropped, and only the generic message below reaches
                    // the caller.
                    retorno = false;
                }

                // Commits only when every pass completed; the success text is the same for one
                // copy or many.
                if (retorno == true)
                {
                    DbContext.CommitTransaction();
                    return "Propostas geradas com sucesso!";
                }
                else
                {
                    // Undoes every contact, providence and proposal written during this call, then
                    // reports the failure.
                    DbContext.RollbackTransaction();
                    throw new BeltaroException("Erro ao gravar proposta(s).");
                }
            }

            // Reached when the answer is anything other than "S": nothing is written, and the
            // caller receives an empty string.
            return "";
        }

        /// <summary>
        /// Returns the one-character status code that ValidacaoPergunta checks. It gives "F" when
        /// the proposal's contact has a pending front-cash entry, "*" when no proposal row is found
        /// for the key, and otherwise the stored SITUACAO.
        /// </summary>
        public string BuscaSituacaoProposta(int empresa, int revenda, int proposta)
        {
            var situacao = "";

            // The subquery counts FAT_FRENTE_CAIXA rows in situation 'P' for the same company,
            // dealership and contact. A pending entry for the contact therefore overrides the
            // proposal's own status.
            const string sql = @"SELECT SITUACAO, (SELECT COUNT(*) FROM FAT_FRENTE_CAIXA
                                WHERE EMPRESA = VEI_PROPOSTA.EMPRESA
                                  AND REVENDA = VEI_PROPOSTA.REVENDA
                                  AND CONTATO = VEI_PROPOSTA.CONTATO
                                  AND SITUACAO = 'P') as FRENTECAIXA
                                  FROM VEI_PROPOSTA
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND PROPOSTA = :proposta";

            // Runs outside any transaction and reads the proposal row by its three-part key.
            var dadosProposta = DbContext.ToDictionary(sql, new {empresa, revenda, proposta});

            // A null dictionary means no row matched the key, and that case is reported as "*".
            if (dadosProposta != null)
            {
                // The null-conditional keeps a missing count from throwing; the comparison is then
                // false and the stored status is used instead. For example, SITUACAO "2" with
                // FRENTECAIXA 1 returns "F", and ValidacaoPergunta then rejects the proposal.
                if (dadosProposta["FRENTECAIXA"]?.ToString().ToInt() > 0)
                {
                    situacao = "F";
                }
                else
                {
                    // The stored status is returned as text, such as "0", "7" or "I".
                    situacao = dadosProposta["SITUACAO"].ToString();
                }
            }
            else
            {
                situacao = "*";
            }

            return situacao;
        }

        /// <summary>
        /// Computes the next providence number for a contact as the highest existing PROVIDENCIA
        /// plus one. When conexao is given, the query reads within that transaction, so the
        /// caller's uncommitted contact and rows are taken into account.
        /// </summary>
        public int BuscaNovaProvidencia(int empresa, int revenda, long contato, IDbTransaction conexao = null)
        {
            var novaProvidencia = 0;

            var sql = @"SELECT MAX(PROVIDENCIA) MAX_PROVIDENCIA
                                FROM CAC_PROVIDENCIA
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND CONTATO = :contato";

            // For a contact with providences 1, 2 and 4, the maximum is 4.
            var ultimaProvidencia = DbContext.ObterScalar<int>(sql, new {empresa, revenda, contato}, transaction: conexao);

            if (!string.IsNullOrEmpty(ultimaProvidencia.ToString()))
            {
                novaProvidencia = ultimaProvidencia;
            }

            // Adds one to the maximum, so 4 gives 5, and a maximum read as 0 gives 1 for the
            // contact's first providence.
            return novaProvidencia + 1;
        }
    }
}
